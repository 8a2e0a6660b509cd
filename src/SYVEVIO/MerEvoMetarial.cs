using System.Collections.Generic;
using UnityEngine;

namespace SYVEVIO
{
	/// <summary>
	/// One material of an evolution: the mercenary kind and level the evolution data asks for,
	/// and which owned mercenary will be used for it. Among the owned mercenaries of that kind
	/// (not the one evolving, not locked) the highest level one is taken; a tap switches to the
	/// next one. A material number of 0 means the evolution needs no material here.
	/// </summary>
	public class MerEvoMetarial : MonoBehaviour
	{
		[HideInInspector]
		public Inn main;

		public GameObject goMetarial;
		public UISprite[] faces = new UISprite[2];
		UISprite face;
		public UILabel txtName;
		public UISprite[] nosNeedLv = new UISprite[3];
		public UISprite iconOk;
		public GameObject goNoMer;

		int _needMerInfoNo;
		int _needLevel;
		MercenaryInfo _target;
		DataFormMercenary _needForm;
		List<MercenaryInfo> _candidates = new List<MercenaryInfo>();
		int _index;

		public void SetData(int needMerInfoNo, int needLevel, MercenaryInfo target)
		{
			_needMerInfoNo = needMerInfoNo;
			_needLevel = needLevel;
			_target = target;
			_candidates.Clear();
			_index = 0;

			if (_needMerInfoNo == 0)
			{
				_needForm = null;
				goMetarial.SetActive(false);
				return;
			}

			goMetarial.SetActive(true);
			_needForm = GameData.Instance.mMercenaries.GetMercenary(_needMerInfoNo);

			List<int> locks = (main != null) ? main.lockMerList : null;
			foreach (MercenaryInfo m in GameInfo.Instance.mUserInfo.mMercenaries.Values)
			{
				if (m.mMerInfoNo != _needMerInfoNo || m.mMerNo == _target.mMerNo)
					continue;
				if (locks != null && locks.Contains(m.mMerNo))
					continue;
				_candidates.Add(m);
			}
			// Highest level first, so the first pick is the one most likely to be enough.
			_candidates.Sort((a, b) => b.mLevel.CompareTo(a.mLevel));

			Refresh();
		}

		void Refresh()
		{
			faces[0].gameObject.SetActive(false);
			faces[1].gameObject.SetActive(false);
			if (_needForm != null)
			{
				thumbnailLoader.setFaceIcon(faces, ref face, _needForm.atlas_index);
				face.gameObject.SetActive(true);
				face.spriteName = _needForm.avaid;
				txtName.text = _needForm.name;
				txtName.color = MercenaryUtil.GetMerColorByBattleType(_needForm.battleType);
			}
			UIUtil.SetNumber(nosNeedLv, _needLevel, "ui_base_status_");

			MercenaryInfo m = GetMer();
			goNoMer.SetActive(m == null);
			if (face != null)
				face.color = (m == null) ? Color.gray : Color.white;
			iconOk.gameObject.SetActive(IsEnabled() == string.Empty);
		}

		/// <summary>
		/// The owned mercenary picked as this material, or null.
		/// </summary>
		public MercenaryInfo GetMer()
		{
			if (_needMerInfoNo == 0 || _candidates.Count == 0)
				return null;
			return _candidates[_index];
		}

		/// <summary>
		/// Number of the picked mercenary for the request; 0 when there is none.
		/// </summary>
		public int GetMatMetNo()
		{
			MercenaryInfo m = GetMer();
			return (m == null) ? 0 : m.mMerNo;
		}

		/// <summary>
		/// Empty when the material is met (or not needed); otherwise the message saying why not.
		/// </summary>
		public string IsEnabled()
		{
			if (_needMerInfoNo == 0)
				return string.Empty;

			MercenaryInfo m = GetMer();
			if (m == null)
				return DataString.Get("EVO_NOT_ENOUGH_MER");
			if (m.mLevel < _needLevel)
				return DataString.Get("EVO_NO_LEVEL", "<>LV<>", _needLevel);
			return string.Empty;
		}

		void OnClick()
		{
			if (_candidates.Count < 2)
				return;

			_index = (_index + 1) % _candidates.Count;
			Refresh();

			// The evolution screen recalculates its preview from the new material.
			if (main != null && main.sceneEvo != null)
				main.sceneEvo.SetSelfVisualData();
		}
	}
}
