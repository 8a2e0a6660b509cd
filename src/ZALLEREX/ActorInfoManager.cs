/*
 * Lays out a row of info boxes at y 54, with x = index × widthGap − 383; a widthGap of 200 puts
 * the third box at x 17. Layout runs once on the Update after Start or Init sets the flag, in the
 * editor too, and each box then saves its position.
 */
using UnityEngine;

namespace ZALLEREX
{
	[ExecuteInEditMode]
	public class ActorInfoManager : MonoBehaviour
	{
		public ActorInfoBox[] boxs;
		public int widthGap;

		public bool reposionNow = false;

		void Start()
		{
			reposionNow = true;
		}

		void Update()
		{
			if (reposionNow == false)
				return;

			reposionNow = false;

			int i = 0;
			foreach (ActorInfoBox box in boxs)
			{
				box.gameObject.transform.localPosition = new Vector3(i * widthGap - 383, 54);
				box.SavePosition();
				i++;
			}
		}

		public void Init()
		{
			reposionNow = true;
		}
		
		/// <summary>
		/// idx must be a valid index into boxs.
		/// </summary>
		public void SetInfo(IActor act, int idx)
		{
			boxs[idx].SetActor(act, idx);
		}

		public void SetInfo(IActor act, int idx, bool isNamed)
		{
			boxs[idx].SetActor(act, idx);
			boxs[idx].SetNamed(isNamed);
		}
	}
}
