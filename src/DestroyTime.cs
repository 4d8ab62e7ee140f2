/*
 * Plays the pooled destroy effect's particles, then returns it to the block pool after two
 * seconds.
 */
using UnityEngine;
using DG.Tweening;

public class DestroyTime : MonoBehaviour {

	public void StartRun(){
		GetComponent<ParticleSystem>().Play();
		DOTween.Sequence().AppendInterval(2).AppendCallback(delegate() {
			GameMgr.inst().blockControl.blockPool.Despawn(this.transform);
		});
	}

}
