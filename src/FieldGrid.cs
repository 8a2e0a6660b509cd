/// <summary>
/// Grid of the field and stage slots of a world page.
/// </summary>
public class FieldGrid : UIGrid
{
}
