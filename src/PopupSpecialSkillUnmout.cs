/*
 * Popup for a special skill mounted on a hero, with a button that removes it from its slot.
 * OnMountClick finds the slot holding the skill and sends request 570 with skill_info_no 0 and a
 * 1-based slot number. resultSpecialSkillUnMount writes the number the server returns into that
 * slot, notifies eventReciver by SendMessage, then closes.
 */
using UnityEngine;
using LitJson;


public class PopupSpecialSkillUnmout : PopupBase
{
    private SkillInfo _skill;
    private HeroInfo _hero;

    public UISprite icon;
    public UILabel txtName;
    public UILabel txtDesc;
    public UILabel txtSpec;
    public UISprite bg;
    public UIButton btnMount;

    /// <summary>
    /// Set by the caller; after a successful reply, OnMountFunctionName is sent to this object, and
    /// nothing is sent when it is null.
    /// </summary>
    [HideInInspector]
    public GameObject eventReciver;
    [HideInInspector]
    public string OnMountFunctionName;

    public static PopupSpecialSkillUnmout Show(HeroInfo hero, SkillInfo skill)
    {
		GameObject gameCamera = GameObject.Find("Camera");            
		GameObject popup = NGUITools.AddChild(gameCamera, Resources.Load("UI/popup_special_unset") as GameObject);
        PopupSpecialSkillUnmout pop = popup.GetComponent<PopupSpecialSkillUnmout>();
        pop.SetData(hero, skill);
        return pop;
    }

    public void SetData(HeroInfo hero, SkillInfo skill)
    {
        SetBase(this);
        _skill = skill;
        _hero = hero;

        icon.spriteName = skill.mForm.icon;
        txtName.text = skill.mForm.name;
        txtDesc.text = skill.mForm.desc;
        // Builds a line such as name + " 15% " + the INCREASE text, taken from add1_value.
        txtSpec.text = skill.mForm.name + " " + skill.add1_value + "% " + DataString.Get("INCREASE");
    }

    #region Button event

    public void OnExitClick(GameObject go)
    {
        ClosePopup();
    }

    public void OnMountClick(GameObject go)
    {
        if (isClosed)
            return;

        // If no specialty slot matches the skill, slot stays 0 and the request targets slot 1.
        int slot = 0;

        for (int i = 0; i < _hero.mSpecialties.Length; i++)
        {
            if (_hero.mSpecialties[i] == _skill.mSkillInfoNo)
            {
                slot = i;
                break;
            }
        }

        UserInfo u = GameInfo.Instance.mUserInfo;

        JsonWriter w = new JsonWriter();
        w.WriteObjectStart();
        w.WritePropertyName("cmd"); w.Write(570);
        //- 인증 정보
        w.WritePropertyName("kakao_id"); w.Write(u.mKakaoId);
        w.WritePropertyName("user_no"); w.Write(u.mUserNo);
        w.WritePropertyName("session"); w.Write(u.mSession);
        //- 유닛 고유 번호
        w.WritePropertyName("hero_no"); w.Write(_hero.mHeroNo);
        //        1	hero_special_skill_info_no uint	스킬 정보 고유 번호<br> 0이면 마운트 해제
        w.WritePropertyName("skill_info_no"); w.Write(0);
        //        2	slot_no uint	SLOT 번호<br>1 ~ 3
        w.WritePropertyName("slot_no"); w.Write(slot + 1);

        w.WriteObjectEnd();
        ScreenLock.Instance.Lock();
        Connector.Instance.Query(w.ToString(), gameObject, "resultSpecialSkillUnMount", "ShowMessageRetryIgnore", true);
    }

    void resultSpecialSkillUnMount(Result res)
    {
        // Unlocking first means every exit path below releases the screen lock.
        ScreenLock.Instance.UnLock();
        int status = (int)res.output["status"];
        if(status != 200)
        {
            if (NetErrorManager.CheckCommonError(status))
                return;
            else
                Popup.Show("error resultSpecialSkillUnMount " + status.ToString(), Popup.Type.OK);

			return;
        }

        int skill_no = (int)res.output["data"]["skill_info_no"];

        // Converts the returned 1-based slot back to an array index and stores the server's skill
        // number there.
        _hero.mSpecialties[(int)res.output["data"]["slot_no"]-1] = skill_no;

        if (eventReciver != null)
        {
            eventReciver.SendMessage(OnMountFunctionName);
        }
        ClosePopup();
    }
    #endregion
}
