/// <summary>
/// Holds one log record as public settable properties without validation; no property is set by
/// this class itself.
/// </summary>
public class GrowthyUserInfoLog
{

    public string L_MID { get; set; }
    public string L_ULV { get; set; }
    /// <summary>
    /// L_PCASH through L_FRN are int and default to 0, while every string property here stays null
    /// until assigned.
    /// </summary>
    public int L_PCASH { get; set; }
    public int L_FCASH { get; set; }
    public int L_PGOLD { get; set; }
    public int L_FGOLD { get; set; }
    public int L_FPNT { get; set; }
    public int L_APNT { get; set; }
    public int L_FRN { get; set; }
    public string L_TUTORIAL { get; set; }

    public string L_CHAR { get; set; }
    public string L_CID { get; set; }
    public string L_CLV { get; set; }


    public string L_CDT { get; set; }
}
