/*
 * Holds the dialogue window's UI objects and portrait slots, and shows emoticons over portraits.
 * Initialize must run first. It calls FindComponent, which finds the name and ment labels, takes
 * the left, center and right portrait containers from the serialized array by anchor, and hides
 * the next indicator. It then switches the log and skip buttons off in tutorial mode or when
 * GameInfo.mStartShowHelper is set, and on otherwise. SetEmoticon tracks the latest emoticon copy
 * in targetEmoticonGo and destroys it before making a new one, then passes the emotion name to the
 * copy's DialogueEmotion component.
 */
using System;
using UnityEngine;

public class DialogueContainer : MonoBehaviour
{
    private const string EMOTICON_RES_DIR = "dialogue/emoticon/{0}";

    public PortraitContainer[] PortraitContainers;

    /// <summary>
    /// Set by FindComponent from PortraitContainers; null when no entry has that anchor.
    /// </summary>
    [NonSerialized] public PortraitContainer pcLeft;
    [NonSerialized] public PortraitContainer pcCenter;
    [NonSerialized] public PortraitContainer pcRight;

    public GameObject nameGo;
    public GameObject mentGo;
    public GameObject portraitGo;
    public GameObject nextGo;
    public GameObject skipGo;
    public GameObject logGo;

    private UILabel labelName;
    private UILabel labelMent;

    /// <summary>
    /// The emoticon copy made by the latest SetEmoticon call; each call destroys it first.
    /// </summary>
    private GameObject targetEmoticonGo;

    private bool useLog;
	private bool useSkip;

    [Serializable]
    public class PortraitContainer
    {
        public enum Anchor
        {
            LEFT,
            CENTER,
            RIGHT
        }

        public GameObject entryGo;
        public GameObject animGo;
        public UISprite portraitSprite;
        public GameObject emoticonEntryGo;
        public PortraitContainer.Anchor anchor;
    }

    /// <summary>
    /// Call this before using the labels, the portrait fields or the log and skip setters.
    /// </summary>
    public void Initialize()
    {
        FindComponent();

		if (ATManager.getInstance().IsTutorialMode() || GameInfo.mStartShowHelper)
		{
            UseLog = false;
            UseSkip = false;
        }
		else
		{
            UseLog = true;
            UseSkip = true;
        }
    }

    private void FindComponent()
    {
        // The name label is the "label_name" child of nameGo, while the ment label sits on mentGo
        // itself.
        labelName = nameGo.transform.FindChild("label_name").GetComponent<UILabel>();
        labelMent = mentGo.GetComponent<UILabel>();
        pcLeft = FindProtraitContainer(PortraitContainer.Anchor.LEFT);
        pcCenter = FindProtraitContainer(PortraitContainer.Anchor.CENTER);
        pcRight = FindProtraitContainer(PortraitContainer.Anchor.RIGHT);

        if (nextGo != null)
        {
            nextGo.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the first entry with a matching anchor, so later duplicates are ignored, and returns
    /// null when none match.
    /// </summary>
    public PortraitContainer FindProtraitContainer(PortraitContainer.Anchor anchor)
    {
        for (int i = 0; i < PortraitContainers.Length; i++)
        {
            if (PortraitContainers[i].anchor == anchor)
            {
                return PortraitContainers[i];
            }
        }
        return null;
    }

    public void SetEmoticon(GameObject attachGo, GameObject emoticonGo, string emotionName)
    {
        // The old emoticon is removed even when nothing new is shown, so passing null or "0"
        // clears it.
        if (targetEmoticonGo != null)
        {
            Destroy(targetEmoticonGo);
        }

        if (emotionName == null || emotionName.Equals("0"))
        {
            return;
        }

        if (emoticonGo == null)
        {
            return;
        }

        if (attachGo != null)
        {
            if (targetEmoticonGo != null)
            {
                Destroy(targetEmoticonGo);
            }

            if (attachGo != null)
            {
                GameObject prefab_target_emoji = emoticonGo;
                {
                    if (prefab_target_emoji != null)
                    {
                        // Zeroes the source object's local position before it is copied under
                        // attachGo.
                        prefab_target_emoji.transform.localPosition = Vector3.zero;
                        targetEmoticonGo = ExtendUtil.AddCopyGameObjectAll(prefab_target_emoji, attachGo);
                        targetEmoticonGo.SetActive(true);

                        // The copy must carry a DialogueEmotion component, which selects the child
                        // for emotionName.
                        targetEmoticonGo.GetComponent<DialogueEmotion>().setEmotionIcon(emotionName);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A copy with a parent gets unit scale and the source's local rotation and position; without a
    /// parent it is returned as created.
    /// </summary>
    public GameObject InstantiateGameObject(GameObject go, Transform parent = null)
    {
        GameObject newGO = Instantiate(go) as GameObject;
        if ((newGO != null) && (parent != null))
        {
            Transform t = newGO.transform;
            t.parent = parent;
            t.localScale = Vector3.one;
            t.localRotation = go.transform.localRotation;
            t.localPosition = go.transform.localPosition;
        }
        return newGO;
    }

    public UILabel LabelMent
    {
        get { return labelMent; }
        set { labelMent = value; }
    }
    public UILabel LabelName
    {
        get { return labelName; }
        set { labelName = value; }
    }

    /// <summary>
    /// The setter also shows or hides logGo, so logGo must be assigned.
    /// </summary>
    public bool UseLog
    {
        set
        {
            useLog = value;
            logGo.SetActive(value);
        }

        get {
            return useLog;
        }
    }

	public bool UseSkip
	{
		set
		{
			useSkip = value;
			skipGo.SetActive(value);
		}
		
		get {
			return useSkip;
		}
	}

    public void setNameGo(bool isActive)
    {
        nameGo.SetActive(isActive);
    }
}
