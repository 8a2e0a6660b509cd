/*
 * Builds the mercenary table from the "mercenary_info" text asset. GameData.LoadBytes splits the
 * asset into one column-to-value map per row, and each row not marked "D" becomes a
 * DataFormMercenary added to mData. Read follows a fixed order: it checks mData, calls Format,
 * parses and adds the rows, then calls CompleteLoad. Every column is fetched by its name through
 * GameData.GetInt or GetValue, so a column renamed in the asset must also be renamed here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderMerc : DBReader<DataMercenary>
{
    public DBReaderMerc(DataMercenary data) : base(data)
    {
    }

    public override bool Read(ABManager.AssetLoader loader)
    {
        // Without a data container there is nowhere to put rows, so the read reports failure and
        // never reaches CompleteLoad.
        if (mData == null)
            return false;
        // Format is called once per read, before the loop adds any row.
        mData.Format();

        var dataStream = loader.ExtracT<TextAsset>("mercenary_info");

        Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
        // LoadBytes fills dictionary through the ref argument, with "mercenary_info_no" handed
        // over as the row key column. The loop below walks only the Values, so the key itself is
        // not used again here.
        GameData.LoadBytes(dataStream, "mercenary_info_no", ref dictionary);

        foreach (Dictionary<string, string> item in dictionary.Values)
        {
            // A row whose status is exactly "D" produces no entry. string.Equals compares
            // ordinally and case-sensitively, so a row with "d" is still read.
            if (GameData.GetValue(item, "status").Equals("D"))
                continue;

            DataFormMercenary data = new DataFormMercenary();

            data.merInfoNo = GameData.GetInt(item, "mercenary_info_no");

            //--- 외형
            data.avaid = GameData.GetValue(item, "avaid");
            data.face = GameData.GetValue(item, "face");

            //--- 종류 & 속성
            data.bossType = GameData.GetInt(item, "boss_type");		// 일반 or 보스
            data.avatarSize = GameData.GetInt(item, "size");		// 중형 or 대형
            data.immuneType = GameData.GetInt(item, "immune_type");	// 넉백 무시 여부
            data.battleType = GameData.GetInt(item, "battle_type");	// 공격 속성 (뇌,빙,화)
            data.tribeType = GameData.GetInt(item, "tribe_type");	// 무족, 유족

            //--- 기본 정보
            data.name = DataString.Get(GameData.GetValue(item, "name_id"));
            data.grade = GameData.GetInt(item, "star_grade");
            data.maxLv = GameData.GetInt(item, "max_level");
            data.limitBreakMaxCnt = GameData.GetInt(item, "max_limit_breaker_cnt");
            data.merBookGorup = GameData.GetInt(item, "monster_book_group_info_no");

            //--- 스탯
            data.baseHp = GameData.GetInt(item, "hp");
            data.baseSp = GameData.GetInt(item, "sp");
            data.baseStr = GameData.GetInt(item, "str");
            data.baseDef = GameData.GetInt(item, "def");
            data.baseInt = GameData.GetInt(item, "int");
            data.baseDex = GameData.GetInt(item, "dex");
            // The columns Spd and Spd_w start with a capital S, unlike the other stat columns.
            data.baseSpd = GameData.GetInt(item, "Spd");
            data.baseCount = GameData.GetInt(item, "counter");
            data.lpMax = GameData.GetInt(item, "max_lp");

            //--- 스탯 가중치
            data.baseHpW = GameData.GetInt(item, "hp_w");
            data.baseSpW = GameData.GetInt(item, "sp_w");
            data.baseStrW = GameData.GetInt(item, "str_w");
            data.baseDefW = GameData.GetInt(item, "def_w");
            data.baseIntW = GameData.GetInt(item, "int_w");
            data.baseDexW = GameData.GetInt(item, "dex_w");
            data.baseSpdW = GameData.GetInt(item, "Spd_w");

            //--- 전투 & 레벨업
            data.attackType = GameData.GetInt(item, "attack_type");			// 공격 타입 (전사후 대상)
            data.rangeType = GameData.GetInt(item, "range_type");			// 거리 타입 (근, 원, 온)
            data.levelUpPattern = GameData.GetInt(item, "lv_up_pattern");	// 레벨 업 패턴
            data.levelUpExpRate = GameData.GetInt(item, "level_up_exp_rate");// 레벨 업 필요 경험치율
            data.evoType = GameData.GetInt(item, "evolution_type");			// 진화 타입 (둘로 나뉜다)

            //--- 효과음
            data.sndAttack = GameData.GetValue(item, "snd1");
            data.sndDead = GameData.GetValue(item, "snd3");
            data.atlas_index = GameData.GetInt(item, "atlas_index");
            data.capture_rate = GameData.GetInt(item, "capture_rate");
            data.captuer_mercenary_info_no = GameData.GetInt(item, "capture_mercenary_info_no");
            data.discharge_gold = GameData.GetInt(item, "discharge_gold");
            data.add_exp = GameData.GetInt(item, "add_exp");
            data.acquire_exp_rate = GameData.GetInt(item, "acquire_exp_rate");
            mData.Add(data);
        }

        // CompleteLoad runs only after every row is added; the early false return skips it.
        CompleteLoad();
        return true;
    }
}
