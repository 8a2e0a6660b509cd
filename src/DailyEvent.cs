using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// Today's login event from the daily event reply (360): a notice with the event message and the
/// rewards sent to the mailbox. clickOk runs when the player closes it.
/// </summary>
public class DailyEvent
{
	public System.Action clickOk;

	public static DailyEvent Show(Result res)
	{
		DailyEvent ins = new DailyEvent();
		JsonData data = res.output["data"];

		string msg = ((IDictionary)data).Contains("msg") ? (string)data["msg"] : DataString.Get("DAILY_EVENT");
		if (((IDictionary)data).Contains("reward_list"))
		{
			JsonData rewards = data["reward_list"];
			for (int i = 0; i < rewards.Count; i++)
			{
				int itemInfoNo = (int)rewards[i]["item_info_no"];
				int itemCnt = (int)rewards[i]["item_cnt"];
				DataFormItem form = GameData.Instance.mItems.Get(itemInfoNo);
				msg += "\n" + DataString.Get("WAVECLEAR_REWARD_ITEM", "<>NAME<>", form != null ? form.name : itemInfoNo.ToString(), "<>EA<>", itemCnt.ToString());
			}
		}

		Popup.Show(msg).clickOk = () => {
			if (ins.clickOk != null)
				ins.clickOk();
		};
		return ins;
	}
}
