/*
 * Builds DataDialogue rows from dialogue_info and gives each row a text id from the map that
 * DBReaderLangDialogue put into GameData.Instance.mLangDialogue, so that reader must run first.
 * Rows with status "D" or a blank status are skipped. Speaker ids are turned into display names,
 * and the command column is cast to DataFormDialogue.Command.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderDialogue : DBReader<DataDialogue>
{
    public DBReaderDialogue(DataDialogue data) : base(data)
    {

    }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        mData.Format();

        TextAsset file = loader.ExtracT<TextAsset>("dialogue_info");
        Dictionary<string, Dictionary<string, string>> tirecsv = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(file, "id", ref tirecsv);

        Dictionary<int, string> textIDMapping = new Dictionary<int, string>();
        // The map is keyed by the same id column that dialogue_info uses, so form.id is looked up
        // in it directly.
        textIDMapping =  GameData.Instance.mLangDialogue.GetDictionary();

        var ins = new SymbolToColor();
        foreach (Dictionary<string, string> item in tirecsv.Values)
        {
            if (GameData.GetValue(item, "status").Equals("D")) { continue; }
            // Unlike the other readers, a blank status also drops the row, so only rows with a
            // non-empty status other than "D" are kept.
            if (GameData.GetValue(item, "status").Equals(string.Empty)) { continue; }
            var form = new DataFormDialogue();

            form.id = GameData.GetInt(item, "id");
            form.storyID = GameData.GetInt(item, "storyID");
            form.playNo = GameData.GetInt(item, "playNo");
            form.charNo = GameData.GetInt(item, "charNo");
            form.speakerLeftID = GameData.GetValue(item, "speakerLeftID");
            form.speakerRightID = GameData.GetValue(item, "speakerRightID");
            form.speakerTarget = GameData.GetInt(item, "speakerTarget");
            // "empty" and "hero" are kept as-is in the name fields, and any other id is looked up
            // with DataString.Get. For example, speakerLeftID "hero" gives speakerLeftName "hero".
            form.speakerLeftName = form.speakerLeftID.Equals("empty") || form.speakerLeftID.Equals("hero") ? form.speakerLeftID : DataString.Get(form.speakerLeftID);
            form.speakerRightName = form.speakerRightID.Equals("empty") || form.speakerRightID.Equals("hero") ? form.speakerRightID : DataString.Get(form.speakerRightID);

            if (!textIDMapping.ContainsKey(form.id))
            {
                // This only logs; the row is kept with an empty textID, as in
                // DBReaderStageDialogueData.
                Debug.LogWarning("DBReaderDialogue is not exist form.id : " + form.id);
            }

            form.textID = textIDMapping.ContainsKey(form.id) ? textIDMapping[form.id] : string.Empty;
            form.entryType = GameData.GetInt(item, "entryType");
            form.emoticonName = GameData.GetValue(item, "emoticonName");
            // The stored integer is cast straight to the enum, so a number with no named member
            // still produces a Command value.
            form.command = (DataFormDialogue.Command)GameData.GetInt(item, "command");
            form.commandArg = GameData.GetValue(item, "command_arg");

            mData.Add(form);
        }

        tirecsv = null;

        CompleteLoad();
        return true;
    }
}
