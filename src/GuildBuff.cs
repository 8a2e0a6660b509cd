/*
 * Fills five buff buttons from a guild's buff data.
 */
using UnityEngine;

/// <summary>
/// 길드 버프 레벨 리스트
/// </summary>
public class GuildBuff : MonoBehaviour {
	public BuffButton[] buttons = new BuffButton[5];
    
	public void Set(GuildInfo guild)
	{
		// Button i gets type i+1 and the i-th current and max level, so buttons and both level
		// arrays need at least five entries.
		for (int i=0; i<5; i++)
		{
			this.buttons[i].SetType(i+1);
    		this.buttons[i].SetLevel(guild.mBuff.bufLevel[i], guild.mBuff.bufMaxLevel[i]);
		}
	}
}
