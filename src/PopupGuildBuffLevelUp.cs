/*
 * Runs a popup that levels up one guild buff chosen by battle type. SetData fills the header and
 * resets the state, and each pick from the inventory moves an item into one of six material slots.
 * LevelUp asks for confirmation, and OnBuffLevelup then sends the item numbers of the filled
 * slots. _addExp and _addCnt track the preview while slots are filled or emptied, and
 * RefreshAndReet rebuilds both. On success, ResultGuildBuffGrow writes the new level and exp into
 * the guild, uses up the items and opens the result popup, whose close callback calls SetData
 * again. Buff arrays are indexed by _battleType-1, so battle types start at 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 전투타입 버프 레벨업
/// </summary>
public class PopupGuildBuffLevelUp : IPopupLevelUp
{
	public GuildMemberPage main;
	public UISprite battleTypeIcon;
	public UISprite battleTypeLabel;
	public UILabel txtName;
	public UISprite statNameBg;
	public UISprite[] nosLv = new UISprite[3];
	/// <summary>
	/// Six material slots. OnClickSlot fills the first empty one, and every filled one is sent in
	/// the request and passed to the result popup.
	/// </summary>
	public SYVEVIO.InnItemSlot4LvUp[] items = new SYVEVIO.InnItemSlot4LvUp[6];
	public UILabel txtExp1;
	public UILabel txtExp2;
	/// <summary>
	/// expGage1 shows the stored progress inside the current level. expGage2 shows that progress
	/// plus the pending _addExp, capped at 1.
	/// </summary>
	public UISlider expGage1;
	public UISlider expGage2;
	public SYVEVIO.MerInven inven;
	public SYVEVIO.PopupGuildBuffLvUpResult popupResult;
	public UIDraggablePanel dragPanel;
	public UIScrollBar slotScroll;

	private GuildInfo _guild;
	private int _battleType;
	/// <summary>
	/// _exp and _expMax are the progress and the span inside the current level, and both are 0 at
	/// max level.
	/// </summary>
	private int _exp;
	private int _expMax;
	/// <summary>
	/// _addExp is the preview exp of the items now in slots, and _addCnt counts those items.
	/// </summary>
	private int _addExp;
	private int _addCnt;

	/// <summary>
	/// Every click handler reads _guild and _battleType, so this must run first. It runs again
	/// after the result popup closes, to show the updated level.
	/// </summary>
	public void SetData(GuildInfo guild, int battleType)
	{
		_guild = guild;
		_battleType = battleType;
		battleTypeIcon.spriteName = MercenaryUtil.GetMerTypeString( "position_type_badge_", _battleType );
		battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString( "ui_base_type_", _battleType );
		txtName.text = UIUtil.GetBuffName( _battleType );
		txtName.color = MercenaryUtil.GetMerColorByBattleType( _battleType );
		statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite(_battleType);

		RefreshAndReet();

		inven.SetBag(4);
		// Selecting an inventory item now goes to OnClickSlot.
		inven.onSelect = OnClickSlot;
	}

	public void sortByGrade()
	{
		inven.sortByGrade();
	}

	public void RefreshAndReet()
	{
		// 예상 경험치
		_addExp = 0;
		_addCnt = 0;
		txtExp2.text = string.Empty;
		expGage2.sliderValue = 0f;

		foreach (var item in items)
		{
			item.SetData(null);
		}

		// 경험치, 레벨
		if (!_guild.mBuff.IsMaxLevel(_battleType-1))
		{
			// GetExp is used as a running total per level, so the current level's span is the
			// difference between two totals. For example, totals of 100 at level 1 and 250 at
			// level 2, with bufExp 180 at level 2, give _exp 80 and _expMax 150.
			var next_exp = GameData.Instance.mGuildBuff.GetExp(_guild.mBuff.bufLevel[_battleType-1]);
			var now_exp = GameData.Instance.mGuildBuff.GetExp(_guild.mBuff.bufLevel[_battleType-1]-1);
			_exp = _guild.mBuff.bufExp[_battleType-1] - now_exp;
			_expMax = next_exp - now_exp;
		}
		else
		{
			_exp = 0;
			_expMax = 0;
		}

		txtExp1.text = _exp + "/" + _expMax;
		UIUtil.SetNumber(nosLv, _guild.mBuff.bufLevel[_battleType-1], _guild.mBuff.bufMaxLevel[_battleType-1], "ui_base_status_lv_");

		// At max level _expMax is 0, so the gauge is set to 0 directly instead of dividing.
		if (_expMax == 0)
		{
			expGage1.sliderValue = 0f;
		}
		else
		{
			expGage1.sliderValue = (float)_exp/_expMax;
		}
	}

	/// <summary>
	/// Checks run in order: max level, then no battle count left, then the first free slot. A popup
	/// reports each failure, including all six slots being full.
	/// </summary>
	void OnClickSlot(HeroItemSlot slot)
	{
		// 최대레벨
		if (_guild.mBuff.IsMaxLevel(_battleType-1))
		{
			Popup.Show(DataString.Get("E_GUILDBUFF_GROW_MAXLEVEL"));
		}

		// 카운트 없는거
		else if (slot.item.mCount4Battle <= 0)
		{
			Popup.Show(DataString.Get("ITEM_CNT_ZERO"));
		}

		// 슬롯에 추가
		else
		{
			foreach (var item in items)
			{
				if (item.slot == null)
				{
					// mCount4Battle is the count still free to pick. OnClickMountedItem gives back
					// the unit taken here, so an item can't fill more slots than its count.
					slot.item.mCount4Battle--;
					item.SetData(slot);
					slot.Refresh();

					// 예상 경험치 계산
					if (slot.item.mForm.battleType != _battleType)
					{
						// An item of another battle type gives half its exp, and both cases then
						// divide by 100 as integers. For example, exp 350 gives 175/100 = 1 for
						// another type and 350/100 = 3 for a matching type.
						_addExp += (int)(item.slot.item.mForm.exp * 0.5f) / 100;
					}
					else
					{
						_addExp += item.slot.item.mForm.exp / 100;
					}
					// The cap at 1 keeps surplus exp beyond this level from overfilling the bar.
					expGage2.sliderValue = Mathf.Min(1f, (float)(_exp+_addExp) / _expMax);

					_addCnt++;

					// Returning here makes one click fill one slot, so reaching the end of the
					// loop means no slot was free.
					return;
				}
			}

			Popup.Show(DataString.Get("INN_ITEM_FULL"));
		}
	}

	/// <summary>
	/// Reverses OnClickSlot for a filled slot. The same half-or-full formula brings _addExp back to
	/// its value before this item was added; then the count is given back and the slot is emptied.
	/// </summary>
	public override void OnClickMountedItem(SYVEVIO.InnItemSlot4LvUp item)
	{
		// 예상 경험치
		if (item.slot.item.mForm.battleType != _battleType)
		{
			_addExp -= (int)(item.slot.item.mForm.exp * 0.5f) / 100;
		}
		else
		{
			_addExp -= item.slot.item.mForm.exp / 100;
		}
		expGage2.sliderValue = Mathf.Min(1f, (float)(_exp+_addExp) / _expMax);

		_addCnt--;

		item.slot.item.mCount4Battle++;
		item.slot.Refresh();
		item.SetData(null);
	}

	private void Exit(GameObject go)
	{
		gameObject.SetActive(false);
	}

	private void LevelUp(GameObject go)
	{
		// 최대레벨
		if (_guild.mBuff.IsMaxLevel(_battleType-1))
		{
			Popup.Show(DataString.Get("E_GUILDBUFF_GROW_MAXLEVEL"));
		}
		else if (_addExp == 0)
		{
			// _addExp is also 0 when the chosen items each gave less than 1 after the division by
			// 100.
			Popup.Show(DataString.Get("SELECT_LV_ITEM"));
		}
		else
		{
			// Only the OK button goes on, through OnBuffLevelup.
			Popup.Show(DataString.Get("GUILDBUFF_GROW"), Popup.Type.OKCANCEL).clickOk = OnBuffLevelup;

			ATManager.getInstance().ShowSubContent();
		}
	}

	private void OnBuffLevelup()
	{ // 확인
		// The screen stays locked until ResultGuildBuffGrow unlocks it.
		ScreenLock.Instance.Lock();
		ATManager.getInstance().ShowSubContent();

		JsonWriter jw = NetUtil.GetDefaultJsonWriter(50200);

		// Guild number, battle type and the item numbers of the filled slots are added to the
		// default writer's object, which is then closed.
		jw.WritePropertyName("guild_no");
		jw.Write(_guild.No);
		jw.WritePropertyName("type");
		jw.Write(_battleType);
		jw.WritePropertyName("item_no");
		jw.WriteArrayStart();
		foreach (var item in items)
		{
			if (item.slot != null)
			{
				jw.Write(item.slot.item.mItemNo);
			}
		}
		jw.WriteArrayEnd();

		jw.WriteObjectEnd();

		// A reply is handled by ResultGuildBuffGrow on this object, found by name.
		Connector.Instance.Query(jw.ToString(), gameObject, "ResultGuildBuffGrow", "ShowMessageRetryIgnore", true);
	}

	void ResultGuildBuffGrow(Result res)
	{
		ScreenLock.Instance.UnLock();

		Debug.Log(res.output.ToJson());

		int status = (int)res.output["status"];
		// On any error a message is shown and the method returns, leaving the slots and the
		// preview as they were.
		if (status != 200)
		{
			switch (status)
			{
				case 402:
				case 405:
					Popup.Show(DataString.Get("E_GUILDBUFF_GROW_MAXLEVEL"));
					break;
					
				case 403:
					Popup.Show(DataString.Get("E_GUILDBUFF_GROW_ITEM"));
					break;
					
				case 406:
				case 408:
					Popup.Show(DataString.Get("E_GUILDBUFF_GROW_ITEM"));;
					break;

				default:
					// Common errors are handled by NetErrorManager, so no extra popup is shown.
					if (NetErrorManager.CheckCommonError(status) == true)
					{
						return;
					}

					Popup.ShowUpFader("error ResultGuildBuffGrow " + status.ToString(), Popup.Type.OK);
					break;
			}
			return;
		}

		// 데이터 파싱
		int oldLv = _guild.mBuff.bufLevel[_battleType-1];
		_guild.mBuff.bufExp[_battleType-1] = (int)res.output["data"]["buff_exp"];
		_guild.mBuff.bufLevel[_battleType-1] = (int)res.output["data"]["buff_level"];
		int resultGrowTYpe = (int)res.output["data"]["result"];

		// 성공여부 표시
		string resultMent = DataString.Get("GUILDBUFF_GROW_GRADE" + resultGrowTYpe);
		if (oldLv == _guild.mBuff.bufLevel[_battleType-1])
		{
			resultMent = resultMent + DataString.Get("GUILDBUFF_GROW0");
		}
		else
		{
			resultMent = resultMent + DataString.Get("GUILDBUFF_GROW1");
		}

		// 아이템 감소
		int i = 0;
		foreach (var item in items)
		{
			if (item.slot != null)
			{
				// mCount is the stock actually held, reduced once for each filled slot.
				item.slot.item.mCount--;

				StartCoroutine(PlaySound("event_39", 1.5f + (i * 0.12f)));
				++i;

				if  (item.slot.item.mCount > 0)
				{
					item.slot.Refresh();
				}
				else
				{
					// An item whose count reaches zero leaves the inventory.
					inven.RemoveSlot(item.slot);
				}

				// 유저 갱신
				GameInfo.Instance.mUserInfo.RefreshInvenItem(item.slot.item);
			}
		}

		// The callback is set before activation, so closing the result popup refreshes this popup.
		popupResult.popupClosed = PopupClosed;
		popupResult.gameObject.SetActive(true);
		popupResult.SetData(_battleType, _guild, resultMent, items, resultGrowTYpe);
	}

	IEnumerator PlaySound(string id, float delay)
	{
		yield return new WaitForSeconds(delay);
		ESoundManager.Instance.Play(id);
	}

	/// <summary>
	/// Runs when the result popup closes. It updates the guild page, then SetData resets the slots
	/// and the preview.
	/// </summary>
	private void PopupClosed()
	{
		main.updateGuildInfo();
		SetData(_guild, _battleType);
	}
}
