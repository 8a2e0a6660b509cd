/*
 * Fills a placement slot from the player's own mercenary, with every accessor reading that
 * mercenary's form or level. SetMerceanry must run before anything reads the slot, because the
 * accessors and SetBase dereference the stored data. RefreshBg also records the last selected and
 * mounted flags.
 */
using UnityEngine;

public class PlacementSlotMer : PlacementSlot {
    public UISprite imgGrade;
    public GameObject goDeath;
    public UILabel txtRevivalTime;
    public GameObject goLp;
    public UILabel txtLp;
    public UISprite named_sprite;
    private bool _isSelected = false;
    private bool _isMounted = false;
    

    private int _revivalTime = -1;

    public override void SetMerceanry(MercenaryInfo mer, BattlePlacement main) {
        isFriend = false;
        _main = main;
        _merData = mer;
        // The star sprite name is built from the grade, so grade 3 gives "mer_star_3", which is
        // then resized to its native size.
        imgGrade.spriteName = "mer_star_" + mer.mForm.grade;
        imgGrade.MakePixelPerfect();

        SetBase(UIUtil.GetLimitUpName( mer.mForm.name, (BaseStat)mer));
    
		// named_sprite is only switched on here, never off.
		if(_merData.mForm.tribeType == 99) {
            named_sprite.gameObject.SetActive(true);
        }
    }

    public override string avaid {
        get {
            return _merData.mForm.avaid;
        }
    }
    
    public override int battleType {
        get {
            return _merData.mForm.battleType;
        }
    }

    public override int attackType {
        get {
            return _merData.mForm.attackType;
        }
    }

    public override int level {
        get {
            return _merData.mLevel;
        }
    }

    public override int atlas_index {
        get {
            return _merData.mForm.atlas_index;
        }
    }

    public override int grade {
        get {
            return _merData.mForm.grade;
        }
    }

    public override void Refresh() {
        UIUtil.SetNumberAndColor(this.nosLv, _merData.mLevel, _merData.mForm.maxLv, "global_info_type_", UIUtil.darkbrownNumColor);
        imgBg.spriteName = "mer_ui_list_bg";
    }

    /// <summary>
    /// Unlike the friend slot, goDone is null-checked here, so a prefab without it still gets its
    /// background updated.
    /// </summary>
    public override void RefreshBg(bool isSelected, bool isMounted) {
        _isSelected = isSelected;
        _isMounted = isMounted;

        if (isMounted == true) {
            if (goDone != null) {
                goDone.SetActive(true);
            } 
            if (isSelected == true) {
                imgBg.spriteName = "mer_ui_list_select_bg";
            } else {
                imgBg.spriteName = "mer_ui_list_bg";
            }
        } else {
            if (goDone != null) {
               goDone.SetActive(false);
            }
            if (isSelected == true) {
                imgBg.spriteName = "mer_ui_list_select_bg";
            } else {
                imgBg.spriteName = "mer_ui_list_bg";
            }
        }
    }

    private void OnGUI() {
        if (_merData == null) {
            return;
        }

        if (goDeath.activeSelf == false) {
            return;
        }
    }
}
