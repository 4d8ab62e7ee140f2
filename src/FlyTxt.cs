/*
 * Floats the pooled text up 0.5 units over 0.8 seconds, holds it for half a second, then despawns
 * it to the block pool.
 */
using UnityEngine;
using DG.Tweening;
public class FlyTxt : MonoBehaviour {

	public void fly(){


		DOTween.Sequence().Append(transform.DOMoveY(transform.position.y +0.5f,0.8f).SetEase(Ease.OutCubic)).AppendInterval(0.5f).
			AppendCallback(delegate {
			GameMgr.inst().blockControl.blockPool.Despawn(this.transform);
		});
			
	}
}
