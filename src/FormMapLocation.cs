/// <summary>
/// Holds two integer coordinate pairs and a located flag that starts false.
/// </summary>
public class FormMapLocation {
	public int x;
	public int y;
	public int i;
	public int j;
	public bool isLocated = false;
}
