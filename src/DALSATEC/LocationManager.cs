/*
 * Keeps the battle placement grid for five formation groups and the count of units placed in the
 * active group. SetMain must run first: it takes the five group views from the placement screen,
 * restores each group's saved layout from PlayerPrefs through SetMers, and writes the count label.
 * The current group index is read from and saved to PlayerPrefs, and changing it refreshes the
 * page through the placement screen. The other methods search the active group for empty
 * locations, count occupied ones, and swap front-row and second-row positions when the avatar view
 * is toggled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace DALSATEC
{
    public class LocationManager
    {
        /// <summary>
        /// Cap shown in the count label while friend mode is on.
        /// </summary>
        public const int FRIEND_MAX_COUNT = 1;
        /// <summary>
        /// Placement screen that owns the group views, slot manager and labels; it stays null until
        /// SetMain runs, and the index setter does nothing while it is null.
        /// </summary>
        BattlePlacement _main;
        public LocGroupForm[] locGroups { get { return _locGroups; } }
        /// <summary>
        /// Filled by SetMain in order from locGroup0 to locGroup4, so array slot n is the group
        /// whose index PlayerPrefs stores as n.
        /// </summary>
        LocGroupForm[] _locGroups = new LocGroupForm[5];

        /// <summary>
        /// Boss raid and colosseum both allow six units; every other mode allows five.
        /// </summary>
        public static int MER_MAX_COUNT
        {
            get
            {
                if (GlobalPlacement.Instance().isBossRaid)
                    return 6;
                if (GlobalPlacement.Instance().isColosseum)
                    return 6;

                return 5;
            }
        }
        public int maxCount
        {
            get
            {
                if (BattlePlacement.isFriendMode)
                    return LocationManager.FRIEND_MAX_COUNT;

                return LocationManager.MER_MAX_COUNT;
            }
        }
        /// <summary>
        /// Later calls depend on this order: the groups must be stored before SetMers walks them,
        /// and RefreshCount needs _main for its label.
        /// </summary>
        public void SetMain(BattlePlacement main)
        {
            _main = main;
            _locGroups[0] = _main.locGroup0;
            _locGroups[1] = _main.locGroup1;
            _locGroups[2] = _main.locGroup2;
            _locGroups[3] = _main.locGroup3;
            _locGroups[4] = _main.locGroup4;
            SetMers();
            RefreshCount();
        }
        public LocationManager()
        {
        }
        /// <summary>
        /// Friend mode is forced off during the restore so that the simulated slot clicks place the
        /// player's own mercenaries, and it is put back afterwards. A saved value of 0 means the
        /// location is empty, int.MaxValue marks the hero, and any other value is a mercenary
        /// number. Locations that already hold an avatar are skipped. A group with no saved hero
        /// location gets the current hero on its readerLoc.
        /// </summary>
        void SetMers()
        {
            bool isFriend = BattlePlacement.isFriendMode;
            BattlePlacement.isFriendMode = false;

            Debug.Log("SetMers()");
            foreach (LocGroupForm group in _locGroups)
            {
                bool hasHero = false;

                foreach (LocationForm loc in group.childs)
                {
                    if (loc == null)
                        continue;

                    int mercenaryNo = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(group.groupIndex, loc.i, loc.j));

                    if (mercenaryNo == 0 || loc.IsHaveAvatar())
                        continue;

                    if (mercenaryNo == int.MaxValue)
                    {
                        hasHero = true;
                        loc.AddHero(GameInfo.Instance.mUserInfo.GetCurrentHero());
                    }
                    else
                    {
                        // Selecting the matching slot and then clicking the location with false
                        // goes through the normal placement path. If no slot has that number, the
                        // saved entry is skipped.
                        foreach (PlacementSlot slot in _main.slotManager.merSlots)
                        {
                            if (slot.merData.mMerNo == mercenaryNo)
                            {
                                ClickManager.Instance().SetSelector(slot, false);
                                loc.OnClick(false);
                                break;
                            }
                        }
                    }
                }

                if (!hasHero)
                    group.readerLoc.AddHero(GameInfo.Instance.mUserInfo.GetCurrentHero());
            }

            BattlePlacement.isFriendMode = isFriend;
        }

        /// <summary>
        /// Only the active group's locations whose j equals line are considered. For example, with
        /// three empty ones and Random.value 0.5, index (int)(0.5*3)=1 is chosen. Returns null when
        /// the line has no empty location.
        /// </summary>
        public LocationForm GetNullLocByRandom(int line)
        {
            List<LocationForm> addList = new List<LocationForm>();
            foreach (LocationForm loc in GetCurrentGroup().childs)
            {
                if (loc.j != line)
                    continue;
                if (!loc.IsHaveAvatar())
                    addList.Add(loc);
            }

            if (addList.Count == 0)
                return null;

            LocationForm target = addList[(int)(UnityEngine.Random.value * addList.Count)];

            return target;
        }

        /// <summary>
        /// Returns the first empty location in childs order, or null if the active group is full.
        /// </summary>
        public LocationForm GetNullLoc()
        {
            List<LocationForm> addList = new List<LocationForm>();
            addList.Clear();
            foreach (LocationForm loc in GetCurrentGroup().childs)
            {
                if (loc.IsHaveAvatar())
                    continue;

                addList.Add(loc);
            }

            if (addList.Count == 0)
                return null;

            return addList[0];
        }

        public int GetNullLocCount()
        {
            List<LocationForm> addList = new List<LocationForm>();
            addList.Clear();
            foreach (LocationForm loc in GetCurrentGroup().childs)
            {
                if (loc.IsHaveAvatar())
                    continue;

                addList.Add(loc);
            }

            return addList.Count;
        }

        int _currentGorupIndex = -1;
        /// <summary>
        /// The backing field starts at -1 and the getter does not cache the stored value, so until
        /// the setter runs, each read returns the saved PlayerPrefs group. A saved value of -1 is
        /// read as 0.
        /// </summary>
        public int currentGorupIndex
        {
            get
            {
                if (_currentGorupIndex == -1)
                {
                    int index = PlayerPrefs.GetInt(PlayerPrefsString.GetBattlePlaceGroup());
                    if (index == -1)
                        return 0;
                    return index;
                }
                return _currentGorupIndex;
            }
            set
            {
                // Setting the same index again, or setting it before SetMain, skips the page
                // refresh and the save.
                if (_currentGorupIndex == value || _main == null)
                    return;

                _currentGorupIndex = value;

                _main.OnChangePage();

                // The label shows the index one-based, so group index 2 displays as the label text
                // followed by 3.
                _main.locIndexViewer.text = DataString.Get("LABEL222") + (currentGorupIndex + 1);
                RefreshCount();

                PlayerPrefs.SetInt(PlayerPrefsString.GetBattlePlaceGroup(), _currentGorupIndex);
                PlayerPrefs.Save();
            }
        }

        public LocGroupForm GetCurrentGroup()
        {
            return _locGroups[currentGorupIndex];
        }

        public void RefreshCount()
        {
            if (currentGorupIndex == -1)
                return;
            // Shows placed/maximum, for example "3/5" for mercenaries or "0/1" in friend mode.
            _main.locEaViewer.text = GetAddCount(
                BattlePlacement.isFriendMode) + "/" + maxCount;
        }
        public int GetAddCount(bool friendCheck)
        {
            if (currentGorupIndex == -1)
                return 1;

            int count = 0;
            // Counts the active group's locations for which IsHaveFriendAvatar returns true for
            // the given flag.
            foreach (LocationForm loc in _locGroups[currentGorupIndex].childs)
            {
                if (loc.IsHaveFriendAvatar(friendCheck))
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Each front-row location (j == 0) trades world positions with one second-row location: i
        /// 1 with i 1, i 2 with i 0, and i 0 with i 2. The swap happens on every call whatever
        /// _view is, so two calls put the positions back. Every location then has its avatar
        /// display set through SetAvatarBack.
        /// </summary>
        public void SetViewAvatar(bool _view)
        {
            foreach (LocGroupForm group in _locGroups)
            {
                foreach (LocationForm loc in group.childs)
                {
                    if (loc == null) continue;
                    if (loc.j == 0)
                    {
                        foreach (LocationForm locChild in group.childs)
                        {
                            if (loc.i == 1 && locChild.i == 1 && locChild.j == 1)
                            {
                                SetChangeLoc(loc.gameObject, locChild.gameObject);
                                break;
                            }
                            if (loc.i == 2 && locChild.i == 0 && locChild.j == 1)
                            {
                                SetChangeLoc(loc.gameObject, locChild.gameObject);
                                break;
                            }
                            if (loc.i == 0 && locChild.i == 2 && locChild.j == 1)
                            {
                                SetChangeLoc(loc.gameObject, locChild.gameObject);
                                break;
                            }
                        }
                    }
                    loc.SetAvatarBack(_view);
                }
            }
        }
        void SetChangeLoc(GameObject loc1, GameObject loc2)
        {
            // The position is copied into a new vector before loc1 moves, so loc2 still gets
            // loc1's old position.
            Vector3 tempPos = new Vector3(loc1.transform.position.x, loc1.transform.position.y, loc1.transform.position.z);
            loc1.transform.position = loc2.transform.position;
            loc2.transform.position = tempPos;
        }
    }
}
