/*
 * Holds the game's static data tables and the text lookup they use. DataString keeps a loaded
 * key-to-text dictionary plus a bundled internal one, and turns keys into display text by plain
 * string replacement or string.Format. GameData is a lazily created singleton component that owns
 * one instance of each table and picks language-specific file names. It starts a DBReaderManager
 * coroutine to fill the tables and marks itself loaded when the manager reports completion.
 * Readers derived from DBReader parse binary table assets through GameData.LoadBytes into rows of
 * column-name/value strings, convert fields with GetInt, GetFloat and GetValue, and raise
 * onComplete when done; the DataForm classes are plain row records.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스트링딕.
/// </summary>
public class DataString{ 
	/// <summary>
	/// Key-to-text table used by most lookups below; it stays null until assigned elsewhere, and
	/// only Get(string) and IsLoadedList check for that.
	/// </summary>
	public static Dictionary<string, string> list = null;

	/// <summary>
	/// 내부 전용
	/// </summary>
    private static Dictionary<string, string> internalStrings = new Dictionary<string, string>();

    /// <summary>
    /// Requires list to be assigned, since no null check is made here. AddStringFormat uses this to
    /// find the end of a numbered sequence.
    /// </summary>
    public static bool IsContainKey(string key)
    {
        return list.ContainsKey(key);
    }

    //"< >L<>" => \n
    //"<>L< >" => \n
    //"< >L< >" => \n
    //"<> L <>" -> \n
    public static string GetLineFeed(string s)
    {
		// Each marker variant is replaced in turn, so "A<>L<>B< >L< >C" becomes "A\nB\nC". None of
		// the spaced variants contains the unspaced one, so running this replacement first does
		// not break a later marker.
		s = s.Replace("<>L<>", "\n");
        s = s.Replace("< >L<>", "\n");
        s = s.Replace("<>L< >", "\n");
        s = s.Replace("< >L< >", "\n");
        s = s.Replace("<> L <>", "\n");
        s = s.Replace("<L>", "\n");
        return s;
    }

    /// <summary>
    /// 인자 문자열을 분리하여 서버 문자열에 보간하여 출력한다.
    /// </summary>
    /// <returns>The server message.</returns>
    /// <param name="s">String.</param>
    public static string GetServerMsg(string s)
    {
        // The argument is split on every comma: the first part is the string key and up to four
        // more parts become format arguments, so a comma inside an argument starts a new part.
        // Example: "MSG_A,3,Gold" gives string.Format(Get("MSG_A"), "3", "Gold").
        string[] ss = s.Split(new char[] { ',' });
        // This is the result for a single part and for more than five parts; in both cases no
        // formatting is done and any extra parts are dropped.
        string r = Get(ss[0]);
        switch (ss.Length)
        {
            case 2:
                // When the key is missing, Get returns the key itself, so the key becomes the
                // format string. A format text that references more placeholders than there are
                // parts makes string.Format throw.
                r = string.Format(Get(ss[0]), ss[1]);
                break;
            case 3:
                r = string.Format(Get(ss[0]), ss[1], ss[2]);
                break;
            case 4:
                r = string.Format(Get(ss[0]), ss[1], ss[2], ss[3]);
                break;
            case 5:
                r = string.Format(Get(ss[0]), ss[1], ss[2], ss[3], ss[4]);
                break;
            default:
                break;
        }

        return r;
    }

    /// <summary>
    /// Tells whether the server string table has been assigned yet.
    /// </summary>
    public static bool IsLoadedList()
    {
        return (null != list);
    }

    public static void Add(string key, string value)
    {
        // Dictionary.Add throws on a key that is already present and needs list to be non-null.
        list.Add(key, value);
    }

    /// <summary>
    /// id를 받아서 해당 id에 맞는 문자열을 리턴
    /// </summary>
    public static string Get(string key)
    {
        // A missing table and a missing key both fall back to the key, so an untranslated id shows
        // up as-is instead of failing.
        if (null == list || !list.ContainsKey(key))
        {
            return key;
        }
        return list[key];
    }

    public static string Get(string key, string delimiter, string newValue)
    {
        // Unlike Get(string), this overload and the longer ones below need list to be assigned.
        if (!list.ContainsKey(key))
        {
            // The fallback joins the key, placeholder and value with spaces, e.g. Get("K", "{n}",
            // "5") with no "K" entry returns "K {n} 5".
            return key + " " + delimiter + " " + newValue;
        }

        string v = list[key];
        // Every occurrence of the placeholder is replaced, not only the first.
        return v.Replace(delimiter, newValue);
    }

    public static string Get(string key, string delimiter, int newValue)
    {
        return Get(key, delimiter, newValue.ToString());
    }

    public static string Get(string key, string delimiter1, string newValue1, string delimiter2, string newValue2)
    {
        if (!list.ContainsKey(key))
        {
            return key + " " + delimiter1 + " " + newValue1 + " " + delimiter2 + " " + newValue2;
        }

        string v = list[key];
        // Replacements run in order on the already changed text, so if newValue1 itself contains
        // delimiter2, that part is replaced again by newValue2.
        v = v.Replace(delimiter1, newValue1);
        return v.Replace(delimiter2, newValue2);
    }

    public static string Get(string key, string delimiter1, int newValue1, string delimiter2, int newValue2)
    {
        return Get(key, delimiter1, newValue1.ToString(), delimiter2, newValue2.ToString());
    }

    public static string Get(string key, string delimiter1, string newValue1, string delimiter2, int newValue2)
    {
        return Get(key, delimiter1, newValue1, delimiter2, newValue2.ToString());
    }

    public static string Get(string key, string delimiter1, string newValue1, string delimiter2, string newValue2, string delimiter3, string newValue3)
    {
        if (!list.ContainsKey(key))
        {
            return key + " " + delimiter1 + " " + newValue1 + " " + delimiter2 + " " + newValue2 + " " + delimiter3 + " " + newValue3;
        }

        string v = list[key];
        v = v.Replace(delimiter1, newValue1);
        v = v.Replace(delimiter2, newValue2);
        return v.Replace(delimiter3, newValue3);
    }

    public static string Get(string key, string delimiter1, string newValue1, string delimiter2, string newValue2, string delimiter3, string newValue3, string delimiter4, string newValue4)
    {
        if (!list.ContainsKey(key))
        {
            return key + " " + delimiter1 + " " + newValue1 + " " + delimiter2 + " " + newValue2 + " " + delimiter3 + " " + newValue3 + " " + delimiter4 + " " + newValue4;
        }

        string v = list[key];
        v = v.Replace(delimiter1, newValue1);
        v = v.Replace(delimiter2, newValue2);
        v = v.Replace(delimiter3, newValue3);
        return v.Replace(delimiter4, newValue4);
    }

    /// <summary>
    /// 내부 전용 string LOAD.
    /// </summary>
    public static void LoadInternalString()
    {
        // Reading GameData.Instance creates the GameData object if none exists yet.
        GameData.Language lang = GameData.Instance.CurLanguage;

        // Only Japanese gets the JA file; every other language, Korean included, uses the EN file.
        string fileName = "string_JA";
        if (lang != GameData.Language.japanese)
        {
            fileName = "string_EN";
        }
        string path = string.Format("string/{0}", fileName);
        // The path is relative to a Resources folder, e.g. "string/string_EN". The dictionary read
        // from it replaces internalStrings as a whole.
        TextAsset textAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        ByteReader reader = new ByteReader(textAsset);
        internalStrings = reader.ReadDictionary();
    }

    /// <summary>
    /// id를 받아서 해당 id에 맞는 문자열을 리턴
    /// </summary>
    public static string GetInternalString(string key)
    {
        // internalStrings starts as an empty dictionary, so lookups made before LoadInternalString
        // return the key, just as a missing key does later.
        if (internalStrings.ContainsKey(key))
        {
            return internalStrings[key];
        }
        return key;
    }
}

/// <summary>
/// 팁 저장.
/// </summary>
public class DataTIP {

	/// <summary>
	/// Stays null until assigned elsewhere; nothing in this class fills it.
	/// </summary>
	public static string[] tips = null;

	public DataTIP()
	{
	}
}

public class DataWave {
	/// <summary>
	/// Wave rows keyed by waveNo, filled through Add while the tables load.
	/// </summary>
	Dictionary<int, DataFormWave> list = new Dictionary<int, DataFormWave>();

	public bool Add(DataFormWave form)
	{
		// A repeated waveNo is rejected and the first entry is kept.
		if(list.ContainsKey(form.waveNo)) return false;
		list.Add(form.waveNo, form);
		return true;
	}
	
	/// <summary>
	/// Returns null for an unknown wave number, so callers must check before use.
	/// </summary>
	public DataFormWave GetWave(int waveNo)
	{
		if (!list.ContainsKey(waveNo)) {
			return null;
		}

		return list[waveNo];
	}

}

/// <summary>
/// E07 - 세계관 스토리(GameTutorial에 있는 애들 기반)
/// </summary>
public class DataWorldStory {
	/// <summary>
	/// Public, so code outside this class can change it directly without going through the
	/// duplicate check in Add.
	/// </summary>
	public Dictionary<int, DataFormWorldStory> list = new Dictionary<int, DataFormWorldStory>();
	public DataWorldStory()
	{
	}
	
	public bool Add(DataFormWorldStory form)
	{
		// A repeated worldStoryNo is rejected and the first row is kept.
		if(list.ContainsKey(form.worldStoryNo)) return false;
		list.Add(form.worldStoryNo, form);
		return true;
	}
	
	public DataFormWorldStory Get(int worldStoryNo)
	{
		if (!list.ContainsKey(worldStoryNo)) {
			return null;
		}
		
		return list[worldStoryNo];
	}

	public void Format() {
		// Assigns a fresh dictionary instead of clearing the old one, so anything still holding
		// the old reference keeps its entries.
		list = new Dictionary<int, DataFormWorldStory>();
	}
}

/// <summary>
/// Singleton component that owns every data table and drives their loading.
/// </summary>
public class GameData : MonoBehaviour
{
	/// <summary>
	/// Key under which GetDefaultProfileTexture caches the bundled default picture in
	/// profileTextures.
	/// </summary>
	const string DEFAULT_PICTURE_ID = "alrivex_d_oqim$#=$5th3@]-0t5|z";

    /// <summary>
    /// 지원하는 언어 종류
    /// 한국어, 영어, 일본어, 대만, 인도네시아, 태국
    /// </summary>
    public enum Language { korean, english, japanese, taiwan, indonesia, thailand, invalid = -1 }


    /// <summary>
    /// Set only by the Instance getter.
    /// </summary>
    private static GameData	_instance;
    /// <summary>
    /// False from MakeDefault until DbLoadComplete runs; SwapLanguage sets it false again for a
    /// reload.
    /// </summary>
    private bool			_isLoaded;

    //DATA 모음
    public DataAdditive			mAdditives;
    public DataHero				mHeros;
    public DataHeroSkill		mHeroSkills;
    public DataItem				mItems;
    public DataMercenary		mMercenaries;   
    public DataMercSkill		mMercSkills;
    public DataSkill			mSkills;
    public DataStage			mStages;
    public DataWave				mWaves;

    public DataSkillUp			mSkillUp;



    public DataMercenaryEvo mMerEvo; //진화관련 정보
    public DataLevelUpExp mLevelUpExp; //레벨업에 필요한 경험치
    public DataLevelUpPattern mLevelUpParttern; //성장유형에 따른 용병 성장 패턴
    public DataField mField; //필드에 따른 정보. 
    public DataSkillUpCost mSkillUpCost;
    public DataAchieve mAchieve;
    public DataMonBook mMonBook;
    public DataGuildLevelUpExp mGuildLevelUpExp;
    public DataGuildBuff mGuildBuff;

    public DataWorldStory mWorldStory;
    public DataCutscene mCutscene;
    public DataDialogue mDialogue;
    public DataLangDialogue mLangDialogue;

    public DataDialogue mStageDialogueData;
    public DataLangDialogue mLangStageDialogue;
    public DataStageInfoDialogue mStageDialogueInfo;

    public DataMonsterDictionary mMonsterDictionary;


    /// <summary>
    /// DBReaderManager component running the current load; null before any load starts and again
    /// after one completes.
    /// </summary>
    private DBReaderManager mReader;
    // 나라별 시스템 표현 언어
    private Language mCurLanguage = Language.japanese;
    


    public static GameData Instance
    {
        get
        {
            // The first access builds a new GameObject, attaches this component and fills every
            // table field with an empty instance. From then on Instance does not return null, and
            // the fields can be used before loading.
            if(_instance == null)
            {
                GameObject go  = new GameObject("GameData");
                _instance = go.AddComponent<GameData>();
                _instance.MakeDefault();
            }
            return _instance;
        }
    }

    public Language CurLanguage
    {
        get
        {
            return mCurLanguage;
        }

        set
        {
            mCurLanguage = value;
        }
    }

    public Dictionary<string, string> GetDataStringList()
    {
        return DataString.list;
    }

    /// <summary>
    /// 언어별 StirngFile Name을 가져온다
    /// </summary>
    /// <returns></returns>
    public string GetLangFileName()
    {
        // Korean and any value without its own case, including invalid (-1), map to the kr file;
        // Indonesian and Thai share the English file.
        switch (mCurLanguage)
        {
            case Language.korean:
            default:
                return "language-kr";
            case Language.english:
                return "language-en";
            case Language.japanese:
                return "language-jp";
            case Language.taiwan:
                return "language-tw";
            case Language.indonesia:
            case Language.thailand:
                return "language-en";
        }
    }

    /// <summary>
    /// 언어별 다이얼로그 텍스트 파일 이름을 가져온다.
    /// </summary>
    /// <returns></returns>
    public string GetDialogueLangFileName()
    {
        // Same language mapping as GetLangFileName, applied to the dialogue text file names.
        switch (mCurLanguage)
        {
            case Language.korean:
            default:
                return "dialogue_lang_kr";
            case Language.english:
                return "dialogue_lang_en";
            case Language.japanese:
                return "dialogue_lang_jp";
            case Language.taiwan:
                return "dialogue_lang_tw";
            case Language.indonesia:
            case Language.thailand:
                return "dialogue_lang_en";
        }

    }

    /// <summary>
    /// 언어별 스테이지 다이얼로그 텍스트 파일 이름을 가져온다.
    /// </summary>
    /// <returns></returns>
    public string GetStageDialogueLangFileName()
    {
        // Same language mapping again, for the stage dialogue text file names.
        switch (mCurLanguage)
        {
            case Language.korean:
            default:
                return "stage_dialogue_lang_kr";
            case Language.english:
                return "stage_dialogue_lang_en";
            case Language.japanese:
                return "stage_dialogue_lang_jp";
            case Language.taiwan:
                return "stage_dialogue_lang_tw";
            case Language.indonesia:
            case Language.thailand:
                return "stage_dialogue_lang_en";
        }

    }


    /// <summary>
    /// Unlike the file-name methods, Indonesian and Thai get their own codes here; unmatched values
    /// fall back to "kr".
    /// </summary>
    public string GetNationalCode(Language lang)
    {
        switch (lang)
        {
            case Language.korean:
            default:
                return "kr";
            case Language.english:
                return "en";
            case Language.japanese:
                return "jp";
            case Language.taiwan:
                return "tw";
            case Language.indonesia:
                return "id";
            case Language.thailand:
                return "th";
        }
    }

    /// <summary>
    /// 나라별 스트링 테이블로 전환. 1회만 실행
    /// </summary>
    /// <param name="lang"></param>
    public void SwapLanguage(Language lang)
    {
		Debug.LogWarning("SwapLanguage change lang:" + lang);
		
		// Asking for the current language returns without reloading. The field starts as Japanese,
		// so a first call with Japanese loads nothing.
		if (lang == mCurLanguage)
        {
            Debug.LogWarning("Can't Swap Language..curLang : " + lang);
            return;
        }
		
        // The new language is stored first, so any file-name method called during the load returns
        // names for it.
        CurLanguage = lang;

		// After a completed load, mReader is null because DbLoadComplete destroys it, so a fresh
		// manager is attached. Unity's object comparison also treats a destroyed component as
		// false.
		if (!mReader) {
			mReader = gameObject.AddComponent<DBReaderManager>();
		}
		mReader.Prepare();
		
		// The flag is cleared and the callback set before the coroutine starts, so completion
		// marks the tables loaded again and removes the manager.
		_isLoaded = false;
		mReader.onLoadComplete = DbLoadComplete;
		
		StartCoroutine( mReader.Load() );

    }

    /// <summary>
    /// 첨자가 순차적으로 만들어진 스트링을 모아서 string[]을 만든다
    /// </summary>
    /// <param name="prefix">Prefix.</param>
    /// <param name="numFormat">Num format.</param>
    public static string[] AddStringFormat(string prefix, string numFormat)
    {
        // Collects consecutive entries; numFormat receives prefix as {0} and the index as {1},
        // starting at 0. Example: prefix "TIP" with "{0}_{1}" reads TIP_0, TIP_1 and so on,
        // stopping at the first missing index, so a gap hides every entry after it.
        List<string> list = new List<string>();

        int num = 0;
        bool loop = true;
        do
        {
            string str = string.Format(numFormat, prefix, num);
            if (DataString.IsContainKey(str))
            {
                list.Add(DataString.Get(str));
                num++;
            }
            else
            { //없으면 끝난다.
                loop = false;
                break;
            }
        } while (loop);

        // Returns an empty array when index 0 is absent.
        return list.ToArray();

    }

    /// <summary>
    /// Returns null for a missing column; GetFloat and GetInt turn that into 0.
    /// </summary>
    public static string GetValue(Dictionary<string, string> rowDat, string key)
    {
        if (!rowDat.ContainsKey(key))
        {
            return null;
        }

        return rowDat[key];
    }   

    /// <summary>
    /// rowData에 있는 값을 실수로 변환한 값
    /// </summary>
    /// <returns>float</returns>
    /// <param name="rowDat">Row dat.</param>
    /// <param name="key">Key.</param>
    public static float GetFloat(Dictionary<string, string> rowDat, string key)
    {
        string v = GetValue(rowDat, key);
        
        // A missing column and the literal text "NULL" both read as 0.
        if (null == v || v.Equals("NULL"))
        {
            return 0.0f;
        }
        
        // The invariant culture makes "1.5" parse the same on devices whose locale uses a comma as
        // decimal separator. Text that is not a number makes float.Parse throw, and nothing here
        // catches it.
        return float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// rowData에 있는 값을 인트로 변환한 값
    /// </summary>
    /// <returns>int</returns>
    /// <param name="rowDat">Row dat.</param>
    /// <param name="key">Key.</param>
    public static int GetInt(Dictionary<string, string> rowDat, string key)
    {
        string v = GetValue(rowDat, key);

        if (null == v || v.Equals("NULL"))
        {
            return 0;
        }

        // Parsed with the current culture; non-numeric text throws FormatException to the caller.
        return int.Parse(v);
    }
    


    /// <summary>
    /// Reads a table stored as length-prefixed strings, in this order: a row count stored as one
    /// more than the rows present, the column count, the column names, then each row's values in
    /// column order. Each row is added under its zero-based index as text.
    /// </summary>
    public static void LoadBytes(TextAsset textAsset, string id, ref Dictionary<string, Dictionary<string, string>> dataTable)
    {
        System.IO.MemoryStream ms = new System.IO.MemoryStream(textAsset.bytes);
        System.IO.BinaryReader br = new System.IO.BinaryReader(ms);

        try
        {
            // Example: header values "4" and "2" with columns "no" and "name" read three rows
            // keyed "0", "1" and "2", each holding "no" and "name".
            int idx = System.Convert.ToInt32(br.ReadString()) - 1;
            int colum = System.Convert.ToInt32(br.ReadString());
            int start = 0;
            //컬럼명을 넣어준다.
            List<string> column = new List<string>();
            for (int i = 0; i < colum; ++i)
            {
                string key = br.ReadString();
                column.Add(key);
            }

            for (int i = start; i < idx; ++i)
            {
                Dictionary<string, string> row = new Dictionary<string, string>();

                for (int j = 0; j < colum; ++j)
                {
                    row.Add(column[j], br.ReadString());
                }

                // Dictionary.Add throws if the target already holds this index key, e.g. when the
                // same dictionary is filled twice. That exception is caught below like any read
                // error.
                dataTable.Add(i.ToString(), row);
            }
        }
        catch (System.Exception e)
        {
            // Any failure, such as a truncated asset or a non-numeric header, is logged with the
            // asset name and not rethrown. dataTable keeps the rows added before the failure, and
            // the caller goes on with them.
            Debug.LogError("Exception LoadBytes:" + e.GetType().Name + " textAsset.name:" + textAsset.name);
        }
        finally
        {
            // Runs on success and on failure alike, so both readers are closed either way.
            ms.Close();
            br.Close();
        }
    }


	/// <summary>
	/// 유효한 유저인지 체크해서 제한걸어둘때 사용할 예정
	/// </summary>
	public bool IsValidUser(string testerID) {
		// Returns true for every id.
		return true;
	}

	void Start()
	{
		// Keeps the singleton object alive across scene loads from its first Start onward.
		DontDestroyOnLoad(gameObject);
	}

    private void MakeDefault()
    {
        // Resets the loaded flag and gives every table a new empty instance. The reader, the
        // profile textures and the DataString tables are left as they are.
        _isLoaded = false;

        mAdditives  = new DataAdditive();
        mHeros      = new DataHero();
        mHeroSkills = new DataHeroSkill();
        mItems      = new DataItem();
        mMercenaries = new DataMercenary();
        mMercSkills = new DataMercSkill();
        mSkills     = new DataSkill();
        mStages     = new DataStage();
        mWaves      = new DataWave();

        
        
        
        
        mSkillUp   = new DataSkillUp();
        mMerEvo     = new DataMercenaryEvo();
        mLevelUpExp = new DataLevelUpExp();
        mLevelUpParttern = new DataLevelUpPattern();
        mField      = new DataField();
        mSkillUpCost = new DataSkillUpCost();
        mAchieve = new DataAchieve();
        mMonBook = new DataMonBook();

        mGuildLevelUpExp = new DataGuildLevelUpExp();
        mGuildBuff = new DataGuildBuff();
        mWorldStory = new DataWorldStory();

        mCutscene = new DataCutscene();
        mDialogue = new DataDialogue();
		mLangDialogue = new DataLangDialogue();

        // A second DataDialogue and DataLangDialogue pair keeps stage dialogue apart from story
        // dialogue.
        mStageDialogueData = new DataDialogue();
        mLangStageDialogue = new DataLangDialogue();
        mStageDialogueInfo = new DataStageInfoDialogue();

        mMonsterDictionary = new DataMonsterDictionary();
    }

    public void Format()
    {
        // Replaces every table, so references to the old table objects held elsewhere keep the old
        // data; isLoaded reads false until another load completes.
        MakeDefault();
    }

    #region LoadData

    public bool isLoaded
    {
        get { return _isLoaded; }
    }

    /// <summary>
    /// Forwards the running manager's progress. It reads 0 both before a load and after one
    /// completes, because DbLoadComplete clears mReader, so callers should check isLoaded to tell
    /// these apart.
    /// </summary>
    public int progress
    {
        get
        {
            if (mReader == null) { return 0; }
            return mReader.progress;
        }
    }

    public void Load()
    {
        LoadDB();
    }

    private void LoadDB()
    {
		// Only a completed load stops a repeat call, because _isLoaded stays false while a load is
		// running.
		if (_isLoaded) {
			return;
		}
		
		mReader = gameObject.AddComponent<DBReaderManager>();
		mReader.Prepare();
		
		_isLoaded = false;
		// The callback is set before the coroutine starts, so completion sets _isLoaded and
		// removes the manager.
		mReader.onLoadComplete = DbLoadComplete;
		
		StartCoroutine( mReader.Load() );
    }

    private void DbLoadComplete()
    {
        // Marks the tables ready, then removes the manager component; progress reads 0 from here
        // on.
        _isLoaded = true;

        Destroy(mReader);
        mReader = null;
    }
    #endregion LoadData

    #region retrieve_data




    public List<DataFormStage> GetStages(int worldNo)
    { //월드에 해당하는 모든 스테이지를 가져온다
        // 월드번호에 해당하는 필드목록을 가져옴.
        // 필드번호 + 스테이지번호에 해당하는 스테이지목록을 추가.
        List<DataFormStage> retList = new List<DataFormStage>();

        // Uses the singleton's tables rather than this instance's, which are the same object when
        // this is the singleton. Stages are appended field by field, in the order GetFields
        // returns the fields.
        List<DataFormField> fieldList = Instance.mField.GetFields(worldNo);

        foreach(DataFormField field in fieldList)
        {
            retList.AddRange(Instance.mStages.GetStages(field.fieldInfoNo));
        }

        return retList;
    }

    /// <summary>
    /// 해당 월드에 속한 스테이지들을 필드 번호 순서대로 정렬해서 가져옴. 
    /// </summary>
    /// <returns>The stages by each field.</returns>
    /// <param name="worldNo">World no.</param>
    public Dictionary<int, List<DataFormStage>> GetStagesByEachField(int worldNo)
    {
        Dictionary<int, List<DataFormStage>> retDic = new Dictionary<int, List<DataFormStage>>();
        
        List<DataFormField> fieldList = Instance.mField.GetFields(worldNo);
        
        foreach (DataFormField field in fieldList)
        {//필드 키를 만들고 스테이지 리스트 받아서 넣음 
            // Keyed by fieldInfoNo, so two fields with the same number would make Dictionary.Add
            // throw. No sorting happens here; callers that need field order should sort the keys.
            retDic.Add(field.fieldInfoNo , Instance.mStages.GetStages(field.fieldInfoNo)) ;
        }
        
        return retDic;
    }

    #endregion

    /// <summary>
    /// Profile textures cached by image id for the life of this object; MakeDefault does not clear
    /// it.
    /// </summary>
    private Dictionary<string, Texture2D> profileTextures = new Dictionary<string, Texture2D>();
    /// <summary>
    /// 프로필 이미지 정보에따라 이미지 리턴
    /// </summary>
    /// <param name="imageId"></param>
    /// <returns></returns>
    public Texture2D GetProfileTexture(string imageId)
	{
		// Returns null for an id that was never registered.
		if (profileTextures.ContainsKey(imageId)) {
			return profileTextures[imageId];
		}
		
		return null;
    }

    /// <summary>
    /// 등록된 프로필 이미지를 갱신한다.
    /// 공용으로 이미지를 관리하지만 현재 네트워크에서 받아오는 테이블이 없으므로 임시로 여기서 일단 처리한다.
    /// </summary>
    /// <param name="imageId"></param>
    /// <param name="tex"></param>
    public void SetProfileTexture(string imageId, Texture2D tex)
    {
		// Overwrites the texture of an existing id instead of throwing, as Add alone would.
		if (profileTextures.ContainsKey(imageId)) {
			profileTextures[imageId] = tex;
		}
		else {
			profileTextures.Add(imageId, tex);
		}
    }

	public Texture2D GetDefaultProfileTexture()
	{
		// Loads the bundled default picture on the first request only. If the resource is missing,
		// Resources.Load yields null, and that null is cached and returned from then on.
		if (!profileTextures.ContainsKey(DEFAULT_PICTURE_ID)) {
			Texture2D defaultPicture = Resources.Load("UI/default_picture", typeof(Texture2D)) as Texture2D;
			profileTextures.Add(DEFAULT_PICTURE_ID, defaultPicture);
		}

		return profileTextures[DEFAULT_PICTURE_ID];
	}
}

/// <summary>
/// 업적 Data
/// </summary>
public class DataFormAchieve {
    public int infoNo;
    public int type;
    public int questType;       // ACHIEVE_QUEST_TYPE_DEFAULT = 0, ACHIEVE_QUEST_TYPE_DAILY_QUEST = 1
    public string icon;
    public string name;
    public string desc;
    public int needCnt;
    public int eventType;       //사실 이벤트 타입이 아니라 분류 타입
    public int itemInfoNo;
    public int itemCnt;
    public bool isComplete;

    public bool IsQuestType()
    {
        // Only DAILY_QUEST counts here; a questType other than the two enum values makes both this
        // and IsAchieveType return false.
        if (this.questType == (int)ACHIEVE_QUEST_TYPE.DAILY_QUEST)
        {
            return true;            
        }

        return false;
    }

    public bool IsAchieveType()
    {
        if (this.questType == (int)ACHIEVE_QUEST_TYPE.DEFAULT)
        {
            return true;
        }

        return false;
    }
}


public class DataFormAdditive {
    public int add_no;
    public string name;
    public string desc;
}

public class DataFormCutscene
{
    public int id;
    public string entryPoint;
    public string resName;
    public float invalue;
    public float outvalue;
    public int easetype_in;
    public int easetype_out;    
    public string bgmName;    
}

public class DataFormDialogue
{

    public enum DialogueEntryType
    {
        None                = 0,
        battle_begin    = 1,
        battle_end     = 2,
        story_begin = 3,
        story_end = 4
    }

    public enum Command
    {
        Empty = 0,
        Shake_Low = 10,
        Shake_Mid = 11,
        Shake_High = 12,
        Fade_In = 13,
        Fade_Out = 14,
        Red_Flash = 15,
        White_Flash = 16,
        Black_Flash = 17,
        Sound_Play = 18,
        Sound_Stop = 19,
        SetBG = 1000,
        SetBattle = 2000,
        SetMer = 3000,
        SetGacha = 4000,
        SetTutoDone = 5000,
        SetReward = 6000,
    }

    public enum SpeakerType
    {
        NONE    = 0,
        LEFT    = 1,
        RIGHT   = 2
    }

    public enum DialogueType
    {
        NARRATION = 0,
        MONOLOGUE = 1,
        DIALOGUE = 2
    }

    public const string userSpeakerID = "DIALOG_SPEAKER_104";
    public const string userCharName = "[히어로]";


    public int id;
    public int storyID;
    public int playNo;
    public int charNo;
    public string speakerLeftID;    // 스피커 기호 키값
    public string speakerRightID;   // 스피커 기호 키값
    public string speakerLeftName;  // 스피커 이름
    public string speakerRightName; // 스피커 이름
    public int speakerTarget;       // 진영 위치 1 : left(아군)      2 : right(적군)
    public string textID;
    public int entryType;
    public string emoticonName;
    public Command command;
    public string commandArg;
    public string endFunction;
}

public class DataFormField {
    public int fieldInfoNo;
    public int worldNo;
    public string worldName;
    public int fieldType;
    public int lv;
    public string fieldName;
    public string fieldIcon;
    public int preStage;    
    public int captureRate;
    public int huntExpRate;
    public int goldRate;
    public long end_dt;
}

public class DataFormGuildBuff {
    public int level;
    public int needBuffPoint;
    public int exp;
    public int buffhp;
    public int buffstr;
    public int buffdef;
    public int buffint;
    public int buffdex;
    public int buffspd;
}

public class DataFormGuildLevelUpExp {
    public int level;
    public int exp;
    public int buff_point;
    public int max_member_cnt;
}

public class DataFormHero : DataFormStat {
    /// <summary>
    /// The value is kept in a SecInt field and converted to and from int by the property, so
    /// callers only see int.
    /// </summary>
    private SecInt _heroInfoNo;
    public int heroInfoNo {
        get { return _heroInfoNo; }
        set { _heroInfoNo = value; }
    }

    public int heroType;
    public string stringId;
    public int atlas_index;
    public int specialType1;
    public int specialType2;
    public int stat1;
    public int stat2;
    public int stat3;
    public int grade;
}


public class DataFormHeroSkill {
    public int heroSkillNo;
    public int heroNo;
    public int slotNo;
    public int skillInfoNo;
    public int openLv;
    public int preSkill;
    public int preSkillLv;
}

public class DataFormItem
{
    public int itemNo;
    public int cashYN;
    public int itemType;

    public int battleType;      // BattleType 참조
    public string name;
    public string desc;

    public string icon;
    public int primeGold;
    public int buyGold;
    public int sellGold;
    public int reqLevl; //소지가능 레벨 시스템정보로 사용중
    public int grade;   // ITEM_GRADE 참조
    public int sellYN;
    public int accrue; //사용 조건 / 누적조건 -> 누적조건으로 사용됨

    
    public int hp;
    public int sp;
    public int str;
    public int def;
    public int intel;
    public int dex;
    public int spd;

    public int rangeType;
    public int who;
    public int targetting;
    public int add1;

    public int add1_category;
    public int add1_rate;
    public int add1_value;
    public int add1_turn;
    public int add2;

    public int add2_category;
    public int add2_rate;
    public int add2_value;
    public int add2_turn;

    public int exp; //아이템 사용시 추가되는 경험치
    public int lp;  // DB 값 참조 ,  아이템 사용시 용병 LP 변화량 적용

    public string eff;
    public string snd;

    public int exchnageCnt;     //환전 시 아이템 한세트 당 지급되는 코인의 수
}

public class DataFormLevelUpExp {
    public int level;
    public int exp;
}

public class DataFormLevelUpPattern {
    public int patternNo;
    public int hp;
    public int sp;
    public int str;
    public int def;
    public int intel;
    public int dex;
    public int spd;
}

public class DataFormMercSkill {
    public int merNo;
    public int slotNo;
    public int skillInfoNo;
    public int upLv2;
    public int upLv3;
    public int upLv4;
    public int upLv5;
    public int upLv6;
    public int upLv7;
    public int upLv8;
    public int upLv9;
    public int upLv10;
}

public class DataFormMercenary : DataFormStat
{
    public int merInfoNo;
    public int bossType;        // 보스타입.     해당 값 참조. TribeType. Note ) 현재 쓰이지 않고 있음
    public int grade;           // 등급에 따른 타입 . ETC.MerGradeType
    public int lpMax;           //용병이 가질 수 있는 MAX lp
    public int evoType;         //진화가능
    public int merBookGorup;    //도감그룹아이디
    public bool isHave4MonBook; //도감체크용    
    public int discharge_gold;  //방출했을때 얻는 골드 양
    public int add_exp;
    public float acquire_exp_rate;
    public int capture_rate;    // stage 데이터 파싱으로 이관
    public int captuer_mercenary_info_no;   // 실제 소유된 유저 데이터

    /// <summary>
    /// These defaults stay in place whenever a reader leaves the fields unset.
    /// </summary>
    public int avatarSize = 100; // 기본 플레이 이미지 사이즈
    public int atlas_index = -1;

    public int bossPosition;    //UI보스 전용 표시

    public string debuffIcon;
    public int bossDebuffType;
}

public class DataFormMercenaryEvo {
    public int merInfoNo;
    public int needLevel;
    public int evoMerInfoNo;
    public int evoMerLevel;
    public int needMer1InfoNo;
    public int needMer1Level;
    public int needMer2InfoNo;
    public int needMer2Level;
    public int goldCost;
}

public class DataFormMonBook {
    public int groupInfoNo;
    public int rewardInfoNo;
    public int itemInfoNo;
    public int itemCnt;
    public bool isRecivedItem;
}

public class DataFormMonsterDictionary {
    public int groupId;
    public int evoType;
    public int groupType;
    public int count;
    /// <summary>
    /// Fixed at six slots per group; count is kept as a separate field.
    /// </summary>
    public int[] merInfoNo = new int[6];
}

public class DataFormPPLMer {
    public int merInfoNo;
    public string nick;
    public int hunt;
    public int gacha;
    public int evo;
}

public class DataFormSkill
{
    public int skillInfoNo;
    public string name;
    public string icon;
    public string desc;
    public int type;
    public int aiType;

    public int p_dmg;
    public int h_dmg;
    public int sp;
    public int range;

    public int who;
    public int battleType;
    public int tribeType;
    public int hit;
    public int add1;
    public int add1_category;
    public int add1_rate;
    public int add1_value;
    public int add1_turn;
    public int add2;

    public int add2_category;
    public int add2_rate;
    public int add2_value;
    public int add2_turn;

    public int actAttack;
    public int actDamage;
    public string effAttack;
    public string effDamage;
    public string effCenter;
    public string effWhole;
    public float effDelay;  //실제 발동시키고 나서 딜레이 시간 
    public string sndAttack;
    public string sndDamage;
    public string sndEffCenter;
    public string sndEffWhole;
}

public class DataFormSkillUpCost {
    public int skillInfoNo;
    /// <summary>
    /// Ten entries, one per skill level, allocated with every instance.
    /// </summary>
    public string[] productCodeByLv = new string[10];
}

public class DataFormStage
{
    public int fieldNo;
    public int stageNo;
    public string map;
    public int preStage;
    public int needLv;

    public int stageAp;
    public int limitTime;   // 이 값이 0인 경우엔 시간 제한 없음
    public int type;        // 타입 1 : 일반 스테이지, 2 : 이어하기 및 재시작 불가 무한 스테이지, 3 : 보스강화 1회방식 스테이지, 4 : 일부만 초기화 되는 보스컨셉 , 5: 실시간 보스
    
    public int firstClearItem;      // 최초 클리어 시 지급하는 아이템 
    public int firstClearItemCnt;   // 위 값의 개수
    public int firstClearMerNo;     // 최초 클리어 시 지급하는 신규용병 용병 inventoryNo
    public int firstClearMerLv;     // 위 값의 레벨

    public int monLv;   //스테이지 몬스터의 기존레벨
    public int bossLv;
    public int waveCnt; // 전체 Wave 수, 첫 번째 Wave는 일반 몬스터 Wave, 그 다음부터는 보스 몬스터 Wave

    public int berserkTime;
    public bool berserkState;

    public int property1_battleType;
    public int property1_add1;
    public int property1_add1_value;
    public int property1_add2;
    public int property1_add2_value;

    public int property2_battleType;
    public int property2_add1;
    public int property2_add1_value;
    public int property2_add2;
    public int property2_add2_value;

    public int needItemInfoNo;
    public int needItemCnt;

    public int mon_capture_level;   //몬스터 포획ㅅ트로프를 사용하는 레벨
    public int clearCnt;    // 유저의 스테이지 클리어 횟수
    public int bestStarCnt; // 유저가 이 스테이지를 클리어 할 때 얻는 최대 별의 수

    public int[] waves;   //전체 wave_info_no  Ver.0421

    public DataFormStage () {
        // Room for ten wave numbers per stage; slots that are never filled stay 0.
        waves = new int[10];
    }
}

public class DataFormStageDialogue
{

    public enum PointType
    {
        Battle_before   = 100,
        Battle_lose     = 200,
        Battle_Win      = 300,
        Battle_Exit     = 400
    }

    public enum PlayType
    {
        Once    = 0,
        Repeat  = 100
    }

    public int objIdx;
    public int storyID;
    public int stageId;
    public PointType pointType;
    public PlayType playType;
}

public class DataFormStat
{
    /// <summary>
    /// Protected, so only subclasses such as DataFormHero and DataFormMercenary can create
    /// instances.
    /// </summary>
    protected DataFormStat() { }


    /// <summary>
    /// Each stat below follows the same pattern: a SecInt backing field initialized from 0 and
    /// exposed as an int property, so readers assign plain ints.
    /// </summary>
    private SecInt _level = (SecInt)0;
    public int level {
        get { return _level; }
        set { _level = value; }
   }

    public string avaid;
    public string face;
    public int battleType;      // battle type 참조
    public int tribeType;       // 종족 타입 정보 ( 에너미 용병 두 군데 다 참조할 수 있어야함 )
    public string name;
    public int maxLv;           // 용병의 최대 레벨에 대한 정보
    public int attackType;      // 공격타입 .      
    public int rangeType;       // 거리타입.        
    public int levelUpPattern;
    public int levelUpExpRate;  // 레벨업에 필요한 경험치게이지에 대한 percent rate 값

    private SecInt _hp = (SecInt)0;
    public int baseHp {
        get { return _hp; }
        set { _hp = value; }
    }

    private SecInt _sp = (SecInt)0;
    public int baseSp {
        get { return _sp; }
        set { _sp = value; }
    }

    private SecInt _str = (SecInt)0;
    public int baseStr {
        get { return _str; }
        set { _str = value; }
    }

    private SecInt _def = (SecInt)0;
    public int baseDef {
        get { return _def; }
        set { _def = value; }
    }

    private SecInt _intel = (SecInt)0;
    public int baseInt {
        get { return _intel; }
        set { _intel = value; }
    }

    private SecInt _dex = (SecInt)0;
    public int baseDex {
        get { return _dex; }
        set { _dex = value; }
    }

    private SecInt _spd = (SecInt)0;
    public int baseSpd {
        get { return _spd; }
        set { _spd = value; }
    }

    private SecInt _count = (SecInt)0;
    public int baseCount {
        get { return _count; }
        set { _count = value; }
    }

    public int immuneType;
    public string sndAttack;
    public string sndDead;
    public int limitBreakMaxCnt;

    private SecInt hp_w = (SecInt)0;
    public int baseHpW {
        get { return hp_w; }
        set { hp_w = value; }
    }

    private SecInt sp_w = (SecInt)0;
    public int baseSpW {
        get { return sp_w; }
        set { sp_w = value; }
    }

    private SecInt str_w = (SecInt)0;
    public int baseStrW {
        get { return str_w; }
        set { str_w = value; }
    }

    private SecInt def_w = (SecInt)0;
    public int baseDefW {
        get { return def_w; }
        set { def_w = value; }
    }

    private SecInt int_w = (SecInt)0;
    public int baseIntW {
        get { return int_w; }
        set { int_w = value; }
    }

    private SecInt dex_w = (SecInt)0;
    public int baseDexW {
        get { return dex_w; }
        set { dex_w = value; }
    }

    private SecInt spd_w = (SecInt)0;
    public int baseSpdW {
        get { return spd_w; }
        set { spd_w = value; }
    }
}

public class DataFormWave
{// waveinfo테이블로 표현됨
	public int waveNo;
	public int waveType;
    public int[] mons; //monster No

    public DataFormWave() {
        mons = new int[8]; //몬스터 배열개수 8개로 고정.
    }
}

/// <summary>
/// E07 - 월드 스토리.
/// </summary>
public class DataFormWorldStory
{
	public int worldStoryNo;
	public string storyTitle;
    public string storyText;
}

/// <summary>
/// Base for table readers. It keeps the data object to fill; Read loads rows from an asset loader
/// and raises onComplete through CompleteLoad.
/// </summary>
public abstract class DBReader<T> : IDBReader
{
    public delegate void completeHandler();
    public event completeHandler onComplete;

	protected T mData;

	public DBReader(T data) {
		mData = data;
	}

	protected void CompleteLoad() {
		// With no subscribers, the event is not raised, which avoids invoking a null delegate.
		if (null == onComplete) { return; }
		onComplete();
	}

    /// <summary>
    /// Implementations fill mData from the loader and return whether reading succeeded.
    /// </summary>
    public abstract bool Read(ABManager.AssetLoader loader);
}

public class DBReaderAchieve : DBReader<DataAchieve> {

	public DBReaderAchieve(DataAchieve data) : base(data)
	{
	}

	public override bool Read(ABManager.AssetLoader loader) {
		mData.Format();
		TextAsset TA = loader.ExtracT<TextAsset> ("achieve_info");
		Dictionary<string, Dictionary<string, string>> achieveList = new Dictionary<string, Dictionary<string, string>>();
		// Read failures inside LoadBytes are logged there, so a bad asset leaves fewer rows here
		// instead of raising an exception.
		GameData.LoadBytes(TA, "achieve_info_no", ref achieveList);

		foreach (Dictionary<string, string> row in achieveList.Values) {
			// Rows whose status is "D" are skipped. Every row needs a status column, because
			// GetValue returns null for a missing one.
			if (GameData.GetValue(row, "status").Equals("D"))
			{
				continue;
			}
			DataFormAchieve format = new DataFormAchieve();
			format.infoNo = GameData.GetInt(row, "achieve_info_no");
			format.type = GameData.GetInt(row, "achieve_type");
			format.questType = GameData.GetInt(row, "quest_type");
			format.icon = GameData.GetValue(row, "achieve_icon");
			// Name and description ids are turned into text at load time through DataString.Get.
			// The server string table must be loaded first for translated text to be stored;
			// otherwise the ids themselves are stored.
			format.name = DataString.Get(GameData.GetValue(row, "name_id"));
			format.desc = DataString.Get(GameData.GetValue(row, "desc"));
			format.needCnt = GameData.GetInt(row, "achieve_need_cnt");
			format.eventType = GameData.GetInt(row, "event");
			format.itemInfoNo = GameData.GetInt(row, "achieve_item_info_no");
			format.itemCnt = GameData.GetInt(row, "achieve_item_info_cnt");

			mData.Add(format);
		}

		// Subscribers are notified after every row has been added, and true is returned however
		// many rows were read.
		CompleteLoad();
		return true;
	}      
}
