/*
 * Drives one stage button. SetData decides from the player's field progress and current hero level
 * whether the stage is open, then shows stars, a background per stage type and, for some types, a
 * running stage number. Clicks on open stages go to the onSelectStage delegate together with the
 * owning world object, and clicks on locked ones explain why. Social profile pictures are stacked
 * under line_me for the player and under line_friends for friends; SetLineProfile adds them and
 * ResetLine clears them before each refill.
 */
using UnityEngine;
using ETC;
using SELSALIX;
	
namespace SELSALIX{
	public class FieldStageSlot : MonoBehaviour
	{

		public delegate void OnSelectStage (DataFormStage stageData, GameObject world);
		
		public UISprite iconNo;
		public UISprite iconSelect;
		public UISprite bg;
		public UISprite[] stars = new UISprite[3];
		public UILabel stageNo;
		
		private DataFormStage _data;
		[HideInInspector]
		public GameObject world;
		
		public OnSelectStage onSelectStage;
		private bool _isOpend;
	
		public GameObject line_me;
		public GameObject line_friends;
		private bool isLook;
		/// <summary>
		/// Counts friend pictures added since the last ResetLine; it sets each new picture's z
		/// offset.
		/// </summary>
		private int friendCnt;
		
		public DataFormStage data {
			get {
				return _data;
			}
		}
		
		public bool isOpend {
			get {
				return _isOpend;
			}
		}
		
		
		public void SetData (DataFormStage sdata, int idx)
		{
			_data = sdata;
			// A null stage returns before anything changes, so the slot keeps its previous look
			// and open state.
			if(_data==null){return;}
			iconNo.gameObject.SetActive(false);
			
			// The boss effect is a child found by name. It is hidden first so that only boss
			// stages show it.
			Transform boss = base.transform.FindChild("bossStageFX");
			if( boss != null){
				boss.gameObject.SetActive(false);
			}
			
			// A stage is open only if the field progress lists it as open and its required level
			// is no higher than the current hero's level. OnClick repeats both checks to choose
			// its message.
			if(GameInfo.Instance.mUserInfo.mField.IsOpenStage(_data) && sdata.needLv <= GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel)
			{
				for(int i = 0; i < stars.Length; i++)
				{
					// Shows the first bestStarCnt stars: with 2, stars 0 and 1 show and star 2
					// hides.
					stars[i].gameObject.SetActive(i<_data.bestStarCnt);
				}
				_isOpend = true;
				switch (_data.type) {
				case (int)FieldUtil.eStageType.NORMAL:
					bg.spriteName = "field_stage_bg";
					stageNo.text = SetStageNumber(_data);
					break;
				case (int)FieldUtil.eStageType.BOSS:
					bg.spriteName = "field_stage_boss_bg";
					// The effect is loaded and created once and named bossStageFX, so the
					// FindChild lookup above finds and reuses it on later calls.
					if( boss == null){
						GameObject psb = Resources.Load("effect_FX/bossStageFX", typeof(GameObject)) as GameObject;
						GameObject tgo = (GameObject)Instantiate(psb);
						tgo.name = "bossStageFX";
						tgo.transform.parent = base.transform;
						tgo.transform.localPosition = new Vector3(0, -47, -4);
						tgo.transform.localScale = new Vector3(100, 100, 1);
					}else{
						boss.gameObject.SetActive(true);
					}
					break;
				case (int)FieldUtil.eStageType.NPC:
					bg.spriteName = "field_stage_bg";
					break;
				case (int)FieldUtil.eStageType.BONUS:
					bg.spriteName = "field_stage_secret_bg";
					break;
				case (int)FieldUtil.eStageType.ELITE:
					bg.spriteName = "field_stage_elite_bg";
					stageNo.text = SetStageNumber(_data);
					break;
				case (int)FieldUtil.eStageType.SPECIAL_0:
				case (int)FieldUtil.eStageType.SPECIAL_REPEAT_0:
					bg.spriteName = "field_stage_beginner_bg";
					break;
				case (int)FieldUtil.eStageType.SPECIAL_1:
				case (int)FieldUtil.eStageType.SPECIAL_REPEAT_1:
					bg.spriteName = "field_stage_expert_bg";
					break;
				case (int)FieldUtil.eStageType.SPECIAL_2:
				case (int)FieldUtil.eStageType.SPECIAL_REPEAT_2:
					bg.spriteName = "field_stage_master_bg";
					break;
				case (int)FieldUtil.eStageType.SPECIAL_3:
				case (int)FieldUtil.eStageType.SPECIAL_REPEAT_3:
					bg.spriteName = "field_stage_champion_bg";
					break;
				case (int)FieldUtil.eStageType.SPECIAL_4:
				case (int)FieldUtil.eStageType.SPECIAL_REPEAT_4:
					bg.spriteName = "field_stage_extreme_bg";
					break;
				default:
					break;
				}
				
			}
			else
			{
				for(int i = 0; i < stars.Length; i++)
				{
					stars[i].gameObject.SetActive(false);
				}
				_isOpend = false;
				iconNo.gameObject.SetActive(false);
				stageNo.text = string.Empty;
				// Locked boss and bonus stages keep their own backgrounds; all other types share
				// one.
				if( _data.type == (int)FieldUtil.eStageType.BOSS ){
					bg.spriteName = "field_stage_locked_boss_bg";
				}else if( _data.type == (int)FieldUtil.eStageType.BONUS ){
					bg.spriteName = "field_stage_locked_bonus_bg";
				}else{
					bg.spriteName = "field_stage_locked_bg";
				}
				
			}
		}
		
		public void OnClick ()
		{
			ESoundManager.Instance.Play("event_7");
			// Reports the first failing condition: an unopened stage comes first, then a level
			// below needLv, which replaces the <>LV<> token in the message.
			if (!_isOpend) {
				if(!GameInfo.Instance.mUserInfo.mField.IsOpenStage(_data))
					Popup.Show (DataString.Get ("FIELD_CANT_PRESTAGE"));
				else if(_data.needLv > GameInfo.Instance.mUserInfo.GetCurrentHero().mLevel)
					Popup.Show (DataString.Get ("FIELD_CANT_LV", "<>LV<>", _data.needLv));
				return;
			}
			
			onSelectStage (_data, world);
		}
		
		/// <summary>
		/// Adds one profile picture named mid, under line_me when isMe is true and otherwise under
		/// line_friends. A friend child already named mid stops a second copy.
		/// </summary>
		public void SetLineProfile(string pictureUrl, bool isMe, string mid){
			
			if(!isMe){
				foreach(Transform tran in line_friends.transform){
					if(tran.name.CompareTo(mid) == 0){
						return;
					}
				}
			}
		
			if(!isMe){
				// Only friends raise the count; the player's picture takes the current count for
				// its depth.
				friendCnt++;
			}		
			
			GameObject psb = Resources.Load("UI_LV1/LineProfile", typeof(GameObject)) as GameObject;
			GameObject tgo = (GameObject)Instantiate(psb);
			tgo.name = mid;
			tgo.gameObject.SetActive(true);
			LineProfile lp = tgo.GetComponent<LineProfile>();
			if(isMe){
				lp.transform.parent = line_me.transform;
			}else{
				lp.transform.parent = line_friends.transform;
				// The friends container's collider is enabled once it holds at least one picture,
				// so it can receive clicks.
				line_friends.gameObject.GetComponent<BoxCollider>().enabled = true;
			}
			
			lp.transform.localPosition = Vector3.zero;
			lp.transform.localScale = Vector3.one;
			lp.SetLineProfile(pictureUrl, isMe);
			
			// The grid always belongs to line_friends, even when the player's picture was the one
			// added.
			UIGrid grid = line_friends.GetComponent<UIGrid>();
			grid.cellHeight = 10;
			grid.repositionNow = true;
			
			// Keeps x and y and sets z to friendCnt * 5, so the third friend since a reset gets z
			// 15.
			lp.transform.localPosition = new Vector3(lp.transform.localPosition.x, lp.transform.localPosition.y, friendCnt * 5);

		}
		
		/// <summary>
		/// Zeroes the friend count and destroys every picture under both containers.
		/// </summary>
		public void ResetLine(){
			friendCnt = 0;
			foreach(Transform tran in line_me.transform){
				Destroy(tran.gameObject);
			}
			
			foreach(Transform tran in line_friends.transform){
				Destroy(tran.gameObject);
			}
		}
		/// <summary>
		/// Asks the owning world to fetch profiles of the friends ranked at this slot's stage. It
		/// does nothing when world has no FieldWorld.
		/// </summary>
		private void LookLineFriend(){
			FieldWorld worldObj = world.GetComponent<FieldWorld>();
			if( worldObj != null)
				worldObj.LoadFriendProfile(data);
			
		}
		
		/// <summary>
		/// Turns the stage and field numbers into a running display number for MAIN and DAILY
		/// fields. Any other field type, or a field that cannot be found, gives "0".
		/// </summary>
		private string SetStageNumber(DataFormStage data){
			int stageNo = data.stageNo;
			int fieldNo = data.fieldNo;
			DataFormField field = GameData.Instance.mField.Get(fieldNo);
			
			if(field != null)
			{
				
				if(field.fieldType == (int)FieldUtil.eFieldType.MAIN)
				{
					// MAIN example: stage 20305 in field 12 gives (int)(2.0305 - 1) * 60 = 60,
					// plus (2 - 1) * 10 = 10, plus 5, so "75".
					int stageCnt = (int)((stageNo*0.0001)-1) * 60;
					int fieldCnt = ((fieldNo%10)-1) * 10;
					int total = stageCnt + fieldCnt + (stageNo % 10);
					return total.ToString();
				}
				else if(field.fieldType == (int)FieldUtil.eFieldType.DAILY)
				{
					// DAILY numbers are shifted down by 500000 and 5000 first: stage 520304 in
					// field 5013 becomes 20304 and 13, giving 1 * 16 + 2 * 4 + 4 = 28.
					int ns = stageNo - 500000;
					int nf = fieldNo - 5000;
					int stageCnt = (int)((ns*0.0001)-1) * 16;
					int fieldCnt = ((nf%10)-1) * 4;
					return (stageCnt + fieldCnt + (ns % 10)).ToString();
				}
			}
			return "0";
		}
	}
}
