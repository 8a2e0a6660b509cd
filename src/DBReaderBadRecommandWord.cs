/*
 * Fills the static DataBadWord.recommand_words array from the badRecommandWord text asset, one
 * entry per line. The load is skipped if the array is already set, and the DataTIP argument is not
 * used.
 */
using UnityEngine;

public class DBReaderBadRecommandWord : DBReader<DataTIP>
{
    public DBReaderBadRecommandWord(DataTIP data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        if (DataBadWord.recommand_words != null) { CompleteLoad(); return true; }

        var badword = loader.ExtracT<TextAsset>("badRecommandWord");

        // Converting CRLF to LF lets one split handle both line endings. StringSplitOptions.None
        // keeps empty entries, so "a\r\nb\r\n" yields "a", "b" and "".
        string data = badword.text.Replace("\r\n", "\n");
        DataBadWord.recommand_words = data.Split(new string[] { "\n" }, System.StringSplitOptions.None);

        CompleteLoad();
        return true;
    }
}
