using UnityEngine;

/// <summary>
/// A failed request as NetErrorManager keeps it: everything needed to send it again with
/// Connector.QueryByError.
/// </summary>
public class NetErrorResult
{
	public string errorMethod;
	public string input;
	public GameObject reciver;
	public string method;
	public bool autoError;
	public string url;
}
