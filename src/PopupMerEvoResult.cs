/*
 * Plays the result screen after an evolution. SetData fills four avatar slots (the base mercenary,
 * two materials and the evolved form), hides both star groups and the description, and starts the
 * intro tweens. When the main tween finishes, AniComplete shows the description, spawns an effect,
 * plays a sound, sets the stars and starts the second effect tween. Exit calls the popupClosed
 * callback before hiding the popup, so the owner must set popupClosed first.
 */
using LitJson;
using System;
using UnityEngine;

public class PopupMerEvoResult : MonoBehaviour
{
	public delegate void PopupClosed();

	public ETweenBox ani;

	public ETweenBox ani2Txt;

	public ETweenBox aniEffect;

	public ETweenBox aniEffect2;

	public GameObject star3;

	public GameObject star4over;

	public MercenaryInfo evomer;

	public UILabel txtDesc;

	public GameObject avatarHolderMat1;

	public GameObject avatarHolderMat2;

	public GameObject avatarHolderMer;

	public GameObject avatarHolderEvo;

	public WELDARELGrid avatarGradeMat1;

	public WELDARELGrid avatarGradeMat2;

	public WELDARELGrid avatarGradeMer;

	public WELDARELGrid avatarGradeEvo;

	public GameObject fxEffectBox;

	public PopupClosed popupClosed;

	public void SetData(MercenaryInfo mer, MercenaryInfo mat1, MercenaryInfo mat2, MercenaryInfo evo)
	{
		MakeAvatar(avatarHolderEvo, avatarGradeEvo, evo);
		MakeAvatar(avatarHolderMat1, avatarGradeMat1, mat1);
		MakeAvatar(avatarHolderMat2, avatarGradeMat2, mat2);
		MakeAvatar(avatarHolderMer, avatarGradeMer, mer);
		// Kept for AniComplete, which reads the grade from this pre-evolution mercenary and not
		// from evo.
		evomer = mer;
		star3.SetActive(value: false);
		star4over.SetActive(value: false);
		txtDesc.text = DataString.Get("EVO_COMPLETE", "<>NAME<>", evo.mForm.name);
		txtDesc.gameObject.SetActive(value: false);
		// The handler is attached before Run so that the end of ani reaches AniComplete.
		ani.onComplete = AniComplete;
		ani.Run();
		ani2Txt.Run();
		aniEffect.Run();
	}

	private void AniComplete(ETweenBox tween)
	{
		txtDesc.gameObject.SetActive(value: true);
		UIUtil.MakeEffectFX("e_9006", fxEffectBox);
		ESoundManager.Instance.Play("event_42");
		if (evomer.mForm.grade >= 4)
		{
			star3.SetActive(value: false);
			star4over.SetActive(value: true);
		}
		else
		{
			star3.SetActive(value: false);
			star4over.SetActive(value: true);
		}
		aniEffect2.Run();
		ATManager.getInstance().ShowSubContent();
	}

	private void MakeAvatar(GameObject holder, WELDARELGrid grid, MercenaryInfo mer)
	{
		// Destroy is deferred to the end of the frame, so removing children while iterating the
		// transform does not upset the loop.
		foreach (Transform item in holder.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		// A null slot leaves the holder empty and hides every grade marker in its grid.
		if (mer == null)
		{
			foreach (Transform item2 in grid.transform)
			{
				item2.gameObject.SetActive(value: false);
			}
		}
		else
		{
			AvatarUtil.MakeAvatarWithUI(mer.mForm.avaid, holder.transform, false, null);
			int num = 0;
			foreach (Transform item3 in grid.transform)
			{
				item3.gameObject.SetActive(num < mer.mForm.grade);
				num++;
			}
			grid.repositionNow = true;
		}
	}

	private void Exit(GameObject go)
	{
		popupClosed();
		base.gameObject.SetActive(value: false);
	}
}
