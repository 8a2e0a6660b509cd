using UnityEngine;

/// <summary>
/// An actor's animated body: plays numbered acts, falls back to baseAct when an act ends, and
/// reports touches and finished acts.
/// </summary>
public interface IAvatar
{
	int ACT_STAY { get; }
	int ACT_ATTACK { get; }
	int ACT_SKILL { get; }
	int ACT_DAMAGED { get; }
	int ACT_TIRED { get; }
	int ACT_DIE { get; }
	int ACT_INTRO { get; }

	IActor actor { get; set; }
	int baseAct { get; set; }
	int currentActNo { get; }
	bool isBack { get; set; }
	float alpha { get; set; }
	IActor.actFinished onActFinished { get; set; }
	avatarTouchEvent onTouchEvent { get; set; }

	void act(int actNo);
	void makeAvatar(string id);
	void OnClick();
	GameObject GameObject();
	Transform Transform();
}
