/*
 * Holds one colosseum match-history entry: a user number, nickname, result code and date.
 */
namespace BELLETO
{
  public class ClsHistoryData
  {
    public int userNo;
    public string nick;
    public int result;
    public int date;
  }
}
