/*
 * Runs the command attached to a dialogue entry and tells Dialogue whether to stop on that entry.
 * Flash, shake, fade and sound commands fire their effect and return true only when textID is not
 * "0". SetBG always returns true and hands the background change to Dialogue.SetMap, which waits
 * on the delay MakeFader returns.
 */
using UnityEngine;

[RequireComponent(typeof(global::Dialogue))]
public class DialogueCommander : MonoBehaviour {
	public DialogueCommander() { }

	public bool CheckCommand(DataFormDialogue data) {
		bool isCheckText = false;
		isCheckText = data.textID.Equals("0") ? false : true;
		switch (data.command) {
			case global::DataFormDialogue.Command.Empty:
				return isCheckText;
			case global::DataFormDialogue.Command.Black_Flash:
				MakeFlash(ExtendUtil.GetColorRGBA(0, 0, 0, 1f));
				return isCheckText;
			case global::DataFormDialogue.Command.Red_Flash:
				MakeFlash(ExtendUtil.GetColorRGBA(255, 0, 0, 1f));
				return isCheckText;
			case global::DataFormDialogue.Command.White_Flash:
				MakeFlash(ExtendUtil.GetColorRGBA(255, 255, 255, 1f));
				return isCheckText;
			case global::DataFormDialogue.Command.Fade_In:
				MakeFader(false);
				return isCheckText;
			case global::DataFormDialogue.Command.Fade_Out:
				MakeFader(true);
				return isCheckText;
			case global::DataFormDialogue.Command.Shake_High:
				MakeShake(20);
				return isCheckText;
			case global::DataFormDialogue.Command.Shake_Mid:
				MakeShake(10);
				return isCheckText;
			case global::DataFormDialogue.Command.Shake_Low:
				MakeShake(5);
				return isCheckText;
			case global::DataFormDialogue.Command.SetBG:
				// playNo 1 makes both fades immediate, with zero delay.
				setBg(data.commandArg, data.playNo == 1);
				return true;
			case global::DataFormDialogue.Command.SetTutoDone:
				return isCheckText;
			case global::DataFormDialogue.Command.Sound_Play:
				PlaySound(data.commandArg);
				return isCheckText;
			case global::DataFormDialogue.Command.Sound_Stop:
				StopAllSound();
				return isCheckText;
			default:
				//  실패는 조치하지 않는 다는 실패 눌러도 진행되도록한다..
				return isCheckText;
		}
	}

	private void setBg(string name, bool isFadeImmediate) {
		Debug.Log("commander setBg  arg :" + name);
		GetComponent<global::Dialogue>().SetMap(name, isFadeImmediate);
	}

	/// <summary>
	/// Reuses the object named "flasherParent" if one exists, otherwise creates it under this
	/// object. Each flash adds a new ScreenFlashEffect particle tinted with the given color.
	/// </summary>
	private void MakeFlash(Color c) {
		GameObject gobj = GameObject.Find("flasherParent");
		if (gobj == null) {
			gobj = ExtendUtil.AddEmptyChildToParentTypeNGUI("Flasher", gameObject);
		}
		gobj.name = "flasherParent";

		GameObject flasherEffectGobj = ExtendUtil.AddChildToParentTypeNGUIAllTransformCopy("dialogue/effect/ScreenFlashEffect", gobj);
		
		ParticleSystem psTemp = flasherEffectGobj.GetComponent<ParticleSystem>();
		psTemp.startColor = c;
	}

	/// <summary>
	/// Only one ShakeAnchor is kept: the anchor on the object currently named "shakeParent" is
	/// removed. The container's portrait object then takes that name and gets a new anchor that
	/// shakes it and the background, with powerValue for both options.
	/// </summary>
	private void MakeShake(int powerValue) {
		global::Dialogue diagram = gameObject.GetComponent<global::Dialogue>();
		GameObject target_portraitGo = diagram.targetDataContainer.portraitGo;

		GameObject shakeParent = GameObject.Find("shakeParent");

		if (shakeParent != null) {
			ShakeAnchor oldAnchor = shakeParent.GetComponent<ShakeAnchor>();
			if (oldAnchor != null) {
				DestroyImmediate(oldAnchor);
			}
		}
		shakeParent = target_portraitGo;
		shakeParent.name = "shakeParent";

		ShakeAnchor shakeAnchor = shakeParent.AddComponent<ShakeAnchor>();
		shakeAnchor.ShakeAnchorList.Add(shakeParent.transform);
		shakeAnchor.ShakeAnchorList.Add(diagram.bgGo.transform);
		shakeAnchor.SetOption(powerValue, powerValue);
		shakeAnchor.StartUpDownShake(null);
	}

	/// <summary>
	/// The delay equals time unless isFadeImmediate is set, in which case it is 0, so with the
	/// defaults a fade lasts 1 second. Fading out passes 1 then 0 to FadeCamera, and fading in
	/// passes 0 then 1.
	/// </summary>
	public float MakeFader(bool isFadeOut, bool isFadeImmediate = false, float time = 1.0f) {
		float delay = 0;

		if (!isFadeImmediate) {
			delay = 1;
		}

		delay = delay * time;

		if (isFadeOut) {
			Utils.CameraUtils.FadeCamera(1, 0, delay);
		} else {
			Utils.CameraUtils.FadeCamera(0, 1, delay);
		}

		return delay;
	}


	/// <summary>
	/// A name containing "bgm" in any letter case, such as "Bgm_Town", goes to PlayBgm; any other
	/// name goes to Play.
	/// </summary>
	private void PlaySound(string soundName) {
		if (soundName == null) {
			Debug.LogError("soundName is Null : " + soundName);
			return;
		}
		
		string lowerSoundName = soundName.ToLower();
		if (lowerSoundName.Contains("bgm")) {
			ESoundManager.Instance.PlayBgm(soundName);
		} else {
			ESoundManager.Instance.Play(soundName);
		}

	}

	private void StopAllSound() {
		ESoundManager.Instance.StopBgm();
	}
}
