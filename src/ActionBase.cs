/*
 * Holds the acting actor, its target list and the actor list manager for derived actions. It also
 * plays a zoom and slow-motion beat on the first target when a player-side attack lands the last
 * attack of the last wave.
 */
using System.Collections.Generic;

/// <summary>
///  行動の基底クラス
/// </summary>
public class ActionBase
{
	// 行動するアクター
	protected IActor _currentActor;
    // 対象アクター
	protected List<IActor> _targetList;
	protected ActorListManager _listManager;

	/// <summary>
	/// 対象と
	/// </summary>
	/// <value>The target list.</value>
	public List<IActor> targetList {
		get{ return this._targetList; }
		set{this._targetList = value;}
	}

	public ActorListManager listManager {
		protected get{ return this._listManager;}
		set{this._listManager = value;}
	}

    protected void ShowLastAttackEffect()
    {
        // The three guards run in order and any one ends the effect, so only a non-enemy actor in
        // the last wave whose attack passes CheckLastAttack gets it; _targetList must hold at
        // least one actor by then.
        if (!this._currentActor.main.IsLastWave())
        {
            return;
        }

        if (this._currentActor.isEnemy)
        {
            return;
        }

        if (!this.listManager.CheckLastAttack())
        {
            return;
        }

        this._currentActor.main.SetZoomIn(this._targetList[0].transform, 0.3f);
        this._currentActor.main.battleTime.OnSlow(0.3f);
        // The zoom-in and slowdown share 0.3 and the zoom-out and slowdown end share 1.0, so the
        // camera and the time scale change together.
        this._currentActor.main.SetZoomOut(0.3f, 1.0f);
        this._currentActor.main.battleTime.OffSlow(1.0f);
    }
}
