/*
 * Shows a mercenary's revival details and offers two paid ways to revive it. Each way asks for
 * confirmation through Popup's clickOk and sends a request with the screen locked. On a 200 reply
 * it writes the server's new LP, revival time and gold or star balance into the mercenary and user
 * info. OnRevived then refreshes the enclosing Inn and hides this screen, while a 403 reply offers
 * the matching shop instead.
 */
using UnityEngine;
using LitJson;

namespace SYVEVIO
{
	/// <summary>
	/// Revival screen of the inn for a mercenary without LP: revive it for gold (command 680; the
	/// server sets the time the revival takes) or at once for stars (command 690,
	/// MetaData.starMerReivalCostSale).
	/// </summary>
	public class PopupMerRevival : MonoBehaviour
	{
		public UISprite battleTypeIcon;
		public UISprite battleTypeLabel;
		public UILabel txtName;
		public UISprite statNameBg;
		public ETMGrid gridGrade;
		public GameObject avatarHolder;
		public UISprite[] nosLpMax = new UISprite[2];
		public UILabel txtStar;

		private MercenaryInfo _mer;

		public void SetData(MercenaryInfo mer)
		{
			_mer = mer;
			battleTypeIcon.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
			battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
			txtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
			statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);

			// Old avatars are removed first, so repeated SetData calls do not stack avatars in the
			// holder.
			foreach (Transform child in avatarHolder.transform)
			{
				Destroy(child.gameObject);
			}
			AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder.transform, false, _mer);
			avatarHolder.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

			// Shows one star per grade point in child order: with grade 3 and five children, the
			// first three are active and the rest are hidden.
			int i = 0;
			foreach (Transform child in gridGrade.transform)
			{
				child.gameObject.SetActive(i < _mer.mForm.grade);
				i++;
			}
			gridGrade.repositionNow = true;

			UIUtil.SetNumber(nosLpMax, _mer.mForm.lpMax, "ui_base_status_exp_");
			// Formats with thousands separators and at least one digit: 1500 becomes "1,500" and 0
			// becomes "0".
			txtStar.text = MetaData.starMerReivalCostSale.ToString("###,##0");
		}

		void Update()
		{
			ScreenLock.PushPopupStack(this);
			if (Input.GetKeyUp(KeyCode.Escape) &&
			    ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
				Exit(null);
		}

		void Exit(GameObject go)
		{
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
		}

		#region Gold
		void OnRevivalGold(GameObject go)
		{
			// Nothing is sent until the player confirms; RevivalGold then runs as the OK callback.
			Popup.Show(DataString.Get("MER_REVIVAL_GOLD", "<>NAME<>", _mer.mForm.name), Popup.Type.OKCANCEL).clickOk = RevivalGold;
		}

		void RevivalGold()
		{
			JsonWriter jw = NetUtil.GetDefaultJsonWriter(680);
			jw.WritePropertyName("mercenary_no");
			jw.Write(_mer.mMerNo);
			jw.WriteObjectEnd();

			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultRevivalGold", "ShowMessageRetry", true);
		}

		void ResultRevivalGold(Result res)
		{
			// Unlocked first, so every return path below, error or success, leaves the screen
			// usable.
			ScreenLock.Instance.UnLock();

			int status = (int)res.output["status"];
			if (status == 403)
			{
				Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowGold;
				return;
			}
			if (status != 200)
			{
				if (NetErrorManager.CheckCommonError(status)) return;
				Popup.Show("error ResultRevivalGold " + status, Popup.Type.OK);
				return;
			}

			JsonData data = res.output["data"];
			_mer.mLp = (int)data["lp"];
			// The server's revive_dt is stored unchanged as the revival time, along with the new
			// LP and gold balance.
			_mer.revivalTime = (int)data["revive_dt"];
			GameInfo.Instance.mUserInfo.mGold = (int)data["gold"];

			OnRevived();
		}
		#endregion

		#region Star
		void OnRevivalStar(GameObject go)
		{
			// Checked on the client before confirming, so a player short of stars is sent toward
			// the star shop without a request; the server's 403 covers the same case.
			if (GameInfo.Instance.mUserInfo.mStar < MetaData.starMerReivalCostSale)
			{
				Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
				return;
			}

			Popup.Show(DataString.Get("MER_REVIVAL_STAR", "<>NAME<>", _mer.mForm.name, "<>STAR<>", MetaData.starMerReivalCostSale), Popup.Type.OKCANCEL).clickOk = RevivalStar;
		}

		void RevivalStar()
		{
			JsonWriter jw = NetUtil.GetDefaultJsonWriter(690);
			jw.WritePropertyName("mercenary_no");
			jw.Write(_mer.mMerNo);
			jw.WritePropertyName("market");
			jw.Write(MetaData.MARKET);
			jw.WritePropertyName("location");
			jw.Write(LGExtension.countryCode);
			jw.WriteObjectEnd();

			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultRevivalStar", "ShowMessageRetry", true);
		}

		void ResultRevivalStar(Result res)
		{
			ScreenLock.Instance.UnLock();

			int status = (int)res.output["status"];
			if (status == 403)
			{
				Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
				return;
			}
			if (status != 200)
			{
				if (NetErrorManager.CheckCommonError(status)) return;
				Popup.Show("error ResultRevivalStar " + status, Popup.Type.OK);
				return;
			}

			JsonData data = res.output["data"];
			_mer.mLp = (int)data["lp"];
			// A star revival is immediate, so the revival time is cleared rather than read from
			// the reply.
			_mer.revivalTime = 0;
			GameInfo.Instance.mUserInfo.mStar = (int)data["star"];

			OnRevived();
		}
		#endregion

		void OnRevived()
		{
			// The Inn is looked up among the parents, so a screen that is not under an Inn only
			// closes.
			Inn main = NGUITools.FindInParents<Inn>(gameObject);
			if (main != null)
				main.Refresh();
			Exit(null);
		}
	}
}
