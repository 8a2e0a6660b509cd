/*
 * MessageForm holds one mailbox message as parsed from the server, and MessageSlot draws one such
 * message as a list row. The owning Message scene calls SetData once with the form, which picks
 * the sender face, fills the labels and then calls Refresh to show or hide the new mark and the
 * attached item. OnReceive asks main to claim the item. After a successful claim, main calls
 * OnReceivedItem, which clears the item on the shared form so the row falls back to its no-item
 * look.
 */
using UnityEngine;

public class MessageForm
{
    public string thumbnail = string.Empty;
    /// <summary>
    /// Sent back to the server in the single-claim request to name this message.
    /// </summary>
    public int messageNo;
    public int heroInfoNo;
    public int sendUserNo;
    public string nick;
    public string msg;
    /// <summary>
    /// Above 0 means an unclaimed item is attached; OnReceivedItem sets it to -1 after a claim.
    /// </summary>
    public int itemInfoNo;
    public int itemCnt;
    public bool isNew;
    public int mercenaryinfono;
    /// <summary>
    /// Days since sending; 0 shows the today string instead of a count.
    /// </summary>
    public int sendDay;
}

namespace IXDARO
{
    public class MessageSlot : MonoBehaviour
    {
        [HideInInspector]
        public Message main;

        public UISprite face;
        public GameObject markNew;
        public UILabel txtNick; //이름.
        public UILabel txtMsg; // 메세지.
        public GameObject itemBox;
        public UILabel itemEa; // 아이템 개수.
        public UISprite itemIcon; // 아이템 아이콘.
        public UISprite bg;
        public UISprite btnBg;
        public UILabel labelDay;

        /// <summary>
        /// The same MessageForm object the scene keeps in msgList, so changes made here through
        /// OnReceivedItem are seen there as well.
        /// </summary>
        MessageForm _data;
        public MessageForm data
        {
            get { return _data; }
        }

        /// <summary>
        /// Handed with face, passed by ref, to setFaceIcon together with an atlas index, so that
        /// call can change which sprite face refers to before its name is set.
        /// </summary>
        public UISprite[] faces = new UISprite[2];
        public void SetData(MessageForm data)
        {
            _data = data;
            txtNick.text = data.nick;
            txtMsg.text = data.msg;
            // Sender 0 gets the fixed system image; a non-empty thumbnail is used directly as the
            // sprite name; otherwise a mercenary number is tried before a hero number, and a
            // lookup returning null leaves the face as it was.
            if (data.sendUserNo == 0)
            {
                face.spriteName = "system_char_img";
            }
            else if (data.thumbnail == string.Empty)
            {
                if (data.mercenaryinfono != 0)
                {
                    DataFormMercenary m = GameData.Instance.mMercenaries.GetMercenary(data.mercenaryinfono);
                    if (m != null)
                    {
                        thumbnailLoader.setFaceIcon(faces, ref face, m.atlas_index);

                        face.gameObject.SetActive(true);
                        face.spriteName = m.avaid;
                    }
                }
                else if (data.heroInfoNo != 0)
                {
                    DataFormHero h = GameData.Instance.mHeros.GetHero(data.heroInfoNo);

                    if (h != null)
                    {
                        thumbnailLoader.setFaceIcon(faces, ref face, h.atlas_index);

                        face.gameObject.SetActive(true);
                        face.spriteName = h.avaid;
                    }
                }

                // The day label is written only in this branch; for example, sendDay 3 replaces
                // the <>DAY<> token with 3.
                if (data.sendDay == 0)
                {
                    labelDay.text = DataString.Get("UI_TODAY");
                }
                else
                {
                    labelDay.text = DataString.Get("UI_BEFORE_DAY", "<>DAY<>", data.sendDay);
                }
            }
            else
            {
                face.spriteName = data.thumbnail;
            }

            face.MakePixelPerfect();
            Refresh();
        }

        public void OnReceivedItem()
        {
            // Clearing both values before Refresh hides the new mark and item box and switches the
            // button to its disabled sprite; -1 also makes OnReceive and the scene's item check
            // treat the row as empty.
            _data.isNew = false;
            _data.itemInfoNo = -1;
            Refresh();
        }

        void Refresh()
        {
            if (_data.isNew)
            {
                markNew.SetActive(true);
            }
            else
            {
                markNew.SetActive(false);
            }

            // Only positive numbers count as an attached item, so both 0 and the -1 set after a
            // claim take the hidden branch.
            if (data.itemInfoNo > 0)
            {
                DataFormItem item = GameData.Instance.mItems.Get(data.itemInfoNo);

                thumbnailLoader.setIconAtlas(ref itemIcon);

                itemIcon.spriteName = item.icon;
                itemIcon.MakePixelPerfect();

                itemEa.text = data.itemCnt.ToString();

                btnBg.spriteName = "btn_accept_up";
            }
            else
            {
                itemBox.SetActive(false);
                itemEa.gameObject.SetActive(false);
                itemIcon.gameObject.SetActive(false);
                btnBg.spriteName = "btn_accept_dis";
            }
        }

        void OnReceive(GameObject go)
        {
            // A row without an item shows a popup instead of sending a request.
            if (_data.itemInfoNo > 0)
            {
                main.ReciveItem(this);
            }
            else
            {
                Popup.Show(DataString.Get("RECIVE_ITEM_ALL_NO_HAVE"));
            }
        }

        void ShowItemInfo(GameObject go)
        {
        }
    }
}
