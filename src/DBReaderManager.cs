/*
 * Loads every game data table from the "db" asset bundle in a fixed order. Prepare fills a queue
 * with one reader per table, most bound to a container on GameData.Instance, and resets the
 * counters. Load runs as a coroutine: it waits for the bundle, then dequeues and runs one reader
 * per frame while progress reports the percentage done. When the queue is empty the bundle is
 * unloaded and onLoadComplete is invoked. Prepare must run before Load, because Load reads _list
 * directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// DB를 읽는 관리자입니다.
public class DBReaderManager : MonoBehaviour
{
    public delegate void LoadComplete();
    public LoadComplete onLoadComplete;

    // 총갯수
    int _total;

    // 로드완료 된것
    int _readed;

    // 로드 리스트
    Queue<IDBReader> _list;

    public DBReaderManager() { }

    public void Prepare()
    {
        // Clearing the existing queue lets Prepare be called again, and any readers left from an
        // earlier call are dropped.
        if(_list != null)
        {
            _list.Clear();
        }
        else
        {
            _list = new Queue<IDBReader>();
        }

        GameData gmData = GameData.Instance;

        // DBReaderString is queued first, ahead of every reader here that calls DataString.Get.
        _list.Enqueue(new DBReaderString(null));
        _list.Enqueue(new DBReaderLevelUpExp(gmData.mLevelUpExp));
        _list.Enqueue(new DBReaderLevelUpParttern(gmData.mLevelUpParttern));
        _list.Enqueue(new DBReaderAdditive(gmData.mAdditives));
        _list.Enqueue(new DBReaderSkillUp(gmData.mSkillUp));
        _list.Enqueue(new DBReaderSkill(gmData.mSkills));
        _list.Enqueue(new DBReaderItem(gmData.mItems));
        _list.Enqueue(new DBReaderHeroSkill(gmData.mHeroSkills));
        _list.Enqueue(new DBReaderHero(gmData.mHeros));
        _list.Enqueue(new DBReaderMercSkill(gmData.mMercSkills));
        _list.Enqueue(new DBReaderMerc(gmData.mMercenaries));
        // Both readers target gmData.mMercenaries. DBReaderHugeBoss does not call Format, so its
        // boss rows are added after what DBReaderMerc loaded.
        _list.Enqueue(new DBReaderHugeBoss(gmData.mMercenaries));
        _list.Enqueue(new DBReaderWave(gmData.mWaves));
        _list.Enqueue(new DBReaderStage(gmData.mStages));
        _list.Enqueue(new DBReaderMercenaryEvo(gmData.mMerEvo));
        _list.Enqueue(new DBReaderField(gmData.mField));

        _list.Enqueue(new DBReaderSkillUpCost(gmData.mSkillUpCost));
        _list.Enqueue(new DBReaderAchieve(gmData.mAchieve));
        _list.Enqueue(new DBReaderMonBook(gmData.mMonBook));

        // The two bad-word readers get null and write to static arrays on DataBadWord instead of
        // mData.
        _list.Enqueue(new DBReaderBadWord(null));
        _list.Enqueue(new DBReaderBadRecommandWord(null));
        _list.Enqueue(new DBReaderTIP(null));
        _list.Enqueue(new DBReaderPPLMer(null));

        _list.Enqueue(new DBReaderWorldStory(gmData.mWorldStory));
        _list.Enqueue(new DBReaderCutscene(gmData.mCutscene));
        // DBReaderLangDialogue must stay ahead of DBReaderDialogue, which reads the id-to-textID
        // map from gmData.mLangDialogue while building its rows.
        _list.Enqueue(new DBReaderLangDialogue(gmData.mLangDialogue));
        _list.Enqueue(new DBReaderDialogue(gmData.mDialogue));

        //新的关卡对话数据读取
        _list.Enqueue(new DBReaderStageLangDialogue(gmData.mLangStageDialogue));
        _list.Enqueue(new DBReaderStageDialogueData(gmData.mStageDialogueData));
        _list.Enqueue(new DBReaderStageDialogueDataInfo(gmData.mStageDialogueInfo));

        _list.Enqueue(new DBReaderGuildLevelUpExp(gmData.mGuildLevelUpExp));
        _list.Enqueue(new DBReaderGuildBuff(gmData.mGuildBuff));
        _list.Enqueue(new DBReaderMonsterDictionary(gmData.mMonsterDictionary));

        _readed = 0;
        // _total is taken after all the enqueues, which gives 33 for the readers listed above.
        _total = _list.Count;
    }

    public int progress
    {
        get
        {
            if (_total == 0)
            {
                return 0;
            }
            else
            {
                // Integer math truncates: after 10 of 33 readers, 1000 / 33 gives 30. Multiplying
                // before dividing keeps small fractions from becoming 0.
                return 100 * _readed / _total;
            }
        }
    }

    public IEnumerator Load()
    {
        var db_loader = ABManager.Instans.GetLoader();

        yield return StartCoroutine(db_loader.LoadAsset("db"));

        // Polls once per frame until the bundle reports that loading is done.
        while (!db_loader.isDone)
        {
            yield return new WaitForSeconds(0f);
        }

        while (_list.Count > 0)
        {
            IDBReader _reader = _list.Dequeue();
            // Read runs synchronously; yielding its bool only makes Unity resume the coroutine on
            // the next frame, so one table is parsed per frame. The result is not inspected, so a
            // reader that returns false still counts toward progress.
            yield return _reader.Read(db_loader);
            ++_readed;
        }

        if (_list.Count == 0)
        {
            // onLoadComplete is invoked with no null check, so a handler must be assigned before
            // Load reaches this point.
            db_loader.Unload();
            onLoadComplete();
        }
    }
}
