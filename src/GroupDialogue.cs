using System.Collections.Generic;

/// <summary>
/// The rows of one dialogue story group in play order, as DialogueManager hands them to a
/// Dialogue window.
/// </summary>
public class GroupDialogue
{
	public List<DataFormDialogue> list = new List<DataFormDialogue>();
}
