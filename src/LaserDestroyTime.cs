using UnityEngine;
using DG.Tweening;

public class LaserDestroyTime : MonoBehaviour {

	public float showTime=0.5f;

	public void StartRun(){
		// The laser returns to the pool after showTime, as DestroyTime does for its effect.
		DOTween.Sequence().AppendInterval(showTime).AppendCallback(delegate() {
			GameMgr.inst().blockControl.blockPool.Despawn(this.transform);
		});
	}

}
