/*
 * Plays a cutscene made of child objects whose names contain "frame". Awake runs Initialize, which
 * hides the skip text, makes sure a CutSceneManager exists and collects those frames. Play then
 * loads an asset bundle named from dataFormCutscene.resName and builds an atlas material from its
 * texture and alpha texture. It assigns each frame its sprite and then enables the frames' tweens.
 * The tweens call back into the handler methods here through eventReceiver. Play relies on
 * Initialize having filled the frames array first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutScene : MonoBehaviour
{
    /// <summary>
    /// Each {0} is filled with dataFormCutscene.resName; for example, "intro" gives
    /// "Cutscene/intro.prefab", "intro_tex", "intro_tex_alpha" and "intro_mat".
    /// </summary>
    const string PREFAB_RES_DIR = "Cutscene/{0}.prefab";
    const string PREFIX_TEX = "{0}_tex";
    const string PREFIX_ALPHA = "{0}_tex_alpha";
    const string PREFIX_MAT = "{0}_mat";


    public DataFormCutscene dataFormCutscene;
    UIAtlas mAtlas;

    Texture mtex;
    Texture mtexAlpha;

    public int id;

    public GameObject[] frames;
    GameObject txtSkipGo;

    public CutScene(int id)
    {
        this.id = id;
    }

    void Awake()
    {
        Initialize();
    }

    void OnDestroy()
    {
        Debug.Log("OnDestroy");
        mAtlas = null;
        mtex = null;
        mtexAlpha = null;
    }

    public bool usePostProcess;

    public void Initialize()
    {
        // Removes the suffix Unity adds to instantiated copies.
        name = name.Replace("(Clone)", string.Empty);

        Transform txtSkip = transform.FindChild("ment");
        if (txtSkip != null)
        {
            txtSkipGo = transform.FindChild("ment").gameObject;
            if (txtSkipGo != null)
            {
                txtSkipGo.SetActive(false);
            }
        }

        // Later methods call CutSceneManager.instance without a null check, so one is created here
        // and kept across scene loads.
        if (CutSceneManager.instance == null)
        {
            Debug.LogWarning("not exist CutSceneManager. automaticaly generate new one");
            GameObject newGo = new GameObject("CutsceneManager");
            newGo.AddComponent<CutSceneManager>();
            DontDestroyOnLoad(newGo);
        }

        // A depth of 3 searches up to three levels below the direct children. A matching child is
        // collected, but its own children are not searched.
        frames = FindChildrenListWithPrefixArray(gameObject, "frame", 3);
    }

    public void Play()
    {
        StartCoroutine(IEPlay());
    }

    IEnumerator IEPlay()
    {
        yield return new WaitForEndOfFrame();

        ABManager.AssetLoader loader = ABManager.Instans.GetLoader();
        string resName = string.Format(PREFAB_RES_DIR, dataFormCutscene.resName);

        yield return StartCoroutine(loader.LoadAsset(resName));
        // The loader is polled once per frame until it reports done, even after its coroutine has
        // returned.
        while (!loader.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        if (loader.error == null || loader.error == string.Empty)
        {
            SetAtlas(loader);

            yield return new WaitForEndOfFrame();
            PlayFrame();
        }
        else
        {
            Debug.LogWarning("Not exist Asset resources");
            // When the load fails, the cutscene is ended through the manager and no frame plays.
            CutSceneManager.instance.End(gameObject);
        }
    }

    void SetAtlas(ABManager.AssetLoader loader)
    {
        string resName = dataFormCutscene.resName;
        Object prefab = loader.ExtracT<Object>(resName);
        mtex = loader.ExtracT<Texture>(string.Format(PREFIX_TEX, resName));
        mtexAlpha = loader.ExtracT<Texture>(string.Format(PREFIX_ALPHA, resName));

        //Just for View mateiral
        mAtlas = ((GameObject)prefab).GetComponent<UIAtlas>();
        mAtlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored + Alpha Image"));
        mAtlas.spriteMaterial.SetTexture("_MainTex", mtex);
        mAtlas.spriteMaterial.SetTexture("_AlphaTex", mtexAlpha);

        InitFrame(resName);
        // The loader is unloaded only after the textures and sprites have been assigned.
        loader.Unload();
    }

    void InitFrame(string resName)
    {
        for (int i = 0; i < frames.Length; i++)
        {
            // Tweens are disabled and routed to this object first, so none of them run before
            // PlayFrame.
            ResetTweens(frames[i]);

            UISprite sprite = frames[i].GetComponent<UISprite>();
            if (sprite != null)
            {
                // For example, a sprite object named "frame02" with resName "intro" becomes
                // "intro02" as both its object name and its sprite name.
                string spriteFrameName = sprite.name.Replace("frame", string.Empty);
                sprite.name = sprite.spriteName = resName + spriteFrameName;
                sprite.atlas = mAtlas;
                sprite.MakePixelPerfect();
            }
        }
    }

    void PlayFrame()
    {
        for (int i = 0; i < frames.Length; i++)
        {
            PlayTweens(frames[i]);
        }
    }

    void ResetTweens(GameObject targetFrame)
    {
        UITweener[] tweens = targetFrame.GetComponents<UITweener>();

        foreach (UITweener tween in tweens)
        {
            tween.eventReceiver = gameObject;
            tween.ignoreTimeScale = false;
            tween.enabled = false;
        }
    }

    void PlayTweens(GameObject targetFrame)
    {
        UITweener[] tweens = targetFrame.GetComponents<UITweener>();
        foreach (UITweener tween in tweens)
        {
            tween.enabled = true;
        }
    }

    /// <summary>
    /// This is a tween callback. Exit only skips once this text is shown.
    /// </summary>
    void SkipOn(UITweener tween)
    {
        if (txtSkipGo != null)
        {
            txtSkipGo.SetActive(true);
        }
    }

    void Exit()
    {
        // Skip requests are ignored until SkipOn has activated the skip text.
        if (txtSkipGo != null && txtSkipGo.activeInHierarchy)
        {
            CutSceneManager.instance.Skip(gameObject);
        }
    }

    void CompleteAni(UITweener tween)
    {
        CutSceneManager.instance.End(gameObject);
    }

    void ActivateChild(UITweener tween)
    {
        Transform trans = tween.transform;
        foreach (Transform child in trans)
        {
            child.gameObject.SetActive(true);
        }
    }

    void ShakeEffect(UITweener tween)
    {
        // Each call adds another shake component to the tweened object rather than reusing one.
        ZALLEREX.ShakeEffect shakey = tween.gameObject.AddComponent<ZALLEREX.ShakeEffect>();
        shakey.width = 0f;
        shakey.height = 10f;
        shakey.duration = 0.75f;
        shakey.Run(0.25f);
    }

    public static GameObject[] FindChildrenListWithPrefixArray(GameObject go, string prefix, int depth)
    {
        return FindChildrenListWithPrefix(go, prefix, depth).ToArray();
    }
    /// <summary>
    /// Names are matched with Contains, so "bgframe" matches as well. Results follow child order,
    /// depth-first.
    /// </summary>
    public static List<GameObject> FindChildrenListWithPrefix(GameObject go, string prefix, int depth)
    {
        List<GameObject> res = new List<GameObject>();
        foreach (Transform childTrans in go.transform)
        {
            if (childTrans.name.Contains(prefix))
            {
                res.Add(childTrans.gameObject);
            }
            else if (depth > 0 && childTrans.childCount > 0)
            {
                res.AddRange(FindChildrenListWithPrefix(childTrans.gameObject, prefix, depth - 1));
            }
        }
        return res;
    }
}
