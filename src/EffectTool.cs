/*
 * Drives an effect preview scene: it loads a background map image, places avatar actors at fixed
 * seats on a panel, and spawns a copy of the selected effect prefab where an avatar is touched.
 * Setting the inspector flags setMap or setActor reruns the map load or the actor setup on the
 * next frame. A positive timeScale is applied once to Time.timeScale. The effect to spawn is
 * chosen by matching the input box text against the names in the effects list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NGUI4ECOL;

public class EffectTool : MonoBehaviour {
	public UIPanel panel;
	public UITexture map;
	public string mapName;
	public bool setMap;
	
	public GameObject prefActor;
	public string[] actors;
	public bool setActor;
		
	public GameObject effectBox4FX;
	
	public GameObject currentEffect;
	public UIInput input;
	private List<GameObject> avatars = new List<GameObject> ();
	public List<GameObject> effects = new List<GameObject> ();
	public float timeScale = 1.0f;
	void Start () {
		setMap = false;
		setActor = false;

		StartCoroutine(SetMap ());
		SetActor ();
		if (currentEffect != null) {
			input.text = currentEffect.name;
		}
	}
	private IEnumerator SetMap() {
		string path = Application.dataPath;
		path += "/ToolResources/";
		Debug.Log (path);		
		if (mapName.Length == 0) {
			yield break;
		}
		WWW www = new WWW ("file://"+path+mapName);
		yield return www;
		map.mainTexture = www.texture;
		// Positions and sizes the map as an 800 by 450 area with its corner at (-400, 225).
		map.transform.localPosition = new Vector3 (-400, 225, map.transform.localPosition.z);
		map.transform.localScale = new Vector3 (800, 450, 1);
		map.MakePixelPerfect ();
		
	}
	/// <summary>
	/// Destroys previously created actors before rebuilding, so toggling setActor again does not
	/// stack copies.
	/// </summary>
	private void SetActor() {
		foreach(GameObject ava in avatars) {
			if (ava != null) {
				Destroy(ava.gameObject);
			}
		}
		avatars = new List<GameObject>();
		List<Vector2> seat = new List<Vector2> ();
		seat.Add (new Vector2 (484, 204));
		seat.Add (new Vector2 (400, 162));
		seat.Add (new Vector2 (568, 246));
		seat.Add (new Vector2 (484, 120));
		seat.Add (new Vector2 (568, 162));
		seat.Add (new Vector2 (652, 204));
		// Each actor name takes the seat at the same index, and the seat list holds six positions.
		int length = actors.Length;
		for (int i = 0; i < length; i++) {
			GameObject ava = SetActor (actors [i]);
			if (ava) {
				Vector3 tmpV;
				tmpV = new Vector3();
				// Converts seat coordinates to panel-local ones by flipping y: seat (484, 204)
				// becomes (84, 21, 0.042). Because z grows with y, actors placed higher sit
				// deeper.
				tmpV.x = seat[i].x - 400;
				tmpV.y = 225 - seat[i].y;
				tmpV.z = tmpV.y/500;
				ava.transform.localPosition = tmpV;
			}
			// An empty name still adds a null entry, which keeps avatars aligned index by index
			// with actors.
			avatars.Add(ava);
		}
	}
	
	private GameObject SetActor(string name) {
		if (name.Length == 0) {
			return null;
		}
		// Wraps the avatar in its own child object. That wrapper is what gets positioned, so
		// onTouch and onClickAll read the position of the avatar's parent.
		GameObject go = NGUITools.AddChild (panel.gameObject);
		EAvatar4Tool avatar = NGUITools.AddChild<EAvatar4Tool>(go);
		UISprite spr = NGUITools.AddChild<UISprite>(avatar.gameObject);
		avatar.mSpr = spr;
		avatar.onTouchEvent = new avatarTouchEvent(onTouch);
		// The atlas load runs as a coroutine on this component, so the returned object has no
		// atlas on its sprite yet.
		StartCoroutine(avatar.makeAvatar(name));
		return go;
		
		
	}
	void onTouch(IAvatar avatar) {
		addFXEffect(avatar.Transform().parent.localPosition);
	}
	public GameObject addFXEffect(Vector3 position) {		
		GameObject effect = getEffect ();
		if (effect == null) {
			return null;
		}
		GameObject realEffect = Instantiate(effect) as GameObject;
		// The prefab's own local position is kept and added as an offset to the target position.
		Vector3 eposition = realEffect.transform.localPosition;
		realEffect.transform.parent = effectBox4FX.transform;
		position += eposition;
		realEffect.transform.localPosition = position;
		// Makes sure every spawned copy carries an NcAutoDestruct component.
		if (realEffect.GetComponent<NcAutoDestruct>()==null) {
			realEffect.AddComponent<NcAutoDestruct>();
		}
		return realEffect;
	}
	
	void Update() {
		if (setMap) {
			setMap = false;
			StartCoroutine(SetMap());
		}
		if (setActor) {
			setActor = false;
			SetActor();
		}
		// Applies a positive timeScale once and then zeroes the field, so a new value set later
		// takes effect on the next frame.
		if (timeScale > 0) {			
			Time.timeScale = timeScale;
			timeScale = 0;
		}
	}
	
	GameObject getEffect() {
		// Searches only when the input text differs from the current effect. If nothing matches,
		// the current effect stays and the input text is reset to its name.
		if (currentEffect.name != input.text) {
			int length = effects.Count;
			for (int i = 0; i<length; i++) {
				GameObject effect = effects[i];
				if (effect != null) {
					if (effect.name == input.text) {
						currentEffect = effect;
						break;
					}
				}
			}
		}
		input.text = currentEffect.name;
		return currentEffect;
	}
	void onClickAll() {
		foreach(GameObject go in avatars) {
			if (go != null) {
				EAvatar4Tool avatar = go.transform.GetComponentInChildren<EAvatar4Tool>();
				if (avatar != null) {
					addFXEffect(avatar.transform.parent.localPosition);
				}
			}
		}
	}
}
