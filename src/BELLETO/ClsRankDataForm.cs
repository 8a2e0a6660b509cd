/*
 * Fills two kinds of list rows from data objects: a match-history row with the opponent's nick, a
 * win or lose mark and how long ago the match was, and a ranking row with rank, a hero or
 * mercenary face, a battle-type badge, nick with optional guild and battle points. Each SetData
 * call only writes its own widgets. The ranking row keeps its data and hands itself to the
 * Colosseum screen when challenged.
 */
using UnityEngine;

namespace BELLETO
{
	public class ClsHistorySlot : MonoBehaviour
	{
		public UILabel	txtName;
		public GameObject markWin;
		public GameObject markLose;
		public UILabel	txtDate;

		public void SetData ( ClsHistoryData data )
		{
			// A null entry hides every widget, so the slot can stand as an empty row.
			if ( data == null ) {
				txtName.gameObject.SetActive ( false );
				txtDate.gameObject.SetActive ( false );
				
				markWin.SetActive ( false );
				markLose.SetActive ( false );
				
				return;
			};
			
			txtName.text = data.nick;
			
			// Only a result of exactly 1 shows the win mark; any other value, 0 included, shows
			// the lose mark.
			if ( data.result == 1 ) {
				markWin.SetActive ( true );
				markLose.SetActive ( false );
			} else {
				markWin.SetActive ( false );
				markLose.SetActive ( true );
			}

			// Age in seconds between two Unix times. Example: diff 5430 gives hours 1 and minitues
			// 30 (1830 / 60); diff 90000 gives hours 25 and days 1.
			int diff = GameInfo.Instance.GetCurrentUnixTime() - data.date;

			int minitues = (diff % 3600) / 60;
			int hours = diff / 3600;
			int days = hours / 24;

			// Once a full day has passed only days are shown; otherwise hours and minutes fill the
			// localized string.
			if (days > 0)
			{
				txtDate.text = DataString.Get("UI_BEFORE_DAY", "<>DAY<>", days);
			}
			else
			{
				txtDate.text = DataString.Get("UI_BEFORE_H_M", "<>H<>", hours, "<>M<>", minitues);
			}
		}

	}



	public class ClsRankSlot : MonoBehaviour
	{
		public Colosseum	main;
        public UILabel		txtRank;
		public UISprite		imgRank;
		/// <summary>
		/// Picked out of faces by thumbnailLoader from the atlas index, so it is set only once a
		/// hero or mercenary is found.
		/// </summary>
		private UISprite	face;
		public UISprite[] 	faces = new UISprite[2];
		public UISprite		battleTypeBadge;
		public UILabel		txtBattlePoint;
        public UILabel		nick;
		public GameObject	challengerBtn;
		public UISprite		limitUpIcon;
		public UISprite 	named_sprite;

		public bool			showChallengerBtn = true;
		
		private ClsRankData _data;

        public ClsRankData data
        {
            get
            {
                return _data;
            }
        }

		public void SetData ( ClsRankData data )
		{
			_data = data;
            // Rank 0 hides both rank widgets; ranks 1 to 10 use a medal sprite, e.g. rank 3
            // selects rank_mark_03; larger ranks show as text.
            if (data.rank == 0) {
                txtRank.gameObject.SetActive(false);
                imgRank.gameObject.SetActive(false);
                txtRank.text = string.Empty;
            } else if (data.rank <= 10) {
                txtRank.gameObject.SetActive(false);
                imgRank.gameObject.SetActive(true);
                imgRank.spriteName = "rank_mark_" + data.rank.ToString("00");
                imgRank.MakePixelPerfect();
            } else {
                txtRank.gameObject.SetActive(true);
                imgRank.gameObject.SetActive(false);
                txtRank.text = data.rank.ToString();
            }
			if ( data != null ) 
			{
				// Mercenary number 0 means the hero from heroInfoNo is shown; a null lookup leaves
				// face, badge, nick and points as they were.
				if ( _data.merInfoNo == 0 )
				{
					DataFormHero heroData = GameData.Instance.mHeros.GetHero(data.heroInfoNo);
					if(heroData != null)
					{
						thumbnailLoader.setFaceIcon(faces, ref face, heroData.atlas_index);
						face.gameObject.SetActive(true);
						face.spriteName = heroData.avaid;
						UIUtil.SetIconStaticSize(106, face);
						battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(heroData.battleType, heroData.attackType);
						
						if ( data.guildNo > 0 ) 
						{
							// The bracketed hex is an NGUI color tag, so the guild name sits on a
							// second line in its own color.
							nick.text = data.nick + "\n" + string.Format ("[5E3326]({0})", data.guildName);
						}
						else
							nick.text = data.nick;
						
						nick.color = MercenaryUtil.GetMerColorByBattleType(heroData.battleType);
						
						txtBattlePoint.text = data.battlePoint.ToString("###,##0");
					}
				}
				else
				{
					DataFormMercenary merData = GameData.Instance.mMercenaries.GetMercenary(data.merInfoNo);
					if(merData != null)
					{
						thumbnailLoader.setFaceIcon(faces, ref face, merData.atlas_index);
						face.gameObject.SetActive(true);
						face.spriteName = merData.avaid;
						UIUtil.SetIconStaticSize(106, face);
						battleTypeBadge.spriteName = MercenaryUtil.GetBattleTypeUIString(merData.battleType, merData.attackType);

						if ( data.guildNo > 0 ) 
						{
							nick.text = data.nick + "\n" + string.Format ("[5E3326]({0})", data.guildName);
						}
						else
							nick.text = data.nick;

						nick.color = MercenaryUtil.GetMerColorByBattleType(merData.battleType);
						
						txtBattlePoint.text = data.battlePoint.ToString("###,##0");

						if ( merData.tribeType == 99 ) 
							named_sprite.gameObject.SetActive(true);
					}
				}
			}
		}
		
		/// <summary>
		/// Passes the whole slot so the Colosseum screen can read the chosen entry through data.
		/// </summary>
		void OnChallenge ( GameObject go )
		{
			main.GoBattleSelected ( this );
		}
	}
}
