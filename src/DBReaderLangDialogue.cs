/*
 * Reads the dialogue language file named by GameData.Instance.GetDialogueLangFileName(). It adds
 * one id-to-textID pair to DataLangDialogue for each row not marked "D". DBReaderDialogue later
 * reads these pairs back to fill its textID fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class DBReaderLangDialogue : DBReader<DataLangDialogue>
{
    public DBReaderLangDialogue(DataLangDialogue data) : base(data)
    {

    }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (mData == null) { return false; }

        mData.Format();
        // The chosen file name is logged at warning level before it is loaded.
        Debug.LogWarning("DBReaderLangDialogue read file:" + GameData.Instance.GetDialogueLangFileName());
        TextAsset file = loader.ExtracT<TextAsset>(GameData.Instance.GetDialogueLangFileName());
        Dictionary<string, Dictionary<string, string>> tirecsv = new Dictionary<string, Dictionary<string, string>>();
        GameData.LoadBytes(file, "id", ref tirecsv);

        foreach (Dictionary<string, string> item in tirecsv.Values)
        {
            if (GameData.GetValue(item, "status").Equals("D")) { continue; }

            int id = GameData.GetInt(item, "id");

            string textID = GameData.GetValue(item, "textID");
            // Only id and textID are taken from each row; all other columns are ignored.
            mData.Add(id, textID);
        }

        tirecsv = null;

        CompleteLoad();
        return true;
    }
}
