/*
 * Draws one row of GuildManager's guild list: rank, mark, level, name, member count and one score.
 * Selecting the row reports it back to main.
 */
using UnityEngine;

public class GuildSlot : MonoBehaviour 
{
	[HideInInspector]
	public GuildManager main;
	public UISprite bg;
	
	public  ImageRank rank;
	public  GuildMark mark;
	public UILabel txtLevel;
	public UILabel txtName;	
	public UILabel txtGuildExp;
	public UILabel txtGuildMemberCount;
	
	public GameObject status;
	
	GuildInfo _mGuild;
	
	
	public GuildInfo Guild{get{return _mGuild;} }
	
	public void SetData(GuildInfo guild, int _sortType)
	
	{
		_mGuild = guild;
		rank.SetRank(guild.Rank);
		mark.SetMark (guild.Level);
		txtLevel.text = string.Format("{0}{1:000}",DataString.Get("GUILD_SLOT_LEVEL"), guild.Level);
		
		
		txtName.text = guild.mName;
		
		Debug.Log (guild.Exp.ToString());
		
		// Sort type 0 shows experience; any other value shows Gp.
		if (_sortType == 0)
		{
			
			txtGuildExp.text = guild.Exp.ToString("#,#0");	
		}
		else 
		{
			txtGuildExp.text = guild.Gp.ToString("#,#0");
		}
		
		
		 
		
		Debug.Log (guild.ToMemberCountString());
		txtGuildMemberCount.text = guild.ToMemberCountString();
		// The status object is visible only when guild.status is 0.
		status.SetActive(guild.status == 0);
		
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

	void OnSelected (GameObject go)
	{
			main.OnSelectGuild(this);
	}
}
