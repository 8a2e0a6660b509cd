/*
 * Sets DataTIP.tips from GameData.AddStringFormat with "tip" and "{0}_{1}", without reading any
 * loader asset or calling CompleteLoad.
 */
using UnityEngine;
using ABResources;

public class DBReaderTIP : DBReader<DataTIP>
{
	public const int MaxTipCount = 19;
	
	public DBReaderTIP( DataTIP data ) : base(data) {
	
	}
	
	public override bool Read(ABManager.AssetLoader loader)
	{
		DataTIP.tips = GameData.AddStringFormat("tip", "{0}_{1}");
		return true;
	}
}
