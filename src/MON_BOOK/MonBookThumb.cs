using UnityEngine;

namespace MON_BOOK
{
	/// <summary>
	/// One mercenary of a monster book group: face and name when the user has had it, a dark
	/// silhouette when not, and an arrow to the next form of an evolution line. Tapping a known
	/// mercenary shows its info.
	/// </summary>
	public class MonBookThumb : MonoBehaviour
	{
		public UISprite[] faces = new UISprite[2];
		UISprite face;
		public UILabel txtName;
		public UISprite gradeIcon;
		public GameObject arrow;
		public GameObject unknownMark;

		private DataFormMercenary _mer;

		public void SetData(DataFormMercenary mer, bool hasNextEvo)
		{
			_mer = mer;

			faces[0].gameObject.SetActive(false);
			faces[1].gameObject.SetActive(false);
			thumbnailLoader.setFaceIcon(faces, ref face, _mer.atlas_index);
			face.gameObject.SetActive(true);
			face.spriteName = _mer.avaid;

			gradeIcon.spriteName = "mer_star_" + _mer.grade;
			gradeIcon.MakePixelPerfect();
			arrow.SetActive(hasNextEvo);

			if (_mer.isHave4MonBook)
			{
				face.color = Color.white;
				txtName.text = _mer.name;
				txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.battleType);
				unknownMark.SetActive(false);
			}
			else
			{
				face.color = Color.black;
				txtName.text = "???";
				txtName.color = Color.gray;
				unknownMark.SetActive(true);
			}
		}

		void OnClick()
		{
			if (_mer == null || !_mer.isHave4MonBook)
				return;

			PopupMerInfo.Show(new MercenaryInfo(0, _mer), false);
		}
	}
}
