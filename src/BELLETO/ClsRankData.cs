/*
 * Holds one colosseum ranking entry: rank, user number, hero and mercenary info numbers, nickname,
 * battle points and guild.
 */
namespace BELLETO
{
  public class ClsRankData
  {
    public int rank;
    public int userNo;
    public int heroInfoNo;
    public int merInfoNo;
    public string nick;
    public int battlePoint;
    public int guildNo;
    public string guildName;
  }
}
