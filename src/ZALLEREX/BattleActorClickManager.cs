/*
 * Tracks which player actor is selected by touch and keeps that actor's select effect, its info
 * box and the skill buttons in step. The class is a lazily created singleton. Format drops the
 * instance, so the next Instance call builds one with no selection and no BattleMain.
 * SetBattleMain has to run before any click, because the handler updates _main.skillBtnManager.
 * The Set*ClickEvent methods route avatar touches to one handler that toggles selection of
 * non-enemy actors. Nothing in this class assigns _selectedNpc; here it is only read and cleared.
 */
using UnityEngine;

namespace ZALLEREX
{
    public class BattleActorClickManager
    {
        IActor _selectedUser;
        IActor _selectedNpc;
        BattleMain _main;

        // -----------------------------------------------
        //パブリックメソッドたち
        // -----------------------------------------------
        static BattleActorClickManager _this;

        private BattleActorClickManager()
        {
        }

        public static BattleActorClickManager Instance()
        {
            if (_this == null)
                _this = new BattleActorClickManager();
            return _this;
        }

        public static void Format()
        {
            _this = null;
        }

        public void SetBattleMain(BattleMain main)
        {
            _main = main;
        }

        public void SetUserClickEvent(ActorListManager _actorListManager)
        {
            foreach (IActor actor in _actorListManager.userList)
            {
                // Assigning replaces any touch handler the avatar already had.
                actor.avatar.onTouchEvent = OnActorClick;
            }
        }

        public void SetNpcClickEvent(ActorListManager _actorListManager)
        {
            foreach (IActor actor in _actorListManager.npcList)
            {
                actor.avatar.onTouchEvent = OnActorClick;
            }
        }

        private void OnActorClick(IAvatar avt)
        {
            OnAvatarClickhanddler(avt.actor);
        }

        /// <summary>
        /// Clears only the reference. Unlike SelectCancel, this leaves the effect, info box and
        /// skill buttons as they were.
        /// </summary>
        public void RemoveSelectUser()
        {
            _selectedUser = null;
        }

        public IActor GetClickedUserActor()
        {
            // A dead selection is dropped when read, so callers get null instead of a dead actor.
            if (_selectedUser != null && _selectedUser.isDead)
            {
                _selectedUser = null;
            }
            return _selectedUser;
        }

        public IActor GetClickedNpcActor()
        {
            if (_selectedNpc != null && _selectedNpc.isDead)
            {
                _selectedNpc = null;
            }
            return _selectedNpc;
        }

        // -----------------------------------------------
        //プライベートメソッドたち
        // -----------------------------------------------

        // アバターをクリックした時のハンドラー
        private void OnAvatarClickhanddler(IActor actor)
        {
            if (actor.isEnemy) return;
            // The previous selection's visuals are cleared first, whether or not the selection
            // changes.
            if (_selectedUser != null)
            {
                _selectedUser.selectEffect.SetActive(false);
                _selectedUser.infoBox.SetSelected(false);
            }

            // Clicking the selected actor again, or a dead actor, deselects, and the skill buttons
            // are then set for null.
            if (_selectedUser == actor || actor.isDead)
            {
                _selectedUser = null;
            }
            else
            {
                _selectedUser = actor;
                _selectedUser.selectEffect.SetActive(true);
                _selectedUser.infoBox.SetSelected(true);
            }

            _main.skillBtnManager.SetSkillButtons(_selectedUser);
        }

        //キャンセル(자동으로 타겟을 해제하는 메소드 입니다.)
        public void SelectCancel()
        {
            SelectCancel(_selectedUser);
        }

        //キャンセル
        public void SelectCancel(IActor target)
        {
            if (target == null)
            {
                return;
            }

            if (!target.isEnemy)
            {
                // Cancels only when the target is the current selection; any other actor is
                // ignored.
                if (_selectedUser == null || _selectedUser != target)
                    return;
                _selectedUser.selectEffect.SetActive(false);
                _selectedUser.infoBox.SetSelected(false);
                _main.skillBtnManager.SetSkillButtons(null);
                _selectedUser = null;
            }
            else
            {
                // The npc branch leaves the skill buttons untouched.
                if (_selectedNpc == null || _selectedNpc != target)
                    return;
                _selectedNpc.selectEffect.SetActive(false);
                _selectedNpc = null;
            }
        }

    }
}
