/*
 * Adds guild member fields to a hero record, and the constructor only passes the hero number and
 * form data to HeroInfo.
 */
using UnityEngine;

public class GuildMemberInfo : HeroInfo
{
	public int exp;
	public int gp;
	public int rank;
	public string name;
	public string thumbnail; 
	public bool isGuildMaster;
	public bool isGuildSubMaster;
	
	public GuildMemberInfo(SecInt heroNo, DataFormHero data) : base(heroNo, data)
	{ }
}
