/*
 * Plays one cutscene prefab at a time on top of the UI. Begin loads the prefab from Resources,
 * parents it under the UI root in front of the active panels, and starts PanelInFX, which ramps
 * BGM volume and runs either a bloom/lens-flare effect or a camera fade before calling
 * CutScene.Play. End starts PanelOutFX, which waits, runs the matching out transition, then stops
 * tweens and sound, removes effects, destroys the prefab and fires the end delegate. Skip does
 * that same teardown at once unless the out transition is already running. targetCutscene marks an
 * active cutscene, and m_endDelegate is cleared each time it fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CutSceneManager : MonoBehaviour
{
    /// <summary>
    /// Filled with DataFormCutscene.resName to form the Resources path; for example resName "intro"
    /// gives "cutscenes/intro".
    /// </summary>
    private const string CUT_SCENE_DIR = "cutscenes/{0}";
    private const string CUT_SCENE_NAME = "cs_{0}_{1}_{2}_{3}";

    /// <summary>
    /// Set in Awake, so it refers to whichever instance awoke last.
    /// </summary>
    public static CutSceneManager instance;
    /// <summary>
    /// Invoked when playback ends or is skipped, or at once when Begin gets null data; it is set to
    /// null after each call so it fires once per assignment.
    /// </summary>
    public CutSceneDelegate m_endDelegate;

    /// <summary>
    /// Non-null while a cutscene is active; Begin refuses to start another until teardown clears
    /// it.
    /// </summary>
    public CutScene targetCutscene;

    private CSVignetting postfx_vignetting;
    private CSBloomAndLensFlares postfx_bloomAndLensFlares;
    /// <summary>
    /// Copied into each cutscene in Begin; the in and out coroutines use it to choose between the
    /// post-process effect and the plain camera fade.
    /// </summary>
    private bool usePostProcess;
    /// <summary>
    /// True for the whole of PanelOutFX so that Skip cannot run a second teardown.
    /// </summary>
    private bool isPlayingPanelOutFX;

    private float fxInDuration = 2.0f;
    private float fxOutDuration = 2.0f;

    /// <summary>
    /// Share of the in-effect time to wait before CutScene.Play; with the camera fade and
    /// fxInDuration 2, Play starts after 0.2 s.
    /// </summary>
    private float InnerFXDelayPercentage = 0.1f;

    public delegate void CutSceneDelegate();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A null delegate leaves any earlier stored delegate in place rather than clearing it.
    /// </summary>
    public void Begin(DataFormCutscene dataFormCutscene, CutSceneDelegate del)
    {
        if (del != null)
        {
            this.m_endDelegate = del;
        }

        Begin(dataFormCutscene);
    }

    public GameObject GetCutSceneGo(DataFormCutscene dataFormCutscene)
    {
        string target = string.Format(CUT_SCENE_DIR, dataFormCutscene.resName);
        GameObject go = (GameObject)Resources.Load(target);
        return go;
    }

    private void Begin(DataFormCutscene dataFormCutscene)
    {
        // Only one cutscene may play at a time; a second call is dropped with a warning.
        if (targetCutscene != (CutScene)null)
        {
            Debug.LogWarning("Already exist playing cutScene movie");
            return;
        }
        if (dataFormCutscene != null)
        {
            UIRoot uiRoot = GetUIRoot();
            // InstantiateGameObject returns null when Resources.Load found nothing, which leads to
            // the missing-prefab warning below.
            GameObject go = InstantiateGameObject((GameObject)GetCutSceneGo(dataFormCutscene), uiRoot.transform);
            if (go != null)
            {
                Vector3 v = go.transform.position;
                // Places the cutscene one unit below the lowest z of any active panel; panels at z
                // 0 and -5 give z -6.
                v.z = GetTopMenuZ() - 1;
                go.transform.position = v;

                CutScene cut = go.GetComponent<CutScene>();
                if (cut == (CutScene)null)
                {
                    Debug.LogWarning("Component data does not exist. check the prefab");
                    // Without a CutScene component the instance is destroyed and targetCutscene
                    // stays null, so a later Begin can still run.
                    Destroy(go);
                }
                else
                {
                    this.targetCutscene = cut;
                    this.targetCutscene.usePostProcess = this.usePostProcess;
                    this.targetCutscene.dataFormCutscene = dataFormCutscene;

                    BeginFX(go);
                }
            }
            else
            {
                Debug.LogWarning("prefab data does not exist. check the resources folder");
            }
        }
        else
        {
            // With no data nothing plays, but the end delegate still fires so the caller's flow
            // continues.
            if (m_endDelegate != null)
            {
                m_endDelegate();
                m_endDelegate = null;
            }
        }
    }



    public void End(GameObject targetGo)
    {
        EndFX(targetGo);
    }

    public void Skip(GameObject targetGo)
    {
        // Ignored during the out transition, because PanelOutFX will finish the teardown and fire
        // the delegate itself.
        if (this.isPlayingPanelOutFX == true)
            return;

        // Stops every running iTween, including the volume ramp started by the in or out
        // coroutine.
        iTween.Stop();

        ESoundManager.Instance.StopBgm();
        ESoundManager.Instance.SetVolume(1.0f);

        Utils.CameraUtils.FadeCamera(1.0f, 1.0f, 0);
        this.RemovePostProcessFX();

        // Clearing targetCutscene before destroying the object is what lets the next Begin
        // proceed.
        if (this.targetCutscene != (CutScene)null)
        {
            this.targetCutscene = null;
            Destroy(targetGo);
        }

        if (m_endDelegate != null)
        {
            m_endDelegate();
            m_endDelegate = null;
        }
        else
        {
            Utils.CameraUtils.FadeCamera(0, 0, 0);
        }
    }

    private void BeginFX(GameObject targetGo)
    {
        StartCoroutine(PanelInFX(targetGo));
    }

    private void EndFX(GameObject targetGo)
    {
        StartCoroutine(PanelOutFX(targetGo));
    }

    /// <summary>
    /// Starts the BGM, enables the UI camera, runs the in transition, waits a fraction of its
    /// length, then starts the cutscene.
    /// </summary>
    private IEnumerator PanelInFX(GameObject targetGo)
    {
        UIRoot uiRoot = GetUIRoot();
        UICamera cam = UICamera.FindCameraForLayer(uiRoot.gameObject.layer);

        ESoundManager.Instance.StopBgm();
        ESoundManager.Instance.PlayBgm(targetCutscene.dataFormCutscene.bgmName);

        if (this.targetCutscene != (CutScene)null)
        {

            SetUICamera(GetUIRoot(), true);


            float fxDelay = 0;

            if (this.targetCutscene.usePostProcess == true)
            {
                // fxDelay is the effect's returned duration times InnerFXDelayPercentage; if the
                // effect returns 3, fxDelay is 0.3, volume ramps over 2.3 s and Play starts after
                // 0.3 s. An invalue of 0 adds no effect and gives no wait.
                fxDelay = AddBloomAndLensFlaresPFX(cam.gameObject, targetCutscene.dataFormCutscene.invalue, true, (iTween.EaseType)targetCutscene.dataFormCutscene.easetype_in) * InnerFXDelayPercentage;


                iTween.ValueTo(base.gameObject, iTween.Hash(
                        "from", 0f
                        , "to", 1f
                        , "time", fxInDuration + fxDelay
                        , "onupdate", "volumeChange"
                        ));

                yield return new WaitForSeconds(fxDelay);
            }
            else
            {
                // Sign of invalue picks the fade color: positive fades through white, zero or
                // negative through black.
                Color color = targetCutscene.dataFormCutscene.invalue > 0 ? Color.white : Color.black;
                float time = fxInDuration;

                Utils.CameraUtils.FadeCamera(0, 1.0f, time, color, (iTween.EaseType)targetCutscene.dataFormCutscene.easetype_in);

                iTween.ValueTo(base.gameObject, iTween.Hash(
                         "from", 0f
                         , "to", 1f
                         , "time", time
                         , "onupdate", "volumeChange"
                         ));

                yield return new WaitForSeconds(time * InnerFXDelayPercentage);

            }

            this.targetCutscene.Play();

        }
        else
        {
            if (m_endDelegate != null)
            {
                m_endDelegate();
                m_endDelegate = null;
            }
        }
    }
    /// <summary>
    /// Toggles only the first UICamera found under the root: enabled when a cutscene begins,
    /// disabled after the out transition finishes.
    /// </summary>
    void SetUICamera(UIRoot uiRoot, bool isActivate)
    {
        UICamera uiCamera = uiRoot.GetComponentInChildren<UICamera>();

        if(uiCamera != null)
        {
            uiCamera.enabled = isActivate;
        }
    }
    /// <summary>
    /// Called by iTween through the "onupdate" name string, so renaming this method breaks the
    /// volume ramps.
    /// </summary>
    void volumeChange(float value)
    {
        ESoundManager.Instance.SetVolume(value);
    }

    /// <summary>
    /// Waits fxOutDuration, runs the out transition, waits fxOutDuration again, then tears down; on
    /// the camera-fade path an outvalue of -1.5 gives about 2 + 3.5 + 2 = 7.5 s before the delegate
    /// fires.
    /// </summary>
    private IEnumerator PanelOutFX(GameObject targetGo)
    {
        this.isPlayingPanelOutFX = true;

        UIRoot uiRoot = GetUIRoot();
        UICamera cam = UICamera.FindCameraForLayer(uiRoot.gameObject.layer);

        yield return new WaitForSeconds(fxOutDuration);

        if (this.targetCutscene != (CutScene)null)
        {
            if (this.targetCutscene.usePostProcess == true)
            {
                // Unlike the in transition, the full effect duration is waited here rather than a
                // fraction of it.
                float fxDelay = AddBloomAndLensFlaresPFX(cam.gameObject, targetCutscene.dataFormCutscene.outvalue, false, (iTween.EaseType)targetCutscene.dataFormCutscene.easetype_out);



                iTween.ValueTo(base.gameObject, iTween.Hash(
                                    "from", 1f
                                    , "to", 0f
                                    , "time", fxOutDuration + fxDelay
                                    , "onupdate", "volumeChange"
                                    ));


                yield return new WaitForSeconds(fxDelay);


            }
            else
            {
                Color color = targetCutscene.dataFormCutscene.outvalue > 0 ? Color.white : Color.black;
                // The magnitude of outvalue lengthens the fade; its sign only picks the color.
                float time = Mathf.Abs(targetCutscene.dataFormCutscene.outvalue) + fxOutDuration;


                Utils.CameraUtils.FadeCamera(1.0f, 0, time, color, (iTween.EaseType)targetCutscene.dataFormCutscene.easetype_out);


                iTween.ValueTo(base.gameObject, iTween.Hash(
                                     "from", 1f
                                    , "to", 0f
                                    , "time", time
                                    , "onupdate", "volumeChange"
                                    ));

                 yield return new WaitForSeconds(time);

            }
        }
        yield return new WaitForSeconds(fxOutDuration);

        iTween.Stop();

        ESoundManager.Instance.StopBgm();
        ESoundManager.Instance.SetVolume(1.0f);

        Utils.CameraUtils.FadeCamera(1.0f, 1.0f, 0);
        this.RemovePostProcessFX();

        if (this.targetCutscene != (CutScene)null)
        {
            this.targetCutscene = null;
            Destroy(targetGo);
        }

        if (m_endDelegate != null)
        {
            m_endDelegate();
            m_endDelegate = null;
        }
        else
        {
            Utils.CameraUtils.FadeCamera(0, 0, 0);
        }
        this.isPlayingPanelOutFX = false;

        // The UI camera is disabled last, after the end delegate has already run.
        SetUICamera(GetUIRoot(), false);
    }



    /// <summary>
    /// Adds the vignetting component only while none is held and returns its play duration,
    /// otherwise 0; a null target falls back to the UI camera's object.
    /// </summary>
    private float AddVignettingPFX(GameObject go = null)
    {
        UIRoot uiRoot = GetUIRoot();
        UICamera cam = UICamera.FindCameraForLayer(uiRoot.gameObject.layer);

        if (go == null)
        {
            go = cam.gameObject;
        }


        if (postfx_vignetting == null)
        {
            postfx_vignetting = go.AddComponent<CSVignetting>();
            float time = postfx_vignetting.Play(-40f);
            return time;
        }

        return 0f;
    }


    private float AddBloomAndLensFlaresPFX(GameObject go, float val, bool isIn, iTween.EaseType easetype)
    {
        UIRoot uiRoot = GetUIRoot();
        UICamera cam = UICamera.FindCameraForLayer(uiRoot.gameObject.layer);

        if (go == null)
        {
            go = cam.gameObject;
        }




        // A zero value adds no effect and reports zero duration; an existing component is reused
        // rather than added again.
        if (val != 0)
        {
            if (postfx_bloomAndLensFlares == null)
            {
                postfx_bloomAndLensFlares = go.AddComponent<CSBloomAndLensFlares>();
            }

            float returnTime = postfx_bloomAndLensFlares.Play(val, isIn, easetype);

            return returnTime;
        }

        return 0f;
    }

    private void RemovePostProcessFX()
    {
        if (postfx_bloomAndLensFlares != null)
        {
            Destroy(postfx_bloomAndLensFlares);
        }
        if (postfx_vignetting != null)
        {
            Destroy(postfx_vignetting);
        }
    }


    public UIRoot GetUIRoot()
    {
        GameObject go = GameInfo.Instance.GetUIRootGo();
        // Resolves the UI root through GameInfo on every call rather than caching it.
        UIRoot uiRoot = go.GetComponent<UIRoot>();
        return uiRoot;
    }

    /// <summary>
    /// Returns the smallest local z among active panels, starting from 0, so the result is never
    /// above 0; inactive panels are ignored.
    /// </summary>
    public float GetTopMenuZ()
    {
        float topLayerZ = 0;
        UIRoot uiRoot = GetUIRoot();
        UIPanel[] panels = uiRoot.GetComponentsInChildren<UIPanel>();

        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i].gameObject.activeSelf == true)
            {
                float topZ = panels[i].transform.localPosition.z;
                if (topZ < topLayerZ)
                {
                    topLayerZ = topZ;
                }
            }
        }

        return topLayerZ;
    }

    /// <summary>
    /// Returns null for a null prefab; with a parent it keeps the prefab's local rotation and
    /// position under the new parent but resets the scale to one.
    /// </summary>
    public GameObject InstantiateGameObject(GameObject go, Transform parent = null)
    {
        if (go == null)
            return null;

        GameObject g = (GameObject)Instantiate(go) as GameObject;

        if (parent != (Transform)null)
        {
            Transform t = g.transform;
            t.parent = parent;
            t.localScale = Vector3.one;
            t.localRotation = go.transform.localRotation;
            t.localPosition = go.transform.localPosition;
        }
        return g;
    }



    /// <summary>
    /// Loads every cutscene from GameData and plays the entry at index 3, or index 0 when the list
    /// has fewer than four; if one is already playing it is torn down instead.
    /// </summary>
    public void testPlay()
    {
        int count = 3;
        DataFormCutscene[] m_cutscene = null;
        if (m_cutscene == null)
        {
            Dictionary<int, DataFormCutscene> cuts = GameData.Instance.mCutscene.GetCutsceneList();
            m_cutscene = new DataFormCutscene[cuts.Values.Count];
            cuts.Values.CopyTo(m_cutscene, 0);

        }

        // A list of three entries has last index 2, so count falls back to 0.
        if (count > m_cutscene.Length - 1)
        {
            count = 0;
        }

        Debug.Log("test scene .values :" + m_cutscene[count]);




        // Alternates: this branch removes the current cutscene without firing the end delegate,
        // and the next call starts one.
        if (targetCutscene != (CutScene)null)
        {

            Utils.CameraUtils.FadeCamera(0, 0, 0);
            this.RemovePostProcessFX();
            Destroy(targetCutscene.gameObject);
        }
        else
        {
            instance.Begin(m_cutscene[count], null);
            count++;
        }
    }
}
