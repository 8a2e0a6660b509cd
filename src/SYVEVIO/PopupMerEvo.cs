/*
 * Drives the mercenary evolution screen. SetData puts the recipe into _evo and builds a preview
 * _merEvo, either from the evolution table or, for self-evolution, from a recipe made locally
 * whose material is a mercenary of the same kind. It then fills both sides with names, avatars,
 * grades, levels, stat comparisons, the cost and two material slots. OnEvo checks level, materials
 * and gold before asking for confirmation. MerEvolution sends the request, and ResultMerEvolution
 * applies the server reply to the user data and opens the result popup. Closing that popup, or
 * pressing Escape, goes through PopupClosed, which refreshes the owner and hides this screen.
 */
using LitJson;
using System;
using UnityEngine;

namespace SYVEVIO
{
	public class PopupMerEvo : MonoBehaviour
	{
		public Inn main;

		/// <summary>
		/// Opened after a successful reply, with its close callback pointed at PopupClosed.
		/// </summary>
		public PopupMerEvoResult result;

		public MerEvoMetarial mat1;

		public MerEvoMetarial mat2;

		public UISprite statBattleTypeBadge;

		public UISprite statBattleTypeTxt;

		public UISprite statBattleTypeBadgeEvo;

		public UISprite statBattleTypeTxtEvo;

		public UISprite statNameBg;

		public UILabel statTxtName1;

		public UILabel statTxtName2;

		public UISprite[] nosLv1 = new UISprite[3];

		public UISprite[] nosLv1Need = new UISprite[3];

		public UISprite[] nosLv2 = new UISprite[3];

		public WELDARELGrid gridGrade1;

		public WELDARELGrid gridGrade2;

		public UISprite iconOk;

		public UISprite iconOkBg;

		public UISprite iconOkBg2;

		public GameObject avatarHolder1;

		public GameObject avatarHolder2;

		public UILabel statHp;

		public UILabel statSp;

		public UILabel statStr;

		public UILabel statInt;

		public UILabel statDef;

		public UILabel statDex;

		public UILabel statSpd;

		public UILabel statLp;

		public UILabel statHpAdd;

		public UILabel statSpAdd;

		public UILabel statStrAdd;

		public UILabel statIntAdd;

		public UILabel statDefAdd;

		public UILabel statDexAdd;

		public UILabel statSpdAdd;

		public UILabel statLpAdd;

		public UILabel txtCost;

		/// <summary>
		/// Avatar instances now on screen, kept so that the next refresh can destroy them before it
		/// builds new ones.
		/// </summary>
		private AvatarBone _avatar1;

		private AvatarBone _avatar2;

		private MercenaryInfo _mer;

		/// <summary>
		/// Preview of the evolved mercenary built on the client. The result popup is also given
		/// this preview, not the MercenaryInfo created from the server reply.
		/// </summary>
		private MercenaryInfo _merEvo;

		/// <summary>
		/// The current recipe: required level, materials, gold cost, and the target form and level.
		/// </summary>
		private DataFormMercenaryEvo _evo;

		/// <summary>
		/// Returns false and closes the screen when the table has no recipe for the mercenary. With
		/// selfEvo the recipe is built locally, so the call returns true.
		/// </summary>
		public bool SetData(MercenaryInfo mer, bool selfEvo)
		{
			_mer = mer;
			if (!MakeEvoMer(selfEvo))
			{
				Exit();
				return false;
			}
			// Regular evolution: every requirement comes straight from the table recipe.
			if (!selfEvo)
			{
				Debug.Log(_mer.mMerInfoNo);
				Debug.Log(_mer.mMerNo);
				statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
				statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
				statBattleTypeBadgeEvo.spriteName = MercenaryUtil.GetBattleTypeUIString(_merEvo.mForm.battleType, _merEvo.mForm.attackType);
				statBattleTypeTxtEvo.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _merEvo.mForm.battleType);
				statTxtName1.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
				statTxtName1.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
				statTxtName2.text = UIUtil.GetLimitUpName(_merEvo.mForm.name, _merEvo);
				statTxtName2.color = MercenaryUtil.GetMerColorByBattleType(_merEvo.mForm.battleType);
				if (_avatar1 != null)
				{
					UnityEngine.Object.Destroy(_avatar1.gameObject);
				}
				if (_avatar2 != null)
				{
					UnityEngine.Object.Destroy(_avatar2.gameObject);
				}
				_avatar1 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder1.transform, false, _mer);
				_avatar2 = AvatarUtil.MakeAvatarWithUI(_merEvo.mForm.avaid, avatarHolder2.transform, false, _mer);
				SetMerGrade(gridGrade1, _mer);
				SetMerGrade(gridGrade2, _merEvo);
				UIUtil.SetNumberAndColor(nosLv1, _mer.mLevel, "global_info_type_", UIUtil.redNumColor);
				UIUtil.SetNumberAndColor(nosLv1Need, _evo.needLevel, "global_info_type_", UIUtil.darkbrownNumColor);
				UIUtil.SetNumberAndColor(nosLv2, _merEvo.mLevel, "global_info_type_", UIUtil.darkbrownNumColor);
				// The tick appears only once the current level reaches needLevel.
				if (!CheckMerLv())
				{
					iconOk.gameObject.SetActive(false);
					iconOkBg.gameObject.SetActive(false);
				}
				else
				{
					iconOk.gameObject.SetActive(true);
					iconOkBg.gameObject.SetActive(true);
				}
				statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
				// Each row compares the current mercenary's value with the preview's value.
				UIUtil.SetAddStatLabel2(statHp, statHpAdd, mer.mHp, _merEvo.mHp);
				UIUtil.SetAddStatLabel2(statSp, statSpAdd, mer.mSp, _merEvo.mSp);
				UIUtil.SetAddStatLabel2(statStr, statStrAdd, mer.mStr, _merEvo.mStr);
				UIUtil.SetAddStatLabel2(statInt, statIntAdd, mer.mInt, _merEvo.mInt);
				UIUtil.SetAddStatLabel2(statDef, statDefAdd, mer.mDef, _merEvo.mDef);
				UIUtil.SetAddStatLabel2(statDex, statDexAdd, mer.mDex, _merEvo.mDex);
				UIUtil.SetAddStatLabel2(statSpd, statSpdAdd, mer.mSpd, _merEvo.mSpd);
				UIUtil.SetAddStatLabel2(statLp, statLpAdd, mer.mForm.lpMax, _merEvo.mForm.lpMax);
				// Uses thousands grouping, so 12345 shows as 12,345 under a comma-grouping culture
				// and 0 shows as 0.
				txtCost.text = _evo.goldCost.ToString("###,##0");
				mat1.main = main;
				mat2.main = main;
				// main is handed to the slots before their SetData, which gets the required info
				// number and level for each material.
				mat1.SetData(_evo.needMer1InfoNo, _evo.needMer1Level, _mer);
				mat2.SetData(_evo.needMer2InfoNo, _evo.needMer2Level, _mer);
				// IsEnabled returns an empty string when a slot is satisfied and otherwise the
				// message that OnEvo shows. The second tick needs the level and both slots.
				if (CheckMerLv() && mat1.IsEnabled() == string.Empty && mat2.IsEnabled() == string.Empty)
				{
					iconOkBg2.gameObject.SetActive(true);
				}
				else
				{
					iconOkBg2.gameObject.SetActive(false);
				}
				return true;
			}
			// Self-evolution: the material slots are filled first, because the preview level
			// depends on the mercenary chosen for slot one.
			Debug.Log(_mer.mMerInfoNo);
			Debug.Log(_mer.mMerNo);
			statBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
			statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
			mat1.main = main;
			mat2.main = main;
			mat1.SetData(_evo.needMer1InfoNo, _evo.needMer1Level, _mer);
			mat2.SetData(_evo.needMer2InfoNo, _evo.needMer2Level, _mer);
			if (CheckMerLv() && mat1.IsEnabled() == string.Empty && mat2.IsEnabled() == string.Empty)
			{
				iconOkBg2.gameObject.SetActive(true);
			}
			else
			{
				iconOkBg2.gameObject.SetActive(false);
			}
			// With a material, the preview level is the sum of both levels clamped to maxLv, so 30
			// + 25 with maxLv 50 gives 50. Without one it is the current level plus one, which
			// matches the default self recipe.
			MercenaryInfo mer2 = mat1.GetMer();
			int num = 0;
			if (mer2 != null)
			{
				num = _mer.mLevel + mer2.mLevel;
				if (num > _mer.mForm.maxLv)
				{
					num = _mer.mForm.maxLv;
				}
				MakeSelfEvoMer(num);
			}
			else
			{
				num = _mer.mLevel + 1;
				MakeEvoMer(true);
			}
			UIUtil.SetNumberAndColor(nosLv2, num, "global_info_type_", UIUtil.darkbrownNumColor);
			statBattleTypeBadgeEvo.spriteName = MercenaryUtil.GetBattleTypeUIString(_merEvo.mForm.battleType, _merEvo.mForm.attackType);
			statBattleTypeTxtEvo.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _merEvo.mForm.battleType);
			statTxtName1.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			statTxtName1.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
			statTxtName2.text = UIUtil.GetLimitUpName(_merEvo.mForm.name, _merEvo);
			statTxtName2.color = MercenaryUtil.GetMerColorByBattleType(_merEvo.mForm.battleType);
			if (_avatar1 != null)
			{
				UnityEngine.Object.Destroy(_avatar1.gameObject);
			}
			if (_avatar2 != null)
			{
				UnityEngine.Object.Destroy(_avatar2.gameObject);
			}
			_avatar1 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder1.transform, false, _mer);
			_avatar2 = AvatarUtil.MakeAvatarWithUI(_merEvo.mForm.avaid, avatarHolder2.transform, false, _mer);
			SetMerGrade(gridGrade1, _mer);
			SetMerGrade(gridGrade2, _merEvo);
			UIUtil.SetNumberAndColor(nosLv1, _mer.mLevel, "global_info_type_", UIUtil.redNumColor);
			UIUtil.SetNumberAndColor(nosLv1Need, _evo.needLevel, "global_info_type_", UIUtil.darkbrownNumColor);
			// The self recipes set needLevel to the current level, so this branch shows the tick.
			if (!CheckMerLv())
			{
				iconOk.gameObject.SetActive(false);
				iconOkBg.gameObject.SetActive(false);
			}
			else
			{
				iconOk.gameObject.SetActive(true);
				iconOkBg.gameObject.SetActive(true);
			}
			statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
			UIUtil.SetAddStatLabel2(statHp, statHpAdd, mer.mHp, _merEvo.mHp);
			UIUtil.SetAddStatLabel2(statSp, statSpAdd, mer.mSp, _merEvo.mSp);
			UIUtil.SetAddStatLabel2(statStr, statStrAdd, mer.mStr, _merEvo.mStr);
			UIUtil.SetAddStatLabel2(statInt, statIntAdd, mer.mInt, _merEvo.mInt);
			UIUtil.SetAddStatLabel2(statDef, statDefAdd, mer.mDef, _merEvo.mDef);
			UIUtil.SetAddStatLabel2(statDex, statDexAdd, mer.mDex, _merEvo.mDex);
			UIUtil.SetAddStatLabel2(statSpd, statSpdAdd, mer.mSpd, _merEvo.mSpd);
			UIUtil.SetAddStatLabel2(statLp, statLpAdd, mer.mForm.lpMax, _merEvo.mForm.lpMax);
			txtCost.text = _evo.goldCost.ToString("###,##0");
			return true;
		}

		/// <summary>
		/// Shared by the ticks in SetData and SetSelfVisualData and by the first check in OnEvo.
		/// </summary>
		private bool CheckMerLv()
		{
			if (_mer.mLevel < _evo.needLevel)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Activates the first grade children of the grid, hides the rest, then flags the grid to
		/// reposition.
		/// </summary>
		private void SetMerGrade(WELDARELGrid grid, MercenaryInfo mer)
		{
			int num = 0;
			foreach (Transform item in grid.transform)
			{
				item.gameObject.SetActive(num < mer.mForm.grade);
				num++;
			}
			grid.repositionNow = true;
		}

		/// <summary>
		/// The self recipe targets the same form at the current level plus one, costs no gold, and
		/// needs one same-kind material at level 1 and no second material. Otherwise the recipe is
		/// looked up in the evolution table by mMerInfoNo. The preview then copies the current
		/// mercenary's bonus stats, revival time and LP.
		/// </summary>
		private bool MakeEvoMer(bool selfEvo)
		{
			if (selfEvo)
			{
				_evo = new DataFormMercenaryEvo();
				_evo.evoMerInfoNo = _mer.mForm.merInfoNo;
				_evo.evoMerLevel = _mer.mLevel + 1;
				_evo.goldCost = 0;
				_evo.merInfoNo = _mer.mForm.merInfoNo;
				_evo.needLevel = _mer.mLevel;
				_evo.needMer1InfoNo = _mer.mForm.merInfoNo;
				_evo.needMer1Level = 1;
				_evo.needMer2InfoNo = 0;
				_evo.needMer2Level = 0;
			}
			else
			{
				_evo = GameData.Instance.mMerEvo.Get(_mer.mMerInfoNo);
			}
			// Only the table lookup can give null here.
			if (_evo == null)
			{
				return false;
			}
			_merEvo = new MercenaryInfo(-1, GameData.Instance.mMercenaries.GetMercenary(_evo.evoMerInfoNo));
			_merEvo.mLevel = _evo.evoMerLevel;
			_merEvo.mExp = 0;
			_merEvo.mAddHp = _mer.mAddHp;
			_merEvo.mAddSp = _mer.mAddSp;
			_merEvo.mAddStr = _mer.mAddStr;
			_merEvo.mAddDef = _mer.mAddDef;
			_merEvo.mAddInt = _mer.mAddInt;
			_merEvo.mAddDex = _mer.mAddDex;
			_merEvo.mAddSpd = _mer.mAddSpd;
			_merEvo.revivalTime = _mer.revivalTime;
			_merEvo.mLp = _mer.mLp;
			return true;
		}

		/// <summary>
		/// Matches the self branch of MakeEvoMer, except that the preview level is the given
		/// matlevel instead of the current level plus one.
		/// </summary>
		private bool MakeSelfEvoMer(int matlevel)
		{
			_evo = new DataFormMercenaryEvo();
			_evo.evoMerInfoNo = _mer.mForm.merInfoNo;
			_evo.evoMerLevel = matlevel;
			_evo.goldCost = 0;
			_evo.merInfoNo = _mer.mForm.merInfoNo;
			_evo.needLevel = _mer.mLevel;
			_evo.needMer1InfoNo = _mer.mForm.merInfoNo;
			_evo.needMer1Level = 1;
			_evo.needMer2InfoNo = 0;
			_evo.needMer2Level = 0;
			if (_evo == null)
			{
				return false;
			}
			_merEvo = new MercenaryInfo(-1, GameData.Instance.mMercenaries.GetMercenary(_evo.evoMerInfoNo));
			_merEvo.mLevel = _evo.evoMerLevel;
			_merEvo.mExp = 0;
			_merEvo.mAddHp = _mer.mAddHp;
			_merEvo.mAddSp = _mer.mAddSp;
			_merEvo.mAddStr = _mer.mAddStr;
			_merEvo.mAddDef = _mer.mAddDef;
			_merEvo.mAddInt = _mer.mAddInt;
			_merEvo.mAddDex = _mer.mAddDex;
			_merEvo.mAddSpd = _mer.mAddSpd;
			_merEvo.revivalTime = _mer.revivalTime;
			_merEvo.mLp = _mer.mLp;
			return true;
		}

		/// <summary>
		/// Checks the level, slot one, slot two and gold in that order, and stops at the first
		/// failure with a popup. A gold shortfall offers the gold shop on OK. Only when every check
		/// passes does a confirmation appear, and its OK runs MerEvolution.
		/// </summary>
		private void OnEvo(GameObject go)
		{
			if (!CheckMerLv())
			{
				Popup.Show(DataString.Get("EVO_NO_LEVEL", "<>LV<>", _evo.needLevel));
				return;
			}
			string text = mat1.IsEnabled();
			if (text != string.Empty)
			{
				Popup.Show(text);
				return;
			}
			text = mat2.IsEnabled();
			if (text != string.Empty)
			{
				Popup.Show(text);
				return;
			}
			if (GameInfo.Instance.mUserInfo.mGold < _evo.goldCost)
			{
				Popup.Show(DataString.Get("SHOP_NOGOLD"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowGold;
				return;
			}
			// evoType 2 picks the self-evolution wording, with a separate message when the summed
			// levels would pass maxLv and be clamped.
			if (_mer.mForm.evoType == 2)
			{
				if (CheckSelfMerLv())
				{
					Popup.Show(DataString.Get("SELF_EVO_MERCENARY_MAXLV_MENT", "<>NAME<>", _mer.mForm.name), Popup.Type.OKCANCEL).clickOk = MerEvolution;
				}
				else
				{
					Popup.Show(DataString.Get("SELF_EVO_MERCENARY_MENT", "<>NAME<>", _mer.mForm.name), Popup.Type.OKCANCEL).clickOk = MerEvolution;
				}
			}
			else
			{
				Popup.Show(DataString.Get("EVO_MENT", "<>NAME<>", _mer.mForm.name), Popup.Type.OKCANCEL).clickOk = MerEvolution;
				ATManager.getInstance().ShowSubContent();
			}
		}

		/// <summary>
		/// Clears the escape state. When ShowSubContent returns true, the owner shows its action
		/// tutorial before this screen hides.
		/// </summary>
		private void Exit()
		{
			GameInfo.Instance.PressedEscapeKey();
			if (ATManager.getInstance().ShowSubContent())
			{
				main.ShowActionTutorial();
			}
			base.gameObject.SetActive(false);
		}

		private void OnClickMer(GameObject go)
		{
			PopupMerInfo.Show(_mer, false);
		}

		private void OnClickMerEvo(GameObject go)
		{
			PopupMerInfo.Show(_merEvo, false);
		}

		/// <summary>
		/// Sends the base mercenary number, both material numbers and the country code, plus a
		/// tutorial flag in tutorial mode. WriteObjectEnd closes the object before it is turned
		/// into a string.
		/// </summary>
		private void MerEvolution()
		{
			if (ATManager.getInstance().IsTutorialMode())
			{
				ATManager.getInstance().SetTargetMark(false);
			}
			JsonWriter defaultJsonWriter = NetUtil.GetDefaultJsonWriter(650);
			defaultJsonWriter.WritePropertyName("mercenary_no");
			defaultJsonWriter.Write(_mer.mMerNo);
			defaultJsonWriter.WritePropertyName("mercenary_no1");
			defaultJsonWriter.Write(mat1.GetMatMetNo());
			defaultJsonWriter.WritePropertyName("mercenary_no2");
			defaultJsonWriter.Write(mat2.GetMatMetNo());
			defaultJsonWriter.WritePropertyName("location");
			defaultJsonWriter.Write(LGExtension.countryCode);
			if (ATManager.getInstance().IsTutorialMode())
			{
				defaultJsonWriter.WritePropertyName("tuto_type");
				defaultJsonWriter.Write(1);
			}
			defaultJsonWriter.WriteObjectEnd();
			// The screen stays locked until ResultMerEvolution runs, and that method unlocks it
			// first.
			ScreenLock.Instance.Lock();
			// ResultMerEvolution on this object is named as the handler for the reply.
			Connector.Instance.Query(defaultJsonWriter.ToString(), base.gameObject, "ResultMerEvolution", "ShowMessageRetryIgnore", true);
		}

		private void ResultMerEvolution(Result res)
		{
			ScreenLock.Instance.UnLock();
			int num = (int)res.output["status"];
			// Any status other than 200 stops here. Codes that are not handled as common errors
			// are shown in a popup.
			if (num != 200)
			{
				if (!NetErrorManager.CheckCommonError(num))
				{
					Popup.ShowUpFader("error ResultMerEvolution " + num, Popup.Type.OK);
				}
				return;
			}
			ATManager.getInstance().ShowSubContent();
			UserInfo userInfo = GameInfo.Instance.mUserInfo;
			// The reply, not local state, decides which three mercenaries leave the list and what
			// stats the new one has.
			int mercenaryNo = (int)res.output["data"]["mercenary_no"];
			userInfo.RemoveMercenary(mercenaryNo);
			userInfo.RemoveMercenary((int)res.output["data"]["mercenary_no1"]);
			userInfo.RemoveMercenary((int)res.output["data"]["mercenary_no2"]);
			int @int = (int)res.output["data"]["result"]["mercenary_no"];
			int infoNo = (int)res.output["data"]["result"]["mercenary_info_no"];
			MercenaryInfo mercenaryInfo = userInfo.AddMercenary(@int, infoNo);
			mercenaryInfo.mLevel = (int)res.output["data"]["result"]["level"];
			mercenaryInfo.mLp = (int)res.output["data"]["result"]["lp"];
			mercenaryInfo.mExp = (int)res.output["data"]["result"]["exp"];
			mercenaryInfo.mAddHp = (int)res.output["data"]["result"]["hp"];
			mercenaryInfo.mAddSp = (int)res.output["data"]["result"]["sp"];
			mercenaryInfo.mAddStr = (int)res.output["data"]["result"]["str"];
			mercenaryInfo.mAddDef = (int)res.output["data"]["result"]["def"];
			mercenaryInfo.mAddInt = (int)res.output["data"]["result"]["intel"];
			mercenaryInfo.mAddDex = (int)res.output["data"]["result"]["dex"];
			mercenaryInfo.mAddSpd = (int)res.output["data"]["result"]["spd"];
			mercenaryInfo.revivalTime = (int)res.output["data"]["result"]["revive_dt"];
			MercenaryUtil.ReadLBStat(mercenaryInfo, res.output["data"]["result"]["limit_break"]);
			userInfo.mGold = (int)res.output["data"]["gold"];
			// If the consumed mercenary was the selected one, the owner switches its selection to
			// the new number.
			if (mercenaryNo == GameInfo.Instance.mUserInfo.mSelectedMercenaryNo)
			{
				main.SetEvorepresent(@int);
			}
			// The callback is set before the popup is activated, so closing the result comes back
			// to PopupClosed.
			result.popupClosed = PopupClosed;
			result.gameObject.SetActive(true);
			// The result shows the local preview _merEvo, not the MercenaryInfo added above.
			result.SetData(_mer, mat1.GetMer(), mat2.GetMer(), _merEvo);
			userInfo.mAchieve.merEvo++;
			ESoundManager.Instance.Play("event_39");
			ESoundManager.Instance.Play("event_24");
		}

		/// <summary>
		/// Used by both the result popup and Escape. It refreshes the owner after the change and
		/// then runs Exit.
		/// </summary>
		private void PopupClosed()
		{
			GameInfo.Instance.PressedEscapeKey();
			main.RefreshByEvo();
			Exit();
		}

		private void Update()
		{
			// Registers on the popup stack every frame. Escape closes the screen only when this is
			// the top popup and no other escape event is pending.
			ScreenLock.PushPopupStack(this);
			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
			{
				PopupClosed();
			}
		}

		/// <summary>
		/// Rebuilds the preview side for a self-evolution from the slot-one material. It does
		/// nothing when slot one is empty or holds a mercenary of a different kind.
		/// </summary>
		public void SetSelfVisualData()
		{
			MercenaryInfo mer = mat1.GetMer();
			if (mer != null)
			{
				if (_mer.mMerInfoNo != mer.mMerInfoNo)
				{
					return;
				}
				int num = _mer.mLevel + mer.mLevel;
				if (num > _mer.mForm.maxLv)
				{
					num = _mer.mForm.maxLv;
				}
				MakeSelfEvoMer(num);
				UIUtil.SetNumberAndColor(nosLv2, num, "global_info_type_", UIUtil.darkbrownNumColor);
				statBattleTypeBadgeEvo.spriteName = MercenaryUtil.GetBattleTypeUIString(_merEvo.mForm.battleType, _merEvo.mForm.attackType);
				statBattleTypeTxtEvo.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _merEvo.mForm.battleType);
				statTxtName1.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
				statTxtName1.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
				statTxtName2.text = UIUtil.GetLimitUpName(_merEvo.mForm.name, _merEvo);
				statTxtName2.color = MercenaryUtil.GetMerColorByBattleType(_merEvo.mForm.battleType);
				if (_avatar1 != null)
				{
					UnityEngine.Object.Destroy(_avatar1.gameObject);
				}
				if (_avatar2 != null)
				{
					UnityEngine.Object.Destroy(_avatar2.gameObject);
				}
				_avatar1 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder1.transform, false, _mer);
				_avatar2 = AvatarUtil.MakeAvatarWithUI(_merEvo.mForm.avaid, avatarHolder2.transform, false, _mer);
				SetMerGrade(gridGrade1, _mer);
				SetMerGrade(gridGrade2, _merEvo);
				UIUtil.SetNumberAndColor(nosLv1, _mer.mLevel, "global_info_type_", UIUtil.redNumColor);
				UIUtil.SetNumberAndColor(nosLv1Need, _evo.needLevel, "global_info_type_", UIUtil.darkbrownNumColor);
				if (!CheckMerLv())
				{
					iconOk.gameObject.SetActive(false);
					iconOkBg.gameObject.SetActive(false);
				}
				else
				{
					iconOk.gameObject.SetActive(true);
					iconOkBg.gameObject.SetActive(true);
				}
				statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
				UIUtil.SetAddStatLabel2(statHp, statHpAdd, _mer.mHp, _merEvo.mHp);
				UIUtil.SetAddStatLabel2(statSp, statSpAdd, _mer.mSp, _merEvo.mSp);
				UIUtil.SetAddStatLabel2(statStr, statStrAdd, _mer.mStr, _merEvo.mStr);
				UIUtil.SetAddStatLabel2(statInt, statIntAdd, _mer.mInt, _merEvo.mInt);
				UIUtil.SetAddStatLabel2(statDef, statDefAdd, _mer.mDef, _merEvo.mDef);
				UIUtil.SetAddStatLabel2(statDex, statDexAdd, _mer.mDex, _merEvo.mDex);
				UIUtil.SetAddStatLabel2(statSpd, statSpdAdd, _mer.mSpd, _merEvo.mSpd);
				UIUtil.SetAddStatLabel2(statLp, statLpAdd, _mer.mForm.lpMax, _merEvo.mForm.lpMax);
				txtCost.text = _evo.goldCost.ToString("###,##0");
			}
		}

		/// <summary>
		/// True when the summed levels exceed maxLv before clamping, as 30 + 25 does against 50.
		/// False when slot one has no material.
		/// </summary>
		private bool CheckSelfMerLv()
		{
			MercenaryInfo mer = mat1.GetMer();
			if (mer != null)
			{
				int num = _mer.mLevel + mer.mLevel;
				if (num > _mer.mForm.maxLv)
				{
					return true;
				}
				return false;
			}
			return false;
		}
	}
}
