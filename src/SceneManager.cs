/*
 * Base class for scene controllers. It holds one static full-screen fade sprite under the Camera
 * object, created once and kept across loads, which FadeIn and FadeOut tween and whose durations
 * callers wait on. LoadScene hands the transition to SceneChanger, which calls FadeOut. InitScene
 * releases the input lock that SceneChanger takes. Subclasses may override Awake, Init, LoadScene
 * and the TutoCustomFunc hooks.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {
	protected GameObject mPanel;
    /// <summary>
    /// Static, so every scene controller shares the same fader.
    /// </summary>
    protected static UISprite mFade;
	protected UILabel mServer;
	protected string sceneName = string.Empty;
	public static SceneManager currentScene;

	private float mDuration = 0.2f;
	private bool isMadeFade = false;

	public string SceneName{
		get { return this.sceneName; }
	}

	protected virtual void Awake(){
		Utils.CameraUtils.FadeCamera(0,0,0);
	}

	void Start () {
		currentScene = null;
	}

	protected virtual void Init () {	
		mPanel = GameObject.Find("Panel");
	}

	protected UILabel makeLabel( string text, float size, Vector3 pos) {
		GameObject GOBJ_FONTS = GameInfo.Instance.fontPrefab;
		UILabel label = NGUITools.AddWidget<UILabel>(mPanel);
		label.font = GOBJ_FONTS.GetComponent<UIFont>();
		label.text = text;
		label.effectStyle = UILabel.Effect.Outline;

		label.transform.localScale = new Vector3( size, size, 1);
		label.transform.localPosition = pos;
		return label;
	}
	
	protected UILabel makeLabel( string text, float size, Vector3 pos, UIWidget.Pivot pivot) {
		GameObject GOBJ_FONTS = GameInfo.Instance.fontPrefab;
		UILabel label = NGUITools.AddWidget<UILabel>(mPanel);
		label.font = GOBJ_FONTS.GetComponent<UIFont>();
		label.text = text;
		label.effectStyle = UILabel.Effect.Outline;
		label.pivot = pivot;
		label.transform.localScale = new Vector3( size, size, 1);
		label.transform.localPosition = pos;
		return label;
	}

	protected void InitScene() {
		ScreenLock.Instance.UnLockWithoutImg();
	}

	/// <summary>
	/// isMadeFade is kept per instance, so each controller runs this setup only once. When the
	/// static sprite already exists, it is just reparented under the Camera object that is found
	/// now.
	/// </summary>
	protected void CreateFade() {
		if( this.isMadeFade == false )
		{
			this.isMadeFade = true;

			if( mFade == null)
			{
				GameObject atlasPrefab = Resources.Load( "Atlas/scene_effect" ) as GameObject;
				if(atlasPrefab != null)
				{
					UIAtlas atlas = atlasPrefab.GetComponent<UIAtlas>();
					mFade = NGUITools.AddSprite(GameObject.Find("Camera"), atlas, "empty" );
					mFade.name = "fader";
					mFade.transform.localPosition = new Vector3( 0, 0, -520);
					mFade.transform.localScale = new Vector3( 1280, 720, 1 );
					DontDestroyOnLoad(mFade.gameObject);
				}
			}
			else
			{
				mFade.transform.parent = GameObject.Find("Camera").transform;
			}
		}
	}

	public float FadeIn() {
		Debug.Log ("FadeIn Test");
		CreateFade();
		
		mFade.alpha = 1.0f;
		TweenAlpha.Begin( mFade.gameObject, this.mDuration, 0f).ignoreTimeScale = false;
		// The duration is returned so callers can wait it out.
		return mDuration;
	}

	public void FadeInAfterWave() {
		CreateFade();

		mFade.alpha = 1.0f;
		TweenAlpha.Begin( mFade.gameObject, this.mDuration, 0f).ignoreTimeScale = false;
	}

	public float FadeIn(float duration) {
		CreateFade();
		
		mFade.alpha = 1.0f;
		TweenAlpha.Begin( mFade.gameObject, duration, 0f).ignoreTimeScale = false;
		return duration;
	}
	
	/// <summary>
	/// Tweens from transparent to opaque, covering the scene; SceneChanger waits the returned 0.2
	/// seconds before loading.
	/// </summary>
	public float FadeOut() {
		CreateFade();

		mFade.alpha = 0f;
		TweenAlpha.Begin( mFade.gameObject, this.mDuration, 1f).ignoreTimeScale = false;
		return this.mDuration;
	}

	public float FadeOut(float duration) {
		CreateFade();
		mFade.alpha = 0f;
		TweenAlpha.Begin( mFade.gameObject, duration, 1f).ignoreTimeScale = false;
		return duration;
	}

	/// <summary>
	/// Covers the screen at once with no tween, leaving alpha at 1 for a later FadeIn to clear.
	/// </summary>
	public void FadeOutImmediate() {
		CreateFade();
		mFade.alpha = 1f;
	}
	
	/// <summary>
	/// Subclasses may override this to change how a scene is left.
	/// </summary>
	public virtual void LoadScene(string scene) {
		StartCoroutine( SceneChanger.LoadLevel(this, scene) );
	}

	/// <summary>
	/// 해당 함수가 밖에서 돌고있는 튜토리얼 액션에 끼어들기를 해서, 해당 메세지를 자식 클래스에서 받으려면
	/// virtual 로 구현하고 자식이 기능을 덮어 씌워줘야 한다
	/// </summary>
	public virtual void TutoCustomFunc0(){}
	public virtual void TutoCustomFunc1(){}
	public virtual void TutoCustomFunc2(){}
}
