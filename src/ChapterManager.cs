/*
 * Coordinates the full-screen battle panels and the dim background behind them. The panels cover
 * stage start, the class-start variant, clear, game over, hero level up, skill and mercenary
 * reward. Most Run methods pause the timer's chapter counting, fade in the background through
 * OnBg, record the state and run the panel. Start wires every panel's onComplete to
 * OnFinishedChapter, which hides the panel and sets the state back to STAY. The timer resumes and
 * the background fades out only through OffBg. OffBg is public, and OnFinishedChapter calls it
 * only for the skill panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChapterManager : MonoBehaviour {

	public enum STATE
	{
		STAY,				//기본상태
		START,				//스테이지 시작할 때
        CLEAR,              //스테이지 클리어함
        GAME_OVER,          //네 캐릭터가 다 사망함
		WAVE_CLEAR,			//주기 클리어함
		HERO_LV_UP,			//영웅 레벨이 올라감
        SKILL,              //스킬이 추가됨
        REWARD_MER,         //용병포상
	}

	[HideInInspector]
	public STATE _CURRENT_STATE;
	public BattleMain _main;
    public ETweenBox chapterClear;
    public ETweenBox chapterFail;
    public ChapterFormSkill chapterSkill;
    public ChapterFormStart chapterStart;
    public ChapterFormWaveClear chapterWaveClear;
	public ChapterFormHeroLvUp chapterHeroLvUp;
    public ChapterFormRewardMer chapterRewardMer;
	public ChapterFormStarCls chapterStarCls;
	public GameObject actorInfoboxs;
	public GameObject itemButtons;
    public UISlicedSprite bg;
    /// <summary>
    /// The tween currently driving the background's alpha. It is stopped and reset before a new
    /// fade starts, and cleared once a fade-out finishes.
    /// </summary>
    private TweenAlpha _bgTween;
    /// <summary>
    /// Makes OnBg and OffBg ignore repeated opens or closes. For example, a second Run while the
    /// background is open does not restart the fade.
    /// </summary>
    private bool _isBgOpend = false;

    public STATE CURRENT_STATE {
        get { return _CURRENT_STATE; }
    }

    void Start()
    {
		
		// The info boxes and item buttons start invisible; OffBg is what fades them up to 1.
		actorInfoboxs.GetComponent<UIPanel> ().alpha = 0;
		itemButtons.GetComponent<UIPanel> ().alpha = 0;

        chapterClear.onComplete = OnFinishedChapter;
        chapterFail.onComplete = OnFinishedChapter;
        chapterSkill.onComplete = OnFinishedChapter;
        chapterStart.onComplete = OnFinishedChapter;
		chapterStarCls.onComplete = OnFinishedChapter;
        chapterWaveClear.onComplete = OnFinishedChapter;
		chapterHeroLvUp.onComplete = OnFinishedChapter;
        chapterRewardMer.onComplete = OnFinishedChapter;
    }

    public void RunStartChapter(Dictionary<int, ItemInfo> items, int time, string leaderAvaid, SkillInfo leaderSkill, string friendAvaid, SkillInfo friendSkill)
    {
        _main.battleTime.PauseTimeCountByChapter();
        OnBg();
		_CURRENT_STATE = STATE.START;
        chapterStart.Run(items,time,leaderAvaid,leaderSkill,friendAvaid,friendSkill);
    }
	
	/// <summary>
	/// Unlike most Run methods, this does not pause the timer's chapter counting, although OffBg
	/// will still resume it.
	/// </summary>
	public void RunStartClsChapter(HeroInfo hero, int myBp, HeroInfo enemy, int enemyBp)
	{
		OnBg();
		_CURRENT_STATE = STATE.START;
		chapterStarCls.Run(hero,myBp,enemy,enemyBp);
	}

    public void RunClearChapter()
    {
        _main.battleTime.PauseTimeCountByChapter();
        OnBg();
		_CURRENT_STATE = STATE.CLEAR;
		chapterClear.Run();
    }

    public void RunGameOverChapter()
    {
        _main.battleTime.PauseTimeCountByChapter();
        OnBg();
        _CURRENT_STATE = STATE.GAME_OVER;
        chapterFail.Run();
    }

    public void RunWaveClear(ItemInfo item,int exp_,int gold_)
    {
        _main.battleTime.PauseTimeCountByChapter();
        OnBg();
		_CURRENT_STATE = STATE.WAVE_CLEAR;
        _CURRENT_STATE = STATE.STAY;
    }
    
    public void RunHeroLvUp(string avaid, string name, int lv)
    {
        ESoundManager.Instance.Play("event_14");

        _main.battleTime.PauseTimeCountByChapter();
        OnBg();
        _CURRENT_STATE = STATE.HERO_LV_UP;
		chapterHeroLvUp.Run(avaid, name, lv);
    }

    public void RunSkill(int heroInfoNo)
    {
        OnBg();
        _CURRENT_STATE = STATE.SKILL;
		chapterSkill.Run(heroInfoNo);
    }

    public void RunRewardMer(MercenaryInfo mer)
    {
        // A null mercenary returns before any sound, timer pause or background change.
        if (mer == null)
        {
            return;
        }
        ESoundManager.Instance.Play("event_14");

        _main.battleTime.PauseTimeCountByChapter();
        OnBg();
        _CURRENT_STATE = STATE.REWARD_MER;
        chapterRewardMer.Run(mer);
    }

    private string getNoName1(int value)
    {
        // Keeps the tens digit. For example, 37 becomes 3 and yields
        // "battle_info_start_wave_count0" + 3.
        value = (int)Math.Floor(value / 10f);
        return "battle_info_start_wave_count0" + value;
    }
    private string getNoName2(int value)
    {
        if (value < 10)
        {
            return "battle_info_start_wave_count0" + value;
        }
        else
        {
            // For values of 10 or more, takes the second character of the decimal text. For
            // example, 37 gives "7" and 123 gives "2".
            return "battle_info_start_wave_count0" + value.ToString().Substring(1, 1);
        }
    }

    private void OnBg()
    {
        if (_isBgOpend)
        {
            return;
        }
        _isBgOpend = true;
		
        _main.topInfoWindow.Close();
		TweenAlpha.Begin (actorInfoboxs, 0.3f, 0f);
		TweenAlpha.Begin (itemButtons, 0.3f, 0f);
        if (_bgTween != null)
        {
            _bgTween.enabled = false;
            _bgTween.Reset();
        }
        bg.gameObject.SetActive(true);
        // Alpha is reset to 0 so the fade to 0.5 always starts from transparent, even if a
        // fade-out was cut short.
        bg.alpha = 0f;
        _bgTween = TweenAlpha.Begin(bg.gameObject, 0.3f, 0.5f);
    }

    public void OffBg()
    {
        if (!_isBgOpend)
        {
            return;
        }
        _main.battleTime.ResumeTimeCountByChapter();
        _isBgOpend = false;
		TweenAlpha.Begin (actorInfoboxs, 0.3f, 1f);
		TweenAlpha.Begin (itemButtons, 0.3f, 1f);

        if (_bgTween != null)
        {
            _bgTween.enabled = false;
            _bgTween.Reset();
        }
        _bgTween = TweenAlpha.Begin(bg.gameObject, 0.3f, 0f);
        // The background object is deactivated only when the fade-out finishes, through
        // offBgActive.
        _bgTween.onFinished = offBgActive;
    }

    private void offBgActive(UITweener tween)
    {
        bg.gameObject.SetActive(false);
        _bgTween = null;
    }

    private void OnFinishedChapter(ETweenBox chapter)
    {
        // Only the skill panel closes the background itself.
        if (chapter == chapterSkill)
        {
            OffBg();
        }
        
        chapter.gameObject.SetActive(false);
        _CURRENT_STATE = STATE.STAY;
    }
}
