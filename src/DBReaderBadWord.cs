/*
 * Fills the static DataBadWord.words array from the badWord text asset, one entry per line. It
 * returns at once if the array is already set, so a second Prepare/Load pass reuses the first
 * list.
 */
using UnityEngine;

public class DBReaderBadWord : DBReader<DataTIP>
{
    public DBReaderBadWord(DataTIP data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if(DataBadWord.words != null) { CompleteLoad(); return true; }

        var badword = loader.ExtracT<TextAsset>("badWord");

        string data = badword.text.Replace("\r\n", "\n");
        DataBadWord.words = data.Split(new string[] { "\n" }, System.StringSplitOptions.None);

        CompleteLoad();
        return true;
    }
}
