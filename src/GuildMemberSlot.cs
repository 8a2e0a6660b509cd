/*
 * Draws one row of the member grid, holding either a hero member or a mercenary entry. Each
 * SetData overload keeps its own record and clears the other, and refresh redraws from whichever
 * is set. Tapping the row opens a member info popup unless it is the user's own row. Closing that
 * popup redraws this row, and its member-out callback makes the owning page reload the whole list.
 */
using UnityEngine;

public class GuildMemberSlot : MonoBehaviour
{
    /// <summary>
    /// Set by the page when it creates the slot.
    /// </summary>
    [HideInInspector]
    public GuildMemberPage main;

    public ImageRank rank;
    public UILabel lv;
    private UISprite face;
    public UISprite battleTypeBadge;
    public UISprite bg;
	public UISprite master_bg;
	
    public UILabel txtName;
    public UILabel masterTag;
    public UILabel point;
	
	public UISprite named_sprite;
    
    GuildMemberInfo _member;
    GuildMemberMerInfo _mermember;
	
	/// <summary>
	/// face is filled through the ref argument of thumbnailLoader.setFaceIcon from this array and
	/// the form's atlas index, so it is unset before the first SetData.
	/// </summary>
	public UISprite[] faces = new UISprite[2];
    

	
    /// <summary>
    /// member is null on mercenary rows, and the page's sort handlers then leave the name alone.
    /// </summary>
    public GuildMemberInfo member { get { return _member; } }
    public GuildMemberMerInfo mermember { get { return _mermember; } }

    /// <summary>
    /// The tags are hidden first so a redrawn row drops an old tag. Master wins over submaster when
    /// both flags are true.
    /// </summary>
    public void SetData(GuildMemberInfo member)
    {
        _member = member;
		_mermember = null;
		
        rank.SetRank(member.rank);
        
		
		battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(member.mForm.battleType,member.mForm.attackType);
		
		 
		
		thumbnailLoader.setFaceIcon(faces, ref face, member.mForm.atlas_index);
		
		face.gameObject.SetActive(true);
		
		face.spriteName = member.mForm.avaid;
		UIUtil.SetIconStaticSize(106,face);
		
        lv.text = string.Format("{0}{1:000}", DataString.Get("GUILD_SLOT_LEVEL"), member.mLevel);
        txtName.text = member.name;
		txtName.color = MercenaryUtil.GetMerColorByBattleType(member.mForm.battleType);
        // "###,##0" groups thousands and still prints 0 for zero.
        point.text = member.exp.ToString("###,##0");
		
		masterTag.gameObject.SetActive (false);
		master_bg.gameObject.SetActive (false);
		
		if (member.isGuildMaster)
		{
			masterTag.gameObject.SetActive (true);
			master_bg.gameObject.SetActive (true);
			masterTag.text = DataString.Get("TAG_GUILD_MASTER");
			master_bg.spriteName = "guild_badge_red";
		}
		else if (member.isGuildSubMaster)
		{
			masterTag.gameObject.SetActive (true);
			master_bg.gameObject.SetActive (true);
			masterTag.text = DataString.Get ("TAG_GUILD_SUBMASTER");
			master_bg.spriteName = "guild_badge_yellow";
		}
		
		// The named sprite shows only for tribe type 99.
		if (member.mForm.tribeType == 99)
			named_sprite.gameObject.SetActive (true);
		else
			named_sprite.gameObject.SetActive (false);

    }

    /// <summary>
    /// Same drawing steps for a mercenary record, whose level comes from the mercenary.
    /// </summary>
    public void SetData(GuildMemberMerInfo member)
    {
        _mermember = member;
		_member = null;
		
        rank.SetRank(member.rank);
		
		battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(member.mForm.battleType,member.mForm.attackType);
		
		thumbnailLoader.setFaceIcon(faces, ref face, member.mForm.atlas_index);
		
		face.gameObject.SetActive(true);
		
		face.spriteName = member.mForm.avaid;
	
		UIUtil.SetIconStaticSize(106,face);
        lv.text = string.Format("{0}{1:000}", DataString.Get("GUILD_SLOT_LEVEL"), member.mLevel);
        txtName.text = member.name;
		txtName.color = MercenaryUtil.GetMerColorByBattleType(member.mForm.battleType);
        point.text = member.exp.ToString("###,##0");
		 
		masterTag.gameObject.SetActive (false);
		master_bg.gameObject.SetActive (false);
		
		if (member.isGuildMaster)
		{
			masterTag.gameObject.SetActive (true);
			master_bg.gameObject.SetActive (true);
			masterTag.text = DataString.Get("TAG_GUILD_MASTER");
			master_bg.spriteName = "guild_badge_red";
		}
		else if (member.isGuildSubMaster)
		{
			masterTag.gameObject.SetActive (true);
			master_bg.gameObject.SetActive (true);
			masterTag.text = DataString.Get ("TAG_GUILD_SUBMASTER");
			master_bg.spriteName = "guild_badge_yellow";
		}
		
		if (member.mForm.tribeType == 99)
			named_sprite.gameObject.SetActive (true);
		else
			named_sprite.gameObject.SetActive (false);

    }

	/// <summary>
	/// Redraws from the stored record, hero first. A row that never got data stays as it is.
	/// </summary>
	void refresh()
	{
		if (_member != null)
		{
			SetData (_member);
		}
		else 
		if (_mermember != null)
		{
			SetData (_mermember);
		}
	}
	

    public void SetSelected(bool sel)
    {
        if (sel)
        {
            bg.spriteName = "mer_ui_list_select_bg";
        }
        else
        {
            bg.spriteName = "mer_ui_list_bg";
        }

    }

    private void OnSelected(GameObject go)
    {
    }
	
	/// <summary>
	/// Rows belonging to the user's own number open nothing.
	/// </summary>
	void OnSelectMember()
	{
		
		if (member != null)
		{
			if (member.mUserNo == GameInfo.Instance.mUserInfo.mUserNo)
				return;
			
			var info = PopupGuildMemberInfo.Show(member);
			info.closed = onClose;
			info.onMemberOut = onMemberOut;
		}
		else if (mermember != null)
		{
			if (mermember.mUserNo == GameInfo.Instance.mUserInfo.mUserNo)
				return;
			
			var info = PopupGuildMemberInfo.Show(mermember);
			info.closed = onClose;
			info.onMemberOut = onMemberOut;
		}
	}
	
	void onClose()
	{
		refresh();
	}
	
	/// <summary>
	/// The page reloads its member list, replacing this slot.
	/// </summary>
	void onMemberOut()
	{
		main.Refresh();
	}
}
