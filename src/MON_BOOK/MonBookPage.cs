/*
 * Builds one monster book page: a thumbnail for each mercenary in a dictionary group, additions to
 * the book's totals, and the group's reward button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MON_BOOK
{
    public class MonBookPage : MonoBehaviour
    {
        private DataFormMonsterDictionary groupinfo;

        [HideInInspector] public MonBook main;
        public ETMGrid grid;
        public MonBookReciveBtn btnRecive;

        /// <summary>
        /// StartCoroutine runs Setting and the nested ViewData up to their first yield before
        /// returning. ViewData yields only at its end, so the whole page is built between Lock and
        /// UnLock.
        /// </summary>
        public void SetGroup(DataFormMonsterDictionary data)
        {
            if (data == null)
                return;

            ScreenLock.Instance.Lock();

            StartCoroutine(Setting(data));

            ScreenLock.Instance.UnLock();
        }

        private IEnumerator Setting(DataFormMonsterDictionary data)
        {
            yield return StartCoroutine(ViewData(data));
        }

        private IEnumerator ViewData(DataFormMonsterDictionary data)
        {
            groupinfo = data;

            int isAllHave = 0;

            // Entries whose form is not found are skipped and not counted in either total.
            for (int i = 0; i < data.count; i++)
            {
                DataFormMercenary mer = GameData.Instance.mMercenaries.GetMercenary(data.merInfoNo[i]);
                if (mer == null) continue;
                GameObject thumbMer = Instantiate(main.prefabThumb) as GameObject;
                thumbMer.transform.parent = grid.transform;
                thumbMer.transform.localPosition = Vector3.zero;
                thumbMer.transform.localScale = Vector3.one;
                MonBookThumb thumb = thumbMer.GetComponent<MonBookThumb>();

				// In groups with evoType 1, every thumbnail except the last gets true as SetData's
				// second argument.
				if (data.evoType == 1 && i != data.count - 1)
				{
					thumb.SetData(mer, true);
				}
				else
				{
					thumb.SetData(mer, false);
				}

				main.allMerCount++;

				if (mer.isHave4MonBook)
				{
					main.CurMerCount++;
					isAllHave++;
				}
            }

            grid.repositionNow = true;
            // The reward counts as clear only when the owned count equals data.count.
            btnRecive.SetData(GameData.Instance.mMonBook.Get(data.groupId), isAllHave == data.count);

            yield return null;
        }
    }
}
