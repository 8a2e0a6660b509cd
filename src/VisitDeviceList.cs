/// <summary>
/// Device code sent with the login request (300); the server keeps its own list in the same
/// numbering.
/// </summary>
public enum VisitDeviceList
{
	Aos = 1,
	IOS = 2,
}
