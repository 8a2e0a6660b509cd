/*
 * Adds guild member fields to a mercenary record, and the constructor only passes the mercenary
 * number and form data to MercenaryInfo.
 */
using UnityEngine;

public class GuildMemberMerInfo : MercenaryInfo
{
	public int exp;
	public int gp;
	public int rank;
	public string name;
	public string thumbnail; 
	public bool isGuildMaster;
	public bool isGuildSubMaster;

	public GuildMemberMerInfo(SecInt merNo, DataFormMercenary data) : base(merNo, data)
	{ }
}
