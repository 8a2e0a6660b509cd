/// <summary>
/// Made by DBReaderDialogue before it reads the rows; the dialogue text keeps its colour symbols
/// as written and ColorTagMaker turns them into NGUI tags when shown.
/// </summary>
public class SymbolToColor
{
}
