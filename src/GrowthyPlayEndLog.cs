/// <summary>
/// Holds one log record as public settable properties with no logic or checks, so each value is
/// kept exactly as assigned.
/// </summary>
public class GrowthyPlayEndLog
{
    public string L_LOGTYPE { get; set; }
    public string L_TAG { get; set; }
    public string L_MID { get; set; }
    public string L_ULV { get; set; }
    public string L_ULV_S { get; set; }
    public string L_GMOD { get; set; }
    /// <summary>
    /// These int properties read 0 when unset, so an unassigned one cannot be told from a real
    /// zero.
    /// </summary>
    public int L_SCR { get; set; }
    public int L_CASH_G { get; set; }
    public int L_GOLD_G { get; set; }
    public int L_EXPR_G { get; set; }
    public int L_PTM { get; set; }
    public string L_STG { get; set; }
    public string L_PWIN { get; set; }
    public string L_CDT { get; set; }
}
