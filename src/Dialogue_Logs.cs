using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Log window of the dialogue scene: lists the lines already shown (speaker and text) in a
/// scrollable label; closing it calls back the dialogue, which shows its bottom box again.
/// </summary>
public class Dialogue_Logs : MonoBehaviour
{
	public delegate void ExitLog();

	public GameObject logRoot;
	public UILabel txtLogs;
	public UIDraggablePanel dragPanel;

	ExitLog _onExit;

	/// <summary>
	/// Shows the rows before playIndex, skipping command rows that carry no text.
	/// </summary>
	public void ShowLogs(List<DataFormDialogue> dialogues, int playIndex, ExitLog onExit)
	{
		_onExit = onExit;

		StringBuilder sb = new StringBuilder();
		int end = Mathf.Min(playIndex, dialogues.Count);
		for (int i = 0; i < end; i++)
		{
			DataFormDialogue d = dialogues[i];
			if (string.IsNullOrEmpty(d.textID) || d.textID == "0")
				continue;

			string speaker = GetSpeakerName(d);
			if (!string.IsNullOrEmpty(speaker))
				sb.Append("[FFCC00]").Append(speaker).Append("[-]\n");
			sb.Append(d.textID).Append("\n\n");
		}

		txtLogs.text = sb.ToString();
		logRoot.SetActive(true);

		if (dragPanel != null)
			dragPanel.ResetPosition();
	}

	/// <summary>
	/// Narration (charNo 0) has no speaker; otherwise the speaker on the side speakerTarget names.
	/// </summary>
	string GetSpeakerName(DataFormDialogue d)
	{
		if (d.charNo == 0)
			return string.Empty;
		if (d.speakerTarget == (int)DataFormDialogue.SpeakerType.RIGHT)
			return d.speakerRightName;
		return d.speakerLeftName;
	}

	void OnClickExitLog()
	{
		logRoot.SetActive(false);

		if (_onExit != null)
		{
			ExitLog onExit = _onExit;
			_onExit = null;
			onExit();
		}
	}
}
