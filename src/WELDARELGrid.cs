/// <summary>
/// Grid of the result and evolution popups (grade stars, material rows); lays out like ETMGrid.
/// </summary>
public class WELDARELGrid : ETMGrid
{
}
