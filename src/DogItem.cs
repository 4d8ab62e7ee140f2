/*
 * Moves the dog 7 units right over 3.8 seconds while the game waits in the ation state; every
 * non-item block it touches plays a sound and gets updateTextTotal, and afterwards the previous
 * state returns and the dog is destroyed.
 */
using DG.Tweening;
using UnityEngine;

public class DogItem : MonoBehaviour
{
    public LayerMask enterLayer;

    private void Start()
    {
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Every collider on layer 9 needs a Block component.
        if (other.gameObject.layer == 9)
        {
            Block block = other.gameObject.GetComponent<Block>();
            if (!block.isItem)
            {
                GameMgr.inst().musicControl.playSound(soundType.dogEat);
                block.updateTextTotal();
            }
        }
    }

    public void play(Vector2 pos)
    {
        GameMgr.inst().setGameState(gameState.ation);
        DOTween.Sequence().Append(transform.DOMove(pos + new Vector2(7f, 0f), 3.8f)).AppendCallback(delegate
        {
            GameMgr.inst().setGameState(GameMgr.inst().GetPreGameState());
            Destroy(gameObject);
        });
    }
}
