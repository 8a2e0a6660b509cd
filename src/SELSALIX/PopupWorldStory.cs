/*
 * Popup showing a world story's title and text. SetData copies only non-null fields, so missing
 * ones keep the labels' previous text. It adds a collider to dragLabel even when data is null.
 * Exit only hides the popup.
 */
using UnityEngine;

namespace SELSALIX
{
    public class PopupWorldStory : MonoBehaviour
    {
        public UILabel txtStoryTitle;
        public UILabel txtStory;
        public UILabel dragLabel;
        public GameObject exitButton;

        public void SetData(DataFormWorldStory data)
        {
            if (data != null)
            {
                if (data.storyTitle != null)
                {
                    txtStoryTitle.text = data.storyTitle;
                }

                if (data.storyText != null)
                {
                    txtStory.text = data.storyText;
                }
            }
            NGUITools.AddWidgetCollider(dragLabel.gameObject);
        }

        void Exit(GameObject go)
        {
            this.gameObject.SetActive(false);
        }
    }
}
