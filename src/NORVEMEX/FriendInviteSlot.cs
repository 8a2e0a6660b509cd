/*
 * Shows one incoming friend request, for either a hero or a mercenary, and sends the accept or
 * reject answer for it. SetData fills the row and stores one subject while clearing the other, and
 * the requests and their callbacks then read whichever is set. On success the row asks its owning
 * FriendRegist to remove it. Accepting also adds the friend to the local list and marks the
 * owner's list for a refresh, while rejecting does neither.
 */
using UnityEngine;
using LitJson;

namespace NORVEMEX
{
    public class FriendInviteSlot : MonoBehaviour
    {
        [HideInInspector]
        public FriendRegist main;
        public UISprite battleTypeBadge;
        public UILabel txtName;

        HeroInfo _friend;		// 친구 정보
        public HeroInfo friend { get { return _friend; } }
        public UISprite named;
        public UISprite[] nosLv = new UISprite[3];
        MercenaryInfo _merfriend;		// 용병 친구 정보
        public MercenaryInfo merfriend { get { return _merfriend; } }
        /// <summary>
        /// Chosen from faces by thumbnailLoader.setFaceIcon, using the form's atlas index.
        /// </summary>
        UISprite face;
        public UISprite[] faces = new UISprite[2];

        /// <summary>
        /// For a hero the named marker is always hidden, and the face icon is sized to 106.
        /// </summary>
        public void SetData(HeroInfo f)
        {
            _friend = f;
            battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(f.mForm.battleType, f.mForm.attackType);
            thumbnailLoader.setFaceIcon(faces, ref face, _friend.mForm.atlas_index);
            face.gameObject.SetActive(true);
            named.gameObject.SetActive(false);
            face.spriteName = f.mForm.avaid;
            UIUtil.SetIconStaticSize(106, face);
            // With a guild, the nickname is followed by the guild name in brackets, coloured by an
            // NGUI [RRGGBB] tag. Otherwise the nickname is shown alone.
            if (f.guildNo > 0)
                txtName.text = GameInfo.GetVaildString(f.friendNick) + string.Format(" [5E3326]({0})", f.guildName);
            else
                txtName.text = GameInfo.GetVaildString(f.friendNick);
            txtName.color = MercenaryUtil.GetMerColorByBattleType(f.mForm.battleType);
            // Clearing the mercenary keeps only one subject, so Accept and OnReject write a single
            // user number.
            _merfriend = null;

            UIUtil.SetNumberAndColor(nosLv, f.mLevel, f.mForm.maxLv, "global_info_type_", UIUtil.darkbrownNumColor);
        }

        public void SetData(MercenaryInfo f)
        {
            _merfriend = f;
            _friend = null;

            battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(f.mForm.battleType, f.mForm.attackType);
            thumbnailLoader.setFaceIcon(faces, ref face, _merfriend.mForm.atlas_index);
            face.spriteName = f.mForm.avaid;
            face.gameObject.SetActive(true);
            // The named marker shows only for forms whose tribeType is 99.
            if(_merfriend.mForm.tribeType == 99)
            { 
                named.gameObject.SetActive(true);
            }
            else
            {
                named.gameObject.SetActive(false);
            }
            UIUtil.SetIconStaticSize(106, face);
            if (f.guildNo > 0)
                txtName.text = GameInfo.GetVaildString(f.friendNick) + string.Format(" [5E3326]({0})", f.guildName);
            else
                txtName.text = GameInfo.GetVaildString(f.friendNick);
            txtName.color = MercenaryUtil.GetMerColorByBattleType(f.mForm.battleType);
 
            UIUtil.SetNumberAndColor(nosLv, f.mLevel, f.mForm.maxLv, "global_info_type_", UIUtil.darkbrownNumColor);
        }

        void Accept(GameObject go)
        {
            // Request 5050 names the requesting user as target_user_no. The screen stays locked
            // until ResultAccept.
            JsonWriter jw = NetUtil.GetDefaultJsonWriter(5050);
            jw.WritePropertyName("target_user_no");
            if (_friend != null)
                jw.Write(_friend.mUserNo);
            if (_merfriend != null)
                jw.Write(_merfriend.mUserNo);

            jw.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), this.gameObject, "ResultAccept", "ShowMessageRetryIgnore", true);

            // The social log gets the user number only for a hero friend, and an empty string for
            // a mercenary.
            GrowthyController.SendGrowthySocialLog("2", _friend != null ? _friend.mUserNo.ToString() : string.Empty);
        }

        void ResultAccept(Result res)
        {
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];

            // The accept-specific error check runs before the generic status check and gets both
            // nicknames for its message. When it reports that it handled the status, the method
            // ends.
            if (_friend != null)
                if (HeroUtil.ShowFriendAcceptError(status, GameInfo.Instance.mUserInfo.mNick, GameInfo.GetVaildString(_friend.friendNick)))
                    return;

            if (_merfriend != null)
                if (HeroUtil.ShowFriendAcceptError(status, GameInfo.Instance.mUserInfo.mNick, GameInfo.GetVaildString(_merfriend.friendNick)))
                    return;


            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;

                Popup.Show(DataString.Get("NET_ERROR") + " ResultAccept  " + status.ToString());
                return;
            }

            if (_friend != null)
            {
                // The friend's nickname replaces the "<>NICK<>" placeholder in the message.
                Popup.Show(DataString.Get("FRIEND_REGISTED", "<>NICK<>", GameInfo.GetVaildString(_friend.friendNick)));

                // 서버에서 리스트 요청 하지 말고 로칼에서 친구 추가
                GameInfo.Instance.mUserInfo.friends.Add(friend);

                // RemoveSlot drops this row from the owner, and the flag tells the owner that its
                // friend list must be redrawn.
                main.RemoveSlot(this);
                main.needRefreshFriendList = true;
            }
            else if (_merfriend != null)
            {
                Popup.Show(DataString.Get("FRIEND_REGISTED", "<>NICK<>", GameInfo.GetVaildString(_merfriend.friendNick)));
                // A mercenary friend goes into merfriends instead of friends.
                GameInfo.Instance.mUserInfo.merfriends.Add(merfriend);

                main.RemoveSlot(this);
                main.needRefreshFriendList = true;
            }
        }

        /// <summary>
        /// Nothing is sent yet. The request only goes out through OnReject when the player confirms
        /// with OK.
        /// </summary>
        void Reject(GameObject go)
        {
            if (_friend != null)
                // 친구 신청을 받지 않겠습니까?
                Popup.Show(DataString.Get("FRIEND_INTIVE_REJECT_MENT", "<>NICK<>", GameInfo.GetVaildString(_friend.friendNick)), Popup.Type.OKCANCEL).clickOk = OnReject;
            if (_merfriend != null)
                Popup.Show(DataString.Get("FRIEND_INTIVE_REJECT_MENT", "<>NICK<>", GameInfo.GetVaildString(_merfriend.friendNick)), Popup.Type.OKCANCEL).clickOk = OnReject;
        }

        void OnReject()
        {
            // Request 5060 has the same shape as the accept request but a different code, and
            // ResultReject handles its reply.
            JsonWriter jw = NetUtil.GetDefaultJsonWriter(5060);
            jw.WritePropertyName("target_user_no");
            if (_friend != null)
                jw.Write(_friend.mUserNo);
            if (_merfriend != null)
                jw.Write(_merfriend.mUserNo);
            jw.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), this.gameObject, "ResultReject", "ShowMessageRetryIgnore", true);
        }

        void ResultReject(Result res)
        {
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];

            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;

                Popup.Show(DataString.Get("NET_ERROR") + " ResultReject  " + status.ToString());
                return;
            }
            // Rejection adds no friend, so the owner's refresh flag is left untouched.
            main.RemoveSlot(this);
        }
    }
}
