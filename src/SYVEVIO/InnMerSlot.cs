using UnityEngine;

namespace SYVEVIO
{
	/// <summary>
	/// One mercenary of the inn list, also used as the pick list of the level-up, evolve, merge
	/// and dismiss popups: face, battle type, level and name, with marks for a mercenary placed in
	/// a camp, the representative, a locked one, a new one and the current pick. A tap goes to
	/// onClickHanddler.
	/// </summary>
	public class InnMerSlot : MonoBehaviour
	{
		public delegate void OnClickHanddler(InnMerSlot slot);

		[HideInInspector]
		public Inn main;
		[HideInInspector]
		public OnClickHanddler onClickHanddler;

		public UISprite[] faces = new UISprite[2];
		UISprite face;
		public UISprite battleTypeBadge;
		public UISprite gradeIcon;
		public UISprite[] nosLv = new UISprite[3];
		public UILabel txtName;
		public UISprite limitUpIcon;
		public UISprite lockMark;
		public GameObject usedMark;
		public GameObject newMark;
		public GameObject selectMark;
		public GameObject representMark;
		public UILabel txtRevivalTime;

		MercenaryInfo _mer;
		bool _isUsed = false;
		bool _isSelected = false;
		bool _isRepresent = false;
		bool _isWaitRevival = false;

		public MercenaryInfo mer { get { return _mer; } }

		public bool isNewMer { get { return _mer != null && _mer.isNewMer; } }

		public bool isSelected { get { return _isSelected; } }

		public bool isRepresent
		{
			get { return _isRepresent; }
			set
			{
				_isRepresent = value;
				if (representMark != null)
					representMark.SetActive(value);
			}
		}

		/// <summary>
		/// isUsed marks a mercenary placed in one of the camps.
		/// </summary>
		public void SetData(MercenaryInfo mer, bool isUsed)
		{
			_mer = mer;
			_isUsed = isUsed;

			faces[0].gameObject.SetActive(false);
			faces[1].gameObject.SetActive(false);
			thumbnailLoader.setFaceIcon(faces, ref face, _mer.mForm.atlas_index);
			face.gameObject.SetActive(true);
			face.spriteName = _mer.mForm.avaid;

			battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(_mer.mForm.battleType, _mer.mForm.attackType);
			gradeIcon.spriteName = "mer_star_" + _mer.mForm.grade;
			gradeIcon.MakePixelPerfect();

			usedMark.SetActive(_isUsed);
			newMark.SetActive(_mer.isNewMer);
			isRepresent = _mer.mMerNo == GameInfo.Instance.mUserInfo.mSelectedMercenaryNo;
			SetLockMark(false);
			OnSelected(false);

			Refresh();
		}

		/// <summary>
		/// Redraws what can change while the slot is shown: level, name, LP state and the revival
		/// countdown.
		/// </summary>
		public void Refresh()
		{
			if (_mer == null)
				return;

			UIUtil.SetNumber(nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");
			UIUtil.SetLimitUpIcon(limitUpIcon, _mer);
			RefreshName();

			// A mercenary without LP (or not usable) is drawn grey until it is revived.
			face.color = (_mer.mLp == 0) ? Color.gray : Color.white;

			_isWaitRevival = _mer.GetRevivalRemineTime() > 0;
			RefreshRevivalTime();
		}

		public void RefreshName()
		{
			txtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
		}

		public void SetLockMark(bool isLock)
		{
			lockMark.gameObject.SetActive(isLock);
		}

		public void OnSelected(bool select)
		{
			_isSelected = select;
			selectMark.SetActive(select);
		}

		void RefreshRevivalTime()
		{
			if (txtRevivalTime == null)
				return;

			if (_isWaitRevival)
			{
				txtRevivalTime.gameObject.SetActive(true);
				txtRevivalTime.text = UIUtil.GetTimeStringMMSS(_mer.GetRevivalRemineTime());
			}
			else
			{
				txtRevivalTime.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// While a revival is counting down the time is shown; when it is over the inn redraws its
		/// buttons if this is the chosen slot.
		/// </summary>
		void Update()
		{
			if (!_isWaitRevival || _mer == null)
				return;

			if (_mer.GetRevivalRemineTime() > 0)
			{
				RefreshRevivalTime();
				return;
			}

			Refresh();
			if (main != null)
				main.RefreshBySlot(this);
		}

		void OnClick()
		{
			if (_mer == null)
				return;

			if (onClickHanddler != null)
				onClickHanddler(this);
		}
	}
}
