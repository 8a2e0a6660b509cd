/*
 * Base behaviour for one entry in the battle placement list, which shows a mercenary or hero that
 * the player can drag onto a location block. LongTouchBattlePlacement starts a drag unless the
 * slot is already mounted. While the drag lasts, Update moves a full avatar under the pointer and
 * puts a 0.7-alpha preview on the hovered block of the current group, hiding that block's own
 * avatar. Releasing the press raycasts again and asks the hit LocationForm to accept the slot,
 * setting the mounted and selected flags from its answer. Subclasses supply the data accessors
 * plus Refresh and RefreshBg, which every state change calls to redraw the background.
 */
using UnityEngine;
using DALSATEC;

public abstract class PlacementSlot : MonoBehaviour, ISelectable {
    public UISprite imgBg;
    UISprite imgFace;
    public UISprite[] imgFaces = new UISprite[2];
    public UISprite imgBattleTypeBadge;
    public GameObject goDone;
    public UILabel txtName;
    public UISprite imgLv;
    public UISprite[] nosLv = new UISprite[3];
    
    protected static Color COLOR_DEATH = new Color(1f, 0.3f, 0.3f, 1f);
    protected static Color COLOR_MOUNT = new Color(0f, 0.7f, 0.75f, 1f);
    public UISprite limitUpIcon;
    /// <summary>
    /// Raised by a long touch and cleared on release or click. While it is true, Update drives the
    /// drag avatars and OnClick swallows the tap.
    /// </summary>
    public bool _isdraged = false;
    
    private AvatarBone _avatar;
    private AvatarBone _avatarAlpha;
    public GameObject avatarHolder;
    /// <summary>
    /// Block that currently holds the drag preview. Its own avatar stays hidden while it is
    /// referenced here and is shown again when the pointer moves to another block or the press
    /// ends.
    /// </summary>
    private GameObject locationFormObj = null;
    /// <summary>
    /// Raycast result shared by Update and OnPress; it is only read right after each Raycast call
    /// fills it.
    /// </summary>
    private RaycastHit hit;
    
    /// <summary>
    /// True once a LocationForm has accepted this slot. While it is set, a long touch does not
    /// start a new drag.
    /// </summary>
    private bool _ismounted = false;
    public bool ismounted { get { return _ismounted; } set { _ismounted = value; } }

    protected MercenaryInfo _merFriendData;
    public MercenaryInfo merFriendData { get { return _merFriendData; } }

    protected MercenaryInfo _merData;
    protected HeroInfo _heroData;

    public MercenaryInfo merData { get { return _merData; } }
    public HeroInfo heroData { get { return _heroData; } }

    protected BattlePlacement _main;

    [HideInInspector]
    public bool isFriend = false;
    private bool hasPopup = false;
    private bool _selected = false;

    /// <summary>
    /// Abstract data accessors read by SetBase and Update; each subclass answers them from
    /// whichever data it stored.
    /// </summary>
    public abstract string avaid { get; }
    public abstract int battleType { get; }
    public abstract int attackType { get; }
    public abstract int level { get; }
    public abstract int atlas_index { get; }
    public abstract int grade { get;  }

    public abstract void Refresh();


    [HideInInspector]
    private LocationForm _block;

    /** 배치될 자리 관련 */

    [HideInInspector]
    public bool isAutoPlaced = false;

    public abstract void RefreshBg(bool isSelected, bool isMounted);

    /// <summary>
    /// In the base class these setters only log an error, so each subclass overrides just the
    /// setters for the data it can show.
    /// </summary>
    public virtual void SetMerceanry(MercenaryInfo mer, BattlePlacement main) {
        Debug.LogError("accecs wrong");
    }
    public virtual void SetFriend(HeroInfo friend, BattlePlacement main){
        Debug.LogError("accecs wrong");
    }

    public virtual void SetMerFriend(MercenaryInfo friend, BattlePlacement main){
        Debug.LogError("accecs wrong");
    }
    /** 롱 터치 했을때 호출됨 */
    private void LongTouchBattlePlacement() {
        // A slot already placed on a block cannot be dragged again until RollBack clears the
        // mounted flag.
        if ( _ismounted == true) {
            return;
        }
        
        _isdraged = true;
        // Mirrors the drag state onto the shared user info; OnPress and OnClick lower it again.
        GameInfo.Instance.mUserInfo.isdrag = true;
        
        _selected = true;
        RefreshBg(_selected, _ismounted);
    }

    private void LongTouch() {
    }

    private void OnClosedPopup() {
        hasPopup = false;
    }

    /// <summary>
    /// Fills the common widgets from the abstract accessors, so the subclass must store its data
    /// before calling this; the method ends with the subclass Refresh.
    /// </summary>
    protected void SetBase(string name) {
        imgBattleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(this.battleType, this.attackType);

        thumbnailLoader.setFaceIcon(imgFaces, ref imgFace, atlas_index);

        imgFace.gameObject.SetActive(true);
        imgFace.spriteName = avaid;
        imgFace.MakePixelPerfect();
        // Face sprites taller than 56 are scaled to height 56 and keep their aspect ratio. For
        // example, a 70x112 face gets zoom 56/112 = 0.5 and becomes 35x56.
        if (imgFace.transform.localScale.y > 56) {
            float zoom = 56 / imgFace.transform.localScale.y;
            Vector3 calc =new Vector3(imgFace.transform.localScale.x * zoom, 56, 1);
            imgFace.transform.localScale = calc;
        }
       
        txtName.text = name;
        txtName.color = MercenaryUtil.GetMerColorByBattleType(battleType);
        
        Refresh();
    }

    /// <summary>
    /// A null value means the slot is not placed; OnDoubleClick then does nothing, and RollBack
    /// sets the value back to null.
    /// </summary>
    public LocationForm block {
        get { return _block; }
        set { 
            _block = value;
        }
    }

    /// <summary>
    /// Undoes a placement: the block releases the slot first, then this slot clears its own flags
    /// and redraws.
    /// </summary>
    public void OnDoubleClick() {
        if (block == null) {
            return;
        }

        block.RollBack();
        RollBack();
    }

    public void RollBack() {
        _selected = false;
        block = null;
        _ismounted = false;
        RefreshBg(_selected, _ismounted);
    }

    /// <summary>
    /// Only the release of a press that started a drag is handled. It removes both drag avatars,
    /// restores the previewed block, then raycasts to decide where the slot lands.
    /// </summary>
    public void OnPress(bool _state) {
        if (_state == false && _isdraged == true) {
            if (_avatar != null) {
                Destroy(_avatar.gameObject);
            }
            if (_avatarAlpha != null) {
                Destroy(_avatarAlpha.gameObject);
            }
            
            _selected = false;
            _ismounted = false;

            GameInfo.Instance.mUserInfo.isdrag = false;
            if (locationFormObj != null) {
                // The previewed block's avatar is shown again before the reference is dropped, so
                // no block stays hidden after the drag.
                SetLocActiveAvatar(locationFormObj, true);
            }
            locationFormObj = null;
            Ray ray = _main._myCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit)) {
                // Released over this slot itself: the drop is cancelled with the flags already
                // reset above.
                if (hit.transform.gameObject == gameObject) {
                    RefreshBg(_selected, _ismounted);
                    return;
                }
                if (hit.transform.gameObject.tag == "block") {
                    if (locationFormObj != null) {
                        SetLocActiveAvatar(locationFormObj, true);
                    }
                    LocationForm lf = hit.transform.gameObject.GetComponent<LocationForm>();

                   // A block outside the current group index rejects the drop and resets every
                   // flag, as an occupied block does below.
                   if (lf.groupIndex != _main.locManager.currentGorupIndex) {
                        _isdraged = false;
                        _selected = false;
                        _ismounted = false;
                        RefreshBg(_selected, _ismounted);

                        return;
                    }


                    if (hit.transform.gameObject.GetComponent<LocationForm>().hero != null) { //자리 안 비었으면
                        _isdraged = false;
                        _selected = false;
                        _ismounted = false;
                        RefreshBg(_selected, _ismounted);

                        return;
                    }
                    LocationForm form = hit.transform.gameObject.GetComponent<LocationForm>();
                    // The second argument is 0 when the block itself was hit and 1 when the avatar
                    // standing on it was hit. The return value decides both the mounted and the
                    // selected flag.
                    if (form.SetAvatar(true, 0, hit.transform.gameObject, this)) {  // 보드와 대용량 아바타의 관계 형성
                        _ismounted = true; 
                        _selected = true;
                    } else {
                        _selected = false;
                        _ismounted = false;
                    }
                    
                    RefreshBg(_selected, _ismounted);
                } else if (hit.transform.gameObject.tag == "avatar") { // 이미 아바타 있는 곳
                    
                    // When an avatar object is hit, its parent is the block, and that block's
                    // avatar is made visible again first.
                    SetLocActiveAvatar(hit.transform.parent.gameObject, true);

                    LocationFormAvatar lfa = hit.transform.gameObject.GetComponent<LocationFormAvatar>();
                    if (lfa.formdata.groupIndex != _main.locManager.currentGorupIndex) {
                        _isdraged = false;
                        _selected = false;
                        _ismounted = false;
                        RefreshBg(_selected, _ismounted);
                        
                        return;
                    }


                    if (hit.transform.parent.gameObject.GetComponent<LocationForm>().hero != null) { //자리 안 비었으면
                        _isdraged = false;
                        _selected = false;
                        _ismounted = false;
                        RefreshBg(_selected, _ismounted);

                        return;
                    }


                    LocationForm lf = hit.transform.gameObject.GetComponent<LocationFormAvatar>().formdata;
                    if (lf.SetAvatar(true, 1, hit.transform.gameObject, this)) {  // 보드와 대용량 아바타의 관계 형성
                        _ismounted = true;
                        _selected = true;
                    } else {
                        _selected = false;
                        _ismounted = false;                        
                    }
                    
                    RefreshBg(_selected, _ismounted);
                } else {
                    // Any other hit keeps the flags as they were reset at the start of the
                    // release.
                    RefreshBg(_selected, _ismounted);
                }

            }
            // The drag ends here in every case, including when the ray hits nothing, and the
            // background is redrawn once more.
            _isdraged = false;
            RefreshBg(_selected, _ismounted);
        }
    }

    /// <summary>
    /// ShowSubContent is called on every click. A click that comes right after a drag only ends the
    /// drag and returns false. Otherwise it opens the mercenary popup when mercenary data is set,
    /// else the hero popup, and returns true even when neither data exists.
    /// </summary>
    public bool OnClick() {
        Debug.Log("PlacementSlot.cs > OnClick()");
        ATManager.getInstance().ShowSubContent();
        if (_isdraged == true) {
            _isdraged = false;
            GameInfo.Instance.mUserInfo.isdrag = false;
            return false;
        }

        if (_merData != null) {
            hasPopup = true;
            PopupMerInfo.Show(_merData, _merData.isFriend).PopupClosed = new PopupBase.ResultHandler(this.OnClosedPopup);
            return true;
        } else if(_heroData !=null) {
            hasPopup = true;
           PopupHeroInfo.Show(_heroData).PopupClosed = new PopupBase.ResultHandler(this.OnClosedPopup);
            return true;
        } 
        return true;

    }

    /// <summary>
    /// Called through ClickManager.SetSelector. It draws the slot as unselected and unmounted but
    /// leaves _ismounted unchanged.
    /// </summary>
    public void UnSelected() {
        _selected = false;
        RefreshBg(_selected, false);
    }

    /// <summary>
    /// Every placement slot reports itself as an avatar in the list.
    /// </summary>
    public ClickManager.SELECT_TYPE GetSelType() {
        return ClickManager.SELECT_TYPE.AVATAR_IN_LIST;
    }

    /// <summary>
    /// Leaves the slot selected and mounted without calling SetAvatar, lets the location manager
    /// recount, and clears isAutoPlaced.
    /// </summary>
    public void OnClicked2Target() {
        _selected = false;

        _selected = true;
        _ismounted = true;

        RefreshBg(_selected, _ismounted);
        _main.locManager.RefreshCount();
        isAutoPlaced = false;
    }

    /// <summary>
    /// isAutoPlaced is set even when the SetAvatar call inside SetAuto was refused.
    /// </summary>
    public void AutoPlace(LocationForm loc)
    {
        SetAuto(loc);
        isAutoPlaced = true;
    }
    
    /// <summary>
    /// Runs each frame but acts only while dragging. It moves the full avatar to the pointer at z
    /// -1 and tracks which block the pointer is over for the alpha preview.
    /// </summary>
    private void Update() {
        if (_isdraged == true) {
            Vector3 touchPos = _main._myCamera.ScreenToWorldPoint(Input.mousePosition);

            // The drag avatar is built under moveAvatar on the first frame of a drag; OnPress
            // destroys it on release.
            if (_avatar == null && _main.moveAvatar != null) {
                bool isHero = false;

                if ( _merData != null) {
                    _avatar = AvatarUtil.MakeAvatarWithUI(avaid, _main.moveAvatar.transform, isHero, _merData);
                } 
                if ( _heroData !=null) {
                    _avatar = AvatarUtil.MakeAvatarWithUI(avaid, _main.moveAvatar.transform, isHero, null);
                }
            }
            _avatar.gameObject.transform.position = new Vector3(touchPos.x, touchPos.y, -1f);
            
            Ray ray = _main._myCamera.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit)) {
                if (hit.transform.gameObject.tag == "block") {


                    // On the first block entered, only a block in the current group is taken. Its
                    // own avatar is hidden and a preview is placed at its position.
                    if (locationFormObj == null) { // 처음 이용할때
                        LocationForm lf = hit.transform.gameObject.GetComponent<LocationForm>();

                        if (lf.groupIndex != _main.locManager.currentGorupIndex) {
                            return;
                        }

                        locationFormObj = hit.transform.gameObject;
                        if (_avatarAlpha == null && _main.alphaAvatar != null) {
                            if (locationFormObj != null) {
                                SetLocActiveAvatar(locationFormObj, false);
                            }
                            if ( _merData != null) {
                                this.MakeAvatar(_merData.mForm.avaid, _merData);
                            } 
                            if ( _heroData !=null) {
                                this.MakeAvatar(_heroData.mForm.avaid, null);
                            }
                            _avatarAlpha.gameObject.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, 0f);
                        }
                    } else if (hit.transform.gameObject != locationFormObj) { 

                        if (_avatarAlpha != null) {
                            // DestroyImmediate makes _avatarAlpha compare equal to null within the
                            // same frame, which lets the check below build a new preview at once.
                            DestroyImmediate(_avatarAlpha.gameObject);
                        }
                        if (locationFormObj != null) {
                            SetLocActiveAvatar(locationFormObj, true);
                        }

                        LocationForm lf = hit.transform.gameObject.GetComponent<LocationForm>();

                        if (lf.groupIndex != _main.locManager.currentGorupIndex) {
                            return;
                        } 
                        locationFormObj = hit.transform.gameObject;
                        if (_avatarAlpha == null && _main.alphaAvatar != null) {
                            if (locationFormObj != null) {
                                SetLocActiveAvatar(locationFormObj, false);
                            }
                            if ( _merData != null) {
                                this.MakeAvatar(_merData.mForm.avaid, _merData);
                            } 
                            if ( _heroData !=null) {
                                this.MakeAvatar(_heroData.mForm.avaid, null);
                            }
                            _avatarAlpha.gameObject.transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y, 0f);
                        }
                    }
                } else {
                    // When the pointer is off every block, the preview is removed and the last
                    // block's avatar is shown again.
                    if (_avatarAlpha != null) {
                        DestroyImmediate(_avatarAlpha.gameObject);

                        if (locationFormObj != null) {
                            SetLocActiveAvatar(locationFormObj, true);
                        }
                        locationFormObj = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides the avatar already standing on a block, if it has one; a null object does
    /// nothing.
    /// </summary>
    private void SetLocActiveAvatar(GameObject _lfobj, bool _view) {
        if (_lfobj == null) {
            return;
        }
        LocationForm lf = _lfobj.GetComponent<LocationForm>();

        if (lf.IsHaveAvatar() == true) {
            lf.SetAlpha(_view);
        }
    }

    /// <summary>
    /// Builds the semi-transparent preview under alphaAvatar; mer is null when the slot shows a
    /// hero.
    /// </summary>
    public void MakeAvatar(string avaid, MercenaryInfo mer) {
        bool isHero = false;

        _avatarAlpha = AvatarUtil.MakeAvatarWithUI(avaid, _main.alphaAvatar.transform, isHero, mer);
        _avatarAlpha.eAvatar.mSpr.alpha = 0.7f;
    }

    public void Del() {
        Destroy(gameObject);
    }

    /// <summary>
    /// Uses the same acceptance rule as a drop on a block, passing hit type 0 and the block's own
    /// game object.
    /// </summary>
    private void SetAuto(LocationForm loc) {
        if (loc.SetAvatar(true, 0, loc.gameObject, this) == true) {
            _ismounted = true;
            _selected = true;

        } else {
            _selected = false;
            _ismounted = false;
        }

        RefreshBg(_selected, _ismounted);
    }
}
