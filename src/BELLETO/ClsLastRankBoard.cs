/*
 * Fills a ranking panel: it clears the old rows, shows the group label and the player's own row,
 * then spawns one slot per entry under the grid with challenge buttons hidden.
 */
using UnityEngine;

namespace BELLETO {
    public class ClsLastRankBoard : MonoBehaviour {
        public Colosseum main;
        public UIGrid rankGrid;
        public ClsRankSlot mySlot;
        public UILabel txtGroup;

        public void SetData(ClsRankData[] list, ClsRankData my, int group) {
            foreach (Transform child in rankGrid.transform) {
                Destroy(child.gameObject);
            }
            // Destroy only takes effect at frame end, so detaching takes the old rows out of the
            // grid right away.
            rankGrid.transform.DetachChildren();

            txtGroup.text = DataString.Get("CLS_GROUP_" + group);
            mySlot.SetData(my);

            foreach (var rankData in list) {
                GameObject rankSlot = Instantiate(main.prefabRankSlot) as GameObject;
                // Padding keeps names in rank order when sorted as text, e.g. rank 7 becomes
                // "rank0007".
                rankSlot.name = "rank" + rankData.rank.ToString("0000");
                ClsRankSlot rank = rankSlot.GetComponent<ClsRankSlot>();

                rankSlot.transform.parent = rankGrid.transform;
                rankSlot.transform.localScale = Vector3.one;
                rankSlot.transform.localPosition = Vector3.zero;

                rank.showChallengerBtn = false;
                rank.SetData(rankData);
            }
        }

        /// <summary>
        /// Only hides the board, so it can be filled again with SetData.
        /// </summary>
        private void Exit() {
            gameObject.SetActive(false);
        }
    }
}
