/*
 * Builds the tables that drive a step-by-step guided tutorial. Each of the three maker classes
 * fills a fixed-length ATContent array with one entry per step. A step names the scene level it
 * belongs to and holds ATSubContent actions: a button name to point at, a line of text, a wait, or
 * a callback run against the current SceneManager. A caller passes an array by ref to Make, which
 * replaces it with a new array of MAX_STEP entries and fills each slot through GetContentForm,
 * which allocates the sub-steps and stores the step at the given index. Make builds once per
 * instance; later calls return at once. ATDataMaker_Line drives its flow with numbered dialogues
 * and three generated battle sequences, while ATDataMaker_WD and ATDataMaker_ZQ build the same
 * thirteen steps, the first with text looked up by key and the second with text written inline.
 */
using System;
using System.Linq;
using UnityEngine;
using SELSALIX;

namespace FENVALIO
{
    /// <summary>
    /// Tutorial flow whose steps start numbered dialogues through DialogueManager instead of
    /// showing text lines, with three battles of three steps each built by SetBattleType between
    /// the village and shop steps.
    /// </summary>
    public class ATDataMaker_Line
    {
        /// <summary>
        /// Exact number of slots Make writes: twelve single steps plus three battles of three steps
        /// each, 12 + 9 = 21; Make compares its final index against this value.
        /// </summary>
        public const int MAX_STEP = 21 ;

        /// <summary>
        /// Set by the first Make call, so the table is built only once per instance.
        /// </summary>
        private bool _isMaked = false ;

        /// <summary>
        /// Selects the row of s_LoadStageNos and s_MerIdxsByType and the burning-mode duration in
        /// SetBattleType; the values 0 to 2 are used directly as array indices, so the member order
        /// must match the row order of both tables.
        /// </summary>
        enum tagBattleType
        {
            Normal,
            Elite,
            Boss
        } ;

        /// <summary>
        /// Creates a step with subStepCount default sub-steps, so callers can set fields on any sub
        /// index below that count without a null check, stores it at stepIndex in contents
        /// (replacing any earlier entry) and returns it for further setup.
        /// </summary>
        private ATContent GetContentForm( int stepIndex , int subStepCount , string sceneLevel , ATContent[] contents)
        {
            // A diagnostic only: the warning carries the scene level so the step that reached
            // MAX_STEP can be found, and execution goes on to the store below.
            if ( stepIndex >= MAX_STEP )
            {
                Debug.LogWarning("ATContent Array length Max over !! : " + sceneLevel );
            }

            ATContent temp = new ATContent();

            temp.subs = new ATSubContent[subStepCount];

            // Every slot is filled, so a sub-step that Make never touches is a default
            // ATSubContent rather than null.
            for(int i = 0; i < subStepCount; i ++) {
                temp.subs[i] = new ATSubContent();
            }

            // The step is stored before sceneLevel is set; the array holds the same object, so the
            // order of these two lines does not change the result.
            contents[stepIndex] = temp;
            temp.sceneLevel = sceneLevel;

            return temp;
        }

        /// <summary>
        /// Logs, then reports through the ATManager singleton's controller that the current content
        /// has completed.
        /// </summary>
        void  dialogueEnd( )
        {
            Debug.Log( "dialogueEnd " ) ;

            ATManager.getInstance( ).GetControler( ).OnCompleteContent( );
        }

		/// <summary>
		/// Load stage number per battle type, indexed by (int)tagBattleType: Normal takes 9990101,
		/// Elite 9990102 and Boss 9990103. SetBattleType passes the same value to the Field scene
		/// and to the battle step's loadStateNo.
		/// </summary>
		private static int[] s_LoadStageNos = new[] { 9990101, 9990102, 9990103 };

		/// <summary>
		/// One row of six ids per battle type, in the same index order as the enum; a 0 marks an
		/// empty column, and SetBattleType counts only entries above zero, so rows 0 and 2 give
		/// five units and row 1 gives three.
		/// </summary>
		private static readonly int[,] s_MerIdxsByType = new [,] {
                { 455003, 455001, 455005, 455004, 0, 455002 },
                { 455001, 456005, 455006, 0, 0, 0 },
                { 455007, 455001, 455005, 455004, 0, 455002 }
            };

        /// <summary>
        /// Appends three consecutive steps for one battle at conIndex and advances conIndex by
        /// three: a Field step that enters the battle, a one-sub battleMain step that creates the
        /// units, and a battleMain step that prompts each unit's skill. On return con refers to the
        /// last of the three steps.
        /// </summary>
        void SetBattleType( ref ATContent con , ref int conIndex , ref ATContent[] contents, tagBattleType type)
        {
            int btlBtnCount = 0;
            // Read once here and captured by the Field callback, so the tutorial state and the
            // battle step's loadStateNo use the same number.
            int current_loadStageNo = s_LoadStageNos[(int)type];
			// A new array on each call: the MakeTutorialMer callback captures it, so each battle's
			// callback keeps its own row of ids instead of sharing one buffer.
			int[] current_merIdx = new int[6];
            // Copies the type's row; GetLength(1) is the column count, six, which matches the size
            // of current_merIdx.
            for (int i = 0; i < s_MerIdxsByType.GetLength(1); ++i)
                current_merIdx[i] = s_MerIdxsByType[(int)type, i];
            
            // Ten sub-steps are allocated for the Field step but only subs 0 to 2 are configured;
            // the rest keep their defaults.
            con = GetContentForm( conIndex ++ , 10 , "Field" , contents );
            con.subs[0].at_button =  "AT_btn1" ;
            con.subs[0].autoComplete = true;
            con.subs[1].at_button =  "AT_battleJoin" ;
            con.subs[1].autoComplete = true;
            con.subs[2].autoComplete = true;
            // The cast to Field throws InvalidCastException if the scene passed in is not a Field;
            // the stage number is set on the scene before GoBattleWithCheck is asked to start the
            // battle.
            con.subs[2].function = (SceneManager scene) =>
            {
                Field field_scene = (Field)scene;

                field_scene.setToturialState( current_loadStageNo );
                field_scene.GoBattleWithCheck( true );
            };

            btlBtnCount = 0;

            // One sub-step only; it carries the load stage number and passes the type's id row to
            // MakeTutorialMer.
            con = GetContentForm( conIndex ++ , 1 , "battleMain" , contents );
            con.ignoreStepSave = true;
            con.needBattleAutoPlacement = true;
            con.loadStateNo = current_loadStageNo;
            // btlBtnCount is 0 here, so this is sub 0, the same sub marked autoComplete below.
            con.subs[btlBtnCount].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.MakeTutorialMer(current_merIdx);
            };

            con.subs[0].autoComplete = true;


            // Thirty sub-steps leave room for six fixed subs plus three per unit; with six columns
            // per row, at most 4 + 3 * 6 + 2 = 24 are used.
            con = GetContentForm( conIndex ++ , 30 , "battleMain" , contents );

            btlBtnCount = 0;

            // Sub 0 releases every screen lock, turns burning mode off and calls FullSp before any
            // skill prompt, then completes by itself.
            con.subs[btlBtnCount].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                Debug.LogWarning( "===============> tuto forcefully ScreenLock UnLockAll " );

                ScreenLock.Instance.UnLockAll();

                battle_scene.OffBurningMode();
                battle_scene.FullSp();
            };

            con.subs[btlBtnCount].autoComplete = true;

            btlBtnCount ++;

            // Subs 1 and 2 point at the first actor box and its skill icon, and sub 3 is a bare
            // auto-complete sub before the per-unit prompts begin at sub 4.
            con.subs[btlBtnCount].at_button = "0 AT_actorInfoBox" ;

            btlBtnCount ++;

            con.subs[btlBtnCount].at_button = "AT_baatle_skill_icon0" ;

            btlBtnCount++;

            con.subs[btlBtnCount].autoComplete = true;

            btlBtnCount ++;

            // Counts the non-zero ids in the row. The zeros need not sit at the end (rows 0 and 2
            // have theirs in column 4), so it is the count, not the positions, that sets how many
            // prompt groups follow; row 0 gives 5.
            int mersLength = current_merIdx.ToList().Count(obj => obj > 0);

            // Each unit adds three subs: its numbered actor box, the skill icon and an
            // auto-complete. For Normal, with 5 units, the loop fills subs 4 to 18 and leaves
            // btlBtnCount at 19.
            for (int i = 0 ; i < mersLength ; ++i )
            {
                // i + 1 makes the generated labels run "actorInfoBox 1", "actorInfoBox 2" and so
                // on.
                string at_strs_0 = string.Format( "actorInfoBox {0}" , i + 1 );
                string at_strs_1 = "AT_baatle_skill_icon0" ;

                con.subs[btlBtnCount].at_button = at_strs_0;
                btlBtnCount ++;
                con.subs[btlBtnCount].at_button = at_strs_1;
                btlBtnCount ++;
                con.subs[btlBtnCount].autoComplete = true;
                btlBtnCount ++;
            }
            // For Normal this is sub 19 and the burning-mode sub below is sub 20, so 21 of the 30
            // subs are set; for Elite, with 3 units, they are subs 13 and 14.
            con.subs[btlBtnCount].autoComplete = true;
            btlBtnCount ++;
            // Only the duration given to OnTutoBurningMode depends on the type: 60 for Normal, 1
            // for Elite, 10 for Boss. btlBtnCount is not advanced after this sub, so it is the
            // last one set.
            if ( type == tagBattleType.Normal)
            {
                con.subs[btlBtnCount].function = (SceneManager scene) =>
                {
                    BattleMain battle_scene = (BattleMain)scene;

                    battle_scene.OnTutoBurningMode( 60.0f );
                };
                con.subs[btlBtnCount].autoComplete = true;
            }
            else if ( type == tagBattleType.Elite )
            {
                con.subs[btlBtnCount].function = (SceneManager scene) =>
                {
                    BattleMain battle_scene = (BattleMain)scene;

                    battle_scene.OnTutoBurningMode( 1.0f );
                };
                con.subs[btlBtnCount].autoComplete = true;
            }
            else if ( type == tagBattleType.Boss )
            {
                con.subs[btlBtnCount].function = (SceneManager scene) =>
                {
                    BattleMain battle_scene = (BattleMain)scene;

                    battle_scene.OnTutoBurningMode( 10.0f );
                };
                con.subs[btlBtnCount].autoComplete = true;
            }
        }

        /// <summary>
        /// Fills the new table in order, with contentsIndex as the next free slot. Each
        /// SetBattleType call advances that index by three, so the block markers count phases, not
        /// slots: the block marked 1 lands in slot 4, and the one marked 11 in slot 20.
        /// </summary>
        public void Make(ref ATContent[] contents)
        {
            // A repeated call returns without assigning contents, so the caller keeps whatever
            // array it passed in.
            if ( _isMaked )
                return;

            _isMaked = true;

            // Assigning through the ref parameter is what hands the new table back to the caller.
            contents = new ATContent[ MAX_STEP ];

            ATContent contentTemp;
            int contentsIndex = 0 ;
            // Every dialogue in this flow starts with this run type; each lambda below captures
            // it.
            DialogueManager.RunDataType baseDataType = DialogueManager.RunDataType.TUTORIAL_DIALOGUE;

            // 0 ==
            contentTemp = GetContentForm( contentsIndex ++ , 2, "village" , contents );

            // Sub 0 starts dialogue 1 and is marked wait; sub 1 calls TutoCustomFunc0 on the
            // SceneManager found with FindObjectOfType rather than on the scene argument, and
            // completes by itself.
            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 1 , baseDataType ,null );
            };
            contentTemp.subs[0].wait = true;
            contentTemp.subs[1].function = (SceneManager scene) =>
            {
                SceneManager mgr = SceneManager.FindObjectOfType< SceneManager >();
                mgr.TutoCustomFunc0();
            };

            contentTemp.subs[1].autoComplete = true;

            // The Normal battle fills slots 1 to 3 and leaves contentsIndex at 4; contentTemp
            // refers to slot 3 until it is reassigned.
            SetBattleType(ref contentTemp, ref contentsIndex, ref contents, tagBattleType.Normal );

            // 1 ==
            contentTemp = GetContentForm( contentsIndex ++ , 3 , "village" , contents );
            // Slot 4: dialogue 2, then the inn button, then an auto-complete sub.
            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 2 , baseDataType , null );
            };
            contentTemp.subs[0].wait = true ;
            contentTemp.subs[1].at_button = "AT vbutton Button_inn";
            contentTemp.subs[2].autoComplete = true;

            // 2 ==
            contentTemp = GetContentForm( contentsIndex ++ , 10 , "inn" , contents );
            // Slot 5 carries two unit ids and a gold amount of 5 as needMons and needGold; all ten
            // subs, 0 to 9, are configured below.
            contentTemp.needMons = new int[]{29801,53005};
            contentTemp.needGold = 5;

            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 3 ,  baseDataType , null );
            };
            contentTemp.subs[0].wait = true ;
            contentTemp.subs[1].at_button = "AT_merSlot29801";
            contentTemp.subs[2].at_button = "AT_Button_levelup_up";
            contentTemp.subs[3].at_button = "AT_merSlotlv53005";
            contentTemp.subs[4].at_button = "AT_Button_levelup";
            contentTemp.subs[5].at_button = "AT_popup_ok";
            contentTemp.subs[5].increaseContentIndex = true;
            contentTemp.subs[6].wait = true;
            contentTemp.subs[6].OffBg = true;


            // A second dialogue, number 4, starts later in the same inn step, after the level-up
            // confirmation and the OffBg wait.
            contentTemp.subs[7].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 4 ,  baseDataType , null );
            };
            contentTemp.subs[7].wait = true ;
            contentTemp.subs[8].at_button = "AT_merlvAniButton_ok";
            contentTemp.subs[9].autoComplete = true;

            // 3 ==
            contentTemp = GetContentForm( contentsIndex ++ , 2, "village" , contents );

            // Slot 6 repeats the slot 0 pattern with dialogue 5 and leads into the Elite battle.
            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 5 , baseDataType ,null );
            };
            contentTemp.subs[0].wait = true;
            contentTemp.subs[1].function = (SceneManager scene) =>
            {
                SceneManager mgr = SceneManager.FindObjectOfType< SceneManager >();
                mgr.TutoCustomFunc0();
            };

            contentTemp.subs[1].autoComplete = true;

            // The Elite battle fills slots 7 to 9 and leaves contentsIndex at 10.
            SetBattleType(ref contentTemp, ref contentsIndex, ref contents, tagBattleType.Elite );

            // 4 ==
            contentTemp = GetContentForm( contentsIndex ++ , 3 , "village" , contents );
            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 6 , baseDataType , null );
            };
            contentTemp.subs[0].wait = true ;
            contentTemp.subs[1].at_button = "AT vbutton Button_inn";
            contentTemp.subs[2].autoComplete = true;

            // 5 ==
            contentTemp = GetContentForm( contentsIndex ++ , 9 , "inn" , contents );
            // Slot 11 carries two unit ids and 1500 gold; its nine subs, 0 to 8, are all set.
            contentTemp.needMons = new int[]{29801,22903};
            contentTemp.needGold = 1500;

            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 7 ,  baseDataType , null );
            };
            contentTemp.subs[0].wait = true ;
            contentTemp.subs[1].at_button = "AT_merSlot29801";
            contentTemp.subs[2].at_button = "AT_Button_evolution_up";
            contentTemp.subs[3].at_button = "AT_Button_evo";
            contentTemp.subs[4].at_button = "AT_popup_ok";
            contentTemp.subs[4].increaseContentIndex = true;
            // Sub 5 combines a 3.0 waitTouch with wait and OffBg after the confirmation popup.
            contentTemp.subs[5].waitTouch = 3.0f;
            contentTemp.subs[5].wait = true;
            contentTemp.subs[5].OffBg = true;
            contentTemp.subs[6].at_button = "AT_Button_evoComplete";
            contentTemp.subs[7].at_button = "AT_Button_evo_close";
            contentTemp.subs[8].autoComplete = true;


            // 6 ==
            contentTemp = GetContentForm( contentsIndex ++ , 2, "village" , contents );

            // Slot 12 starts dialogue 9; no step in this flow starts dialogue 8.
            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 9 , baseDataType ,null );
            };
            contentTemp.subs[0].wait = true;
            contentTemp.subs[1].function = (SceneManager scene) =>
            {
                SceneManager mgr = SceneManager.FindObjectOfType< SceneManager >();
                mgr.TutoCustomFunc0();
            };

            contentTemp.subs[1].autoComplete = true;

            // The Boss battle fills slots 13 to 15 and leaves contentsIndex at 16.
            SetBattleType(ref contentTemp, ref contentsIndex, ref contents, tagBattleType.Boss );

            // 7 ==
            contentTemp = GetContentForm( contentsIndex ++ , 3 , "village" , contents );
            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 10 , baseDataType , null );
            };
            contentTemp.subs[0].wait = true ;
            // This button name has no "AT " prefix, unlike the inn button names; at_button values
            // are stored exactly as written.
            contentTemp.subs[1].at_button = "vbutton Button_mershop";
            contentTemp.subs[2].autoComplete = true;

            // 8 ==
            contentTemp = GetContentForm( contentsIndex ++ , 4 , "MerShop" , contents );
            // Slot 17: sub 0 starts dialogue 11 with a 1.0 waitTouch and a wait.
            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 11 , baseDataType ,null );
            };

            contentTemp.subs[0].waitTouch = 1.0f ;
            contentTemp.subs[0].wait = true ;
            contentTemp.subs[1].at_button = "Button_rare_normal";
            // Sub 2 has no button or callback; it carries only a 7.0 waitTouch and
            // increaseContentIndex.
            contentTemp.subs[2].waitTouch = 7.0f ;
            contentTemp.subs[2].increaseContentIndex = true;

            contentTemp.subs[3].autoComplete = true;

            // 9 == 
            contentTemp = GetContentForm( contentsIndex ++ , 4 , "MerShop" , contents );
            // Slot 18 is marked skipIfAlone, as the last slot is.
            contentTemp.skipIfAlone = true;

            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 12 ,  baseDataType , null );
            };
            contentTemp.subs[0].wait = true ;
            contentTemp.subs[1].at_button = "Button_rare_close";
            contentTemp.subs[2].at_button = "6 exit_Button";
            contentTemp.subs[3].autoComplete = true;

            // 10 ==
            contentTemp = GetContentForm( contentsIndex ++ , 2, "village" , contents );

            // Slot 19 repeats the dialogue and TutoCustomFunc0 pattern with dialogue 13.
            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                DialogueManager.instance.BeginTuto( 13 , baseDataType ,null );
            };
            contentTemp.subs[0].wait = true;
            contentTemp.subs[1].function = (SceneManager scene) =>
            {
                SceneManager mgr = SceneManager.FindObjectOfType< SceneManager >();
                mgr.TutoCustomFunc0();
            };

            contentTemp.subs[1].autoComplete = true;

            // 11 == 
            contentTemp = GetContentForm( contentsIndex ++ , 1 , "Field" , contents );
            // Slot 20, the last: fixed field, world and special field numbers are written into
            // FieldData before TutoCustomFunc1 is called, so they are in place when it runs.
            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                FieldData.lastFieldNo = 101;
                FieldData.lastWorldNo = 1;
                FieldData.lastSpecialFieldNo = 0;

                SceneManager mgr = SceneManager.FindObjectOfType< SceneManager >();
                mgr.TutoCustomFunc1();

                // gameinfo 가 객체가 아니기 때문에 여기 적는다
                GameInfo.mStartShowHelper = true;
            };

            contentTemp.subs[0].autoComplete = true;
            contentTemp.skipIfAlone = true;
            // In each maker in this file the last step is the one that sets needCompleteEvent,
            // always together with skipIfAlone.
            contentTemp.needCompleteEvent = true;

            // After the last step contentsIndex should equal 21; a mismatch only logs an error and
            // does not throw or trim the array.
            if ( contentsIndex != ATDataMaker_Line.MAX_STEP )
            {
                Debug.LogError( "MAX_STEP :" + ATDataMaker_Line.MAX_STEP + "=====================> Not Matched Max Content Index :" + contentsIndex );
            }
        }
    };


	/// <summary>
	/// Thirteen-step flow with fixed slot numbers and text looked up by key through DataString; its
	/// battle is built inline as a single battleMain step instead of through SetBattleType.
	/// </summary>
	public class ATDataMaker_WD
    {
        /// <summary>
        /// Slots 0 to 12 are each written once by literal index; the inn step in slot 7 also uses
        /// this constant as its sub count.
        /// </summary>
        public const int MAX_STEP = 13 ;

        private bool _isMaked = false ;

        /// <summary>
        /// Same as the Line maker's helper, but with no warning before the array store.
        /// </summary>
        private ATContent GetContentForm( int stepIndex , int subStepCount , string sceneLevel , ATContent[] contents)
        {
            ATContent temp = new ATContent();

            temp.subs = new ATSubContent[subStepCount];

            for(int i = 0; i < subStepCount; i ++) {
                temp.subs[i] = new ATSubContent();
            }

            contents[stepIndex] = temp;
            temp.sceneLevel = sceneLevel;

            return temp;
        }

        /// <summary>
        /// Slots are given by literal index, so the order of the blocks below does not affect where
        /// each step lands.
        /// </summary>
        public void Make(ref ATContent[] contents)
        {
            if ( _isMaked )
                return;

            _isMaked = true;

            contents = new ATContent[ MAX_STEP ];

            ATContent contentTemp;

            // 0 ==
            contentTemp = GetContentForm( 0 , 3 , "village" , contents );

            // DataString.Get runs while Make builds the table, so each text is looked up once and
            // stored as a string.
            contentTemp.subs[0].text = DataString.Get( "tuto_000" );

            contentTemp.subs[1].text = DataString.Get( "tuto_001" );
            contentTemp.subs[1].at_button = "AT_battle";
            contentTemp.subs[2].autoComplete = true;

            // 1 ==
            contentTemp = GetContentForm( 1, 3 , "Field" , contents );
            contentTemp.subs[0].at_button = "AT_btn1";
            contentTemp.subs[1].at_button = "AT_battleJoin";
            contentTemp.subs[2].autoComplete = true;

			// Sub 2 is both the auto-complete sub and the callback that enters the battle; unlike
			// SetBattleType, no tutorial stage number is set before GoBattleWithCheck.
			contentTemp.subs[2].function = (SceneManager scene) => {

					Field field_scene = (Field)scene;
					field_scene.GoBattleWithCheck(true);

				} ;

            // 2 ==
            contentTemp = GetContentForm( 2 , 8 , "battleMain" , contents );
            // Eight subs walk through one skill and the burst skill inside a single step.
            contentTemp.ignoreStepSave = true;
            contentTemp.needBattleAutoPlacement = true;

            contentTemp.subs[0].text = DataString.Get( "tuto_002" );
            // Sub 0 freezes the battle by setting the pause flag and pausing the battle timer, and
            // turns burning mode off before the first prompt; sub 3 clears the flag and resumes
            // the timer.
            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.pause = true;
                battle_scene.battleTime.PauseTime();

                battle_scene.OffBurningMode();
            };

            contentTemp.subs[1].text = DataString.Get( "tuto_003" );
            contentTemp.subs[1].at_button = "0 AT_actorInfoBox" ;
            // MakeHeroSp is called on the same sub that points at the first actor box.
            contentTemp.subs[1].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.MakeHeroSp();
            };

            contentTemp.subs[2].at_button = "AT_baatle_skill_icon0" ;
            contentTemp.subs[3].autoComplete = true;
            contentTemp.subs[3].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.pause = false;
                battle_scene.battleTime.ResumeTime();
            };
            contentTemp.subs[4].wait = true;
            // The second freeze uses PauseTimeIgnoreTimeScale instead of PauseTime. Sub 6 keeps
            // the pause flag set while it turns burst mode on, and sub 7 clears the flag, turns
            // burst mode off and calls MakeHelpMer4AT.
            contentTemp.subs[5].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.pause = true;
                battle_scene.battleTime.PauseTimeIgnoreTimeScale( );

            };
            contentTemp.subs[5].text = DataString.Get( "tuto_004" );

            contentTemp.subs[6].text = DataString.Get( "tuto_005" );
            contentTemp.subs[6].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.pause = true;
				
				battle_scene.OnBurstMode( true );
            };
            contentTemp.subs[7].autoComplete = true;
            contentTemp.subs[7].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.pause = false;
                battle_scene.OnBurstMode( false );

                battle_scene.MakeHelpMer4AT();
            };

            // 3 == 
            contentTemp = GetContentForm( 3 , 3 , "battleResult" , contents );
            // Result screen step: two buttons, each with its own text, then an auto-complete sub;
            // it is marked skipIfAlone.
            contentTemp.skipIfAlone = true;
            contentTemp.subs[0].text = DataString.Get( "tuto_006" );
            contentTemp.subs[0].at_button = "AT_Button_next" ;
            contentTemp.subs[1].text = DataString.Get( "tuto_007" );
            contentTemp.subs[1].at_button = "AT_Button_close";
            contentTemp.subs[2].autoComplete = true;

            // 4 ==
            contentTemp = GetContentForm( 4 , 3 , "village" , contents );
            contentTemp.subs[0].text = DataString.Get( "tuto_008" );
            contentTemp.subs[1].at_button = "AT_button_Hero";
            contentTemp.subs[2].autoComplete = true;

            // 5 == 
            contentTemp = GetContentForm( 5 , 10 , "heroSelect" , contents );
            // The hero upgrade step carries one item id as needItems and walks through ten subs,
            // from stat-up to the exit button.
            contentTemp.needItems = new int[]{90001};
            contentTemp.subs[0].text = DataString.Get( "tuto_009" );
            contentTemp.subs[1].at_button = "AT_button_statup";
            contentTemp.subs[2].at_button = "AT_itemSlot0";
            contentTemp.subs[3].at_button = "AT_Button_itemUse";
            contentTemp.subs[4].at_button = "AT_popup_ok";
            contentTemp.subs[5].at_button = "AT_button_itemused";
            contentTemp.subs[6].at_button = "AT_Button_itemClose";
            contentTemp.subs[7].text = DataString.Get( "tuto_010" );
            contentTemp.subs[8].at_button = "AT 6 exit_Button";

            contentTemp.subs[9].autoComplete = true;


            // 6 == 
            contentTemp = GetContentForm( 6 , 3 , "village" , contents );
            // Slots 6 and 7 carry the same item id, unit id and gold amount, so both the village
            // lead-in and the inn step hold them.
            contentTemp.needItems = new int[]{80501};
            contentTemp.needMons = new int[]{411301};
            contentTemp.needGold = 1500;

            contentTemp.subs[0].text = DataString.Get( "tuto_011" );
            // Sub 0 sets a 0.4 waitTouch next to its text.
            contentTemp.subs[0].waitTouch = 0.4f ;
            contentTemp.subs[1].text = DataString.Get( "tuto_012" );
            contentTemp.subs[1].at_button = "AT vbutton Button_inn";
            contentTemp.subs[2].autoComplete = true;

            // 7 ==
            contentTemp = GetContentForm( 7 , MAX_STEP , "inn" , contents );
            // This step's sub count is MAX_STEP, 13, which equals the thirteen subs 0 to 12 set
            // below; changing MAX_STEP resizes this step too.
            contentTemp.needItems = new int[]{80501};
            contentTemp.needMons = new int[]{411301};
            contentTemp.needGold = 1500;

            contentTemp.subs[0].text = DataString.Get( "tuto_014" );
            contentTemp.subs[1].text = DataString.Get( "tuto_015" );
            contentTemp.subs[2].at_button = "AT_merSlot411301";
            contentTemp.subs[3].at_button = "AT_Button_levelup_up";
            contentTemp.subs[4].text = DataString.Get( "tuto_016" );
            contentTemp.subs[5].text = DataString.Get( "tuto_017" );
            contentTemp.subs[6].at_button = "AT_merlvupSlot0";
            contentTemp.subs[7].at_button = "AT_Button_levelup";
            contentTemp.subs[8].at_button = "AT_popup_ok";
            contentTemp.subs[8].increaseContentIndex = true;
            contentTemp.subs[9].wait = true;
            contentTemp.subs[9].OffBg = true;
            contentTemp.subs[10].at_button = "AT_merlvAniButton_ok";
            contentTemp.subs[11].at_button = "AT_Button_levelupClose";
            contentTemp.subs[12].autoComplete = true;

            // 8 == evolution
            contentTemp = GetContentForm( 8 , 10 , "inn" , contents );
            // The evolution step carries the base unit id and a second unit id with 1500 gold; ten
            // subs run from the slot button to the exit button.
            contentTemp.needMons = new int[]{411301,52302};
            contentTemp.needGold = 1500;

            contentTemp.subs[0].text = DataString.Get( "tuto_020" );
            contentTemp.subs[1].at_button = "AT_merSlot411301";
            contentTemp.subs[2].at_button = "AT_Button_evolution_up";
            contentTemp.subs[3].at_button = "tAT_merSlot52302";
            contentTemp.subs[4].at_button = "Button_use";
            contentTemp.subs[5].at_button = "AT_popup_ok";
            contentTemp.subs[5].increaseContentIndex = true;
            contentTemp.subs[6].wait = true;
            contentTemp.subs[6].OffBg = true;
            contentTemp.subs[7].at_button = "AT_merlvAniButton_ok";
            contentTemp.subs[8].at_button = "6 exit_Button";
            contentTemp.subs[9].autoComplete = true;

            // 9 ==
            contentTemp = GetContentForm( 9 , 3 , "village" , contents );
            contentTemp.subs[0].text = DataString.Get( "tuto_021" );
            contentTemp.subs[1].at_button = "vbutton Button_mershop";
            contentTemp.subs[2].autoComplete = true;

            // 10 == 
            contentTemp = GetContentForm( 10 , 4 , "MerShop" , contents );
            // Both MerShop slots, 10 and 11, are marked skipIfAlone.
            contentTemp.skipIfAlone = true;

            contentTemp.subs[0].text = DataString.Get( "tuto_022" );
            contentTemp.subs[1].at_button = "Button_rare_normal";
            contentTemp.subs[2].at_button = "AT_popup_ok";
            contentTemp.subs[3].autoComplete = true;

            // 11 == 
            contentTemp = GetContentForm( 11 , 4 , "MerShop" , contents );
            contentTemp.skipIfAlone = true;

            contentTemp.subs[0].text = DataString.Get( "tuto_023" );
            contentTemp.subs[1].at_button = "Button_rare_close";
            contentTemp.subs[2].at_button = "6 exit_Button";
            contentTemp.subs[3].autoComplete = true;

            // 12 == 
            contentTemp = GetContentForm( 12 , 3 , "village" , contents );
            // The closing step sets skipIfAlone and needCompleteEvent and shows two texts before
            // its auto-complete sub.
            contentTemp.skipIfAlone = true;
            contentTemp.needCompleteEvent = true;

            contentTemp.subs[0].text = DataString.Get( "tuto_024" );
            contentTemp.subs[1].text = DataString.Get( "tuto_025" );
            contentTemp.subs[2].autoComplete = true;
        }
    };

    /// <summary>
    /// Same thirteen steps, scene levels, buttons and callbacks as ATDataMaker_WD, with the text
    /// written inline in English; slots 6 and 7 use item id 80502 where ATDataMaker_WD uses 80501.
    /// </summary>
    public class ATDataMaker_ZQ
    {
        /// <summary>
        /// Slots 0 to 12 are written by literal index; slot 7 also uses this constant as its sub
        /// count.
        /// </summary>
        public const int MAX_STEP = 13 ;

        private bool _isMaked = false ;

        /// <summary>
        /// Allocates the step with default sub-steps and stores it at stepIndex, with no range
        /// warning.
        /// </summary>
        private ATContent GetContentForm( int stepIndex , int subStepCount , string sceneLevel , ATContent[] contents)
        {
            ATContent temp = new ATContent();

            temp.subs = new ATSubContent[subStepCount];

            for(int i = 0; i < subStepCount; i ++) {
                temp.subs[i] = new ATSubContent();
            }

            contents[stepIndex] = temp;
            temp.sceneLevel = sceneLevel;

            return temp;
        }

        /// <summary>
        /// Builds the table once per instance; a later call leaves the caller's array unassigned.
        /// </summary>
        public void Make(ref ATContent[] contents)
        {
            if ( _isMaked )
                return;

            _isMaked = true;

            contents = new ATContent[ MAX_STEP ];

            ATContent contentTemp;

            // 0 ==
            contentTemp = GetContentForm( 0 , 3 , "village" , contents );
            // The \n sequences are line breaks embedded in the stored strings.
            contentTemp.subs[0].text = "There you are! You were almost late\nto your first mission!";
            contentTemp.subs[1].text = "Let’s quickly move to the battlefield!";
            contentTemp.subs[1].at_button = "AT_battle";
            contentTemp.subs[2].autoComplete = true;
            // 1 == 
            contentTemp = GetContentForm( 1 , 3 , "Field" , contents );
            contentTemp.subs[0].at_button = "AT_btn1";
            contentTemp.subs[1].at_button = "AT_battleJoin";
            contentTemp.subs[2].autoComplete = true;
            // Sub 2 both completes by itself and enters the battle through GoBattleWithCheck, with
            // no tutorial stage number set first.
            contentTemp.subs[2].function = (SceneManager scene) =>
            {
                Field field_scene = (Field)scene;

                field_scene.GoBattleWithCheck( true );
            };

            // 2 ==
            contentTemp = GetContentForm( 2 , 8 , "battleMain" , contents );
            // The battle is one eight-sub step, built as in ATDataMaker_WD.
            contentTemp.ignoreStepSave = true;
            contentTemp.needBattleAutoPlacement = true;

            contentTemp.subs[0].text = "Battles are automatic, but \nYou’ll need to time the special \nskills yourself!";
            // Sub 0 sets the pause flag, pauses the battle timer and turns burning mode off; sub 3
            // undoes the pause and the timer.
            contentTemp.subs[0].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.pause = true;
                battle_scene.battleTime.PauseTime();

                battle_scene.OffBurningMode();
            };

            contentTemp.subs[1].text = "You can use your skills\nwhen the face is highlighted.";
            contentTemp.subs[1].at_button = "0 AT_actorInfoBox" ;
            contentTemp.subs[1].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.MakeHeroSp();
            };

            contentTemp.subs[2].at_button = "AT_baatle_skill_icon0" ;
            contentTemp.subs[3].autoComplete = true;
            contentTemp.subs[3].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.pause = false;
                battle_scene.battleTime.ResumeTime();

            };
            contentTemp.subs[4].wait = true;
            // The second freeze uses PauseTimeIgnoreTimeScale; sub 6 keeps the pause flag while
            // turning burst mode on, and sub 7 clears both and calls MakeHelpMer4AT.
            contentTemp.subs[5].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.pause = true;
                battle_scene.battleTime.PauseTimeIgnoreTimeScale( );

            };
            contentTemp.subs[5].text = "Oh no! More Slimes!\nBut, since you don’t have your squad yet, \nhere are some reinforcements!";
            contentTemp.subs[6].text = "Now let’s use the [Burst] skill.\nTap it when the word pops up!";
            contentTemp.subs[6].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.pause = true;

                battle_scene.OnBurstMode( true );
            };
            contentTemp.subs[7].autoComplete = true;
            contentTemp.subs[7].function = (SceneManager scene) =>
            {
                BattleMain battle_scene = (BattleMain)scene;

                battle_scene.pause = false;
                battle_scene.OnBurstMode( false );

                battle_scene.MakeHelpMer4AT();
            };

            // 3 == 
            contentTemp = GetContentForm( 3 , 3 , "battleResult" , contents );
            // Result screen step, marked skipIfAlone, with two buttons and an auto-complete sub.
            contentTemp.skipIfAlone = true;
            contentTemp.subs[0].text = "You get a Star if you finish the battle \nwith full ratings!";
            contentTemp.subs[0].at_button = "AT_Button_next" ;
            contentTemp.subs[1].text = "Great job! \nNow let’s go back to town.";
            contentTemp.subs[1].at_button = "AT_Button_close";
            contentTemp.subs[2].autoComplete = true;

            // 4 ==
            contentTemp = GetContentForm( 4 , 3 , "village" , contents );
            contentTemp.subs[0].text = "Now let’s learn how to \nstrengthen the hero.";
            contentTemp.subs[1].at_button = "AT_button_Hero";
            contentTemp.subs[2].autoComplete = true;

            // 5 == 
            contentTemp = GetContentForm( 5 , 10 , "heroSelect" , contents );
            contentTemp.needItems = new int[]{90001};
            contentTemp.subs[0].text = "You can use cards to enhance \nthe hero.";
            contentTemp.subs[1].at_button = "AT_button_statup";
            contentTemp.subs[2].at_button = "AT_itemSlot0";
            contentTemp.subs[3].at_button = "AT_Button_itemUse";
            contentTemp.subs[4].at_button = "AT_popup_ok";
            contentTemp.subs[5].at_button = "AT_button_itemused";
            contentTemp.subs[6].at_button = "AT_Button_itemClose";
            contentTemp.subs[7].text = "Now let’s level up your squadmates!";
            contentTemp.subs[8].at_button = "AT 6 exit_Button";
            contentTemp.subs[9].autoComplete = true;


            // 6 == 
            contentTemp = GetContentForm( 6 , 3 , "village" , contents );
            // Slots 6 and 7 carry the same item id, unit id and gold amount.
            contentTemp.needItems = new int[]{80502};
            contentTemp.needMons = new int[]{411301};
            contentTemp.needGold = 1500;

            contentTemp.subs[0].text = "You can level up mercs on the [Merc] menu.";
            contentTemp.subs[0].waitTouch = 0.4f ;
            contentTemp.subs[1].text = "Go to the [Merc] menu!";
            contentTemp.subs[1].at_button = "AT vbutton Button_inn";
            contentTemp.subs[2].autoComplete = true;

            // 7 ==
            contentTemp = GetContentForm( 7 , MAX_STEP , "inn" , contents );
            // The sub count here is MAX_STEP, 13, which equals the thirteen subs 0 to 12
            // configured below.
            contentTemp.needItems = new int[]{80502};
            contentTemp.needMons = new int[]{411301};
            contentTemp.needGold = 1500;

            contentTemp.subs[0].text = "You can see merc profile here. \nLet's learn how to level up mercs.";
            contentTemp.subs[1].text = "Let’s level up the Slime we just got.";
            contentTemp.subs[2].at_button = "AT_merSlot411301";
            contentTemp.subs[3].at_button = "AT_Button_levelup_up";
            contentTemp.subs[4].text = "Choose gems from the inventory. \nYou can use up to 6 gems at once.";
            contentTemp.subs[5].text = "Merc level up requires gems and gold.\nLet's try the Dull Black Gem.";
            contentTemp.subs[6].at_button = "AT_merlvupSlot0";
            contentTemp.subs[7].at_button = "AT_Button_levelup";
            contentTemp.subs[8].at_button = "AT_popup_ok";
            contentTemp.subs[8].increaseContentIndex = true;
            contentTemp.subs[9].wait = true;
            contentTemp.subs[9].OffBg = true;
            contentTemp.subs[10].at_button = "AT_merlvAniButton_ok";
            contentTemp.subs[11].at_button = "AT_Button_levelupClose";
            contentTemp.subs[12].autoComplete = true;

            // 8 ==
            contentTemp = GetContentForm( 8 , 10 , "inn" , contents );
            // The evolution step's ten subs run from the slot button to the exit button, with the
            // OffBg wait after the confirmation popup.
            contentTemp.needMons = new int[]{411301,52302};
            contentTemp.needGold = 1500;

            contentTemp.subs[0].text = "To evolve, gold, materials, and a\nMax level base unit is required.\nOur Slime isn't Maxed, but let’s Evolve it!";
            contentTemp.subs[1].at_button = "AT_merSlot411301";
            contentTemp.subs[2].at_button = "AT_Button_evolution_up";
            contentTemp.subs[3].at_button = "tAT_merSlot52302";
            contentTemp.subs[4].at_button = "Button_use";
            contentTemp.subs[5].at_button = "AT_popup_ok";
            contentTemp.subs[5].increaseContentIndex = true;
            contentTemp.subs[6].wait = true;
            contentTemp.subs[6].OffBg = true;
            contentTemp.subs[7].at_button = "AT_merlvAniButton_ok";
            contentTemp.subs[8].at_button = "6 exit_Button";
            contentTemp.subs[9].autoComplete = true;

            // 9 ==
            contentTemp = GetContentForm( 9 , 3 , "village" , contents );
            contentTemp.subs[0].text = "Now, let's go to Merc Recruit and get\nsomething better than a puny Slime. Time to test your luck!";
            contentTemp.subs[1].at_button = "vbutton Button_mershop";
            contentTemp.subs[2].autoComplete = true;

            // 10 == 
            contentTemp = GetContentForm( 10 , 4 , "MerShop" , contents );
            // Both MerShop slots, 10 and 11, are marked skipIfAlone.
            contentTemp.skipIfAlone = true;

            contentTemp.subs[0].text = "You can use Stars to recruit 3-6 star mercs. \nLet's give it a shot!";
            contentTemp.subs[1].at_button = "Button_rare_normal";
            contentTemp.subs[2].at_button = "AT_popup_ok";
            contentTemp.subs[3].autoComplete = true;

            // 11 == 
            contentTemp = GetContentForm( 11 , 4 , "MerShop" , contents );
            contentTemp.skipIfAlone = true;

            contentTemp.subs[0].text = "Wow, with the merc you just hired,\nbattles will be cakewalk! \nStar Recruiting is great, huh?";
            contentTemp.subs[1].at_button = "Button_rare_close";
            contentTemp.subs[2].at_button = "6 exit_Button";
            contentTemp.subs[3].autoComplete = true;

            // 12 == 
            contentTemp = GetContentForm( 12 , 3 , "village" , contents );
            // The closing step sets skipIfAlone and needCompleteEvent and shows two texts before
            // its auto-complete sub.
            contentTemp.skipIfAlone = true;
            contentTemp.needCompleteEvent = true;

            contentTemp.subs[0].text = "Well, now you’re ready to begin\nyour journey on your own!";
            contentTemp.subs[1].text = "I hope we'll meet again someday!\n\nTa-ta~";
            contentTemp.subs[2].autoComplete = true;
        }
    };
}
