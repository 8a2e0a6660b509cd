/*
 * Fills DataMonsterDictionary from "monster_dictionary_info". Each row becomes a
 * DataFormMonsterDictionary with a group id, an evolution type, a battle-type group, a count and
 * six mercenary numbers. No row is filtered, and Format is called on mData without a null check.
 */
using System.Collections.Generic;
using UnityEngine;
using ABResources;

public class DBReaderMonsterDictionary : DBReader<DataMonsterDictionary>
{
	public DBReaderMonsterDictionary( DataMonsterDictionary data ) : base( data )
    {
	}
    
	public override bool Read( ABManager.AssetLoader loader )
    {
        mData.Format();

        var dataStream = loader.ExtracT<TextAsset>("monster_dictionary_info");

	    Dictionary<string , Dictionary<string , string>> dictionary = new Dictionary<string , Dictionary<string , string>>();
		GameData.LoadBytes(dataStream , "monster_dictionary_info" , ref dictionary);

		foreach( Dictionary<string , string> item in dictionary.Values )
        {
            DataFormMonsterDictionary data = new DataFormMonsterDictionary();

			data.groupId = GameData.GetInt( item , "monster_dictionary_group_info_no" );
            data.evoType = GameData.GetInt( item , "monster_dic_evolution_type" );
            data.groupType = GameData.GetInt( item , "monster_dic_mercenary_battle_type" );
            data.count = GameData.GetInt( item , "monster_dic_mercenary_cnt" );

            // The columns ending _1 to _6 go to indexes 0 to 5, so merInfoNo must already hold at
            // least six elements when DataFormMonsterDictionary is built, or these assignments
            // throw. count is read from its own column; nothing here ties it to how many of the
            // six numbers are nonzero.
            data.merInfoNo[0] = GameData.GetInt( item , "monster_dic_mercenary_info_no_1" );
            data.merInfoNo[1] = GameData.GetInt( item , "monster_dic_mercenary_info_no_2" );
            data.merInfoNo[2] = GameData.GetInt( item , "monster_dic_mercenary_info_no_3" );
            data.merInfoNo[3] = GameData.GetInt( item , "monster_dic_mercenary_info_no_4" );
            data.merInfoNo[4] = GameData.GetInt( item , "monster_dic_mercenary_info_no_5" );
            data.merInfoNo[5] = GameData.GetInt( item , "monster_dic_mercenary_info_no_6" );

            mData.Add( data );
        }

        CompleteLoad();
        return true;
    }
}
