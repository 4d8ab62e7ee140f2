/*
 * Runs the board of pooled blocks. Each turn, moveBlock starts one coroutine per block to raise it
 * by moveGapY. When the last coroutine finishes, moveOver either ends the game or adds a new row
 * of five or six slots and hands control back with ballsControl.setWaitBall. Each new slot gets a
 * prefab chosen by blockPbl weights and a value scaled by the current round, or it stays empty.
 * Empty slots are kept in emptyPos so createItem can drop items into them, and save and loadSave
 * store blockLst and emptyPos in PlayerPrefs under matching indices.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockControl : MonoBehaviour
{
    /// <summary>
    /// Local origins of the first slot in six-slot and five-slot rows; moveOver chooses one by
    /// round parity, while myStart uses only startPos6.
    /// </summary>
    public Vector2 startPos6;
    public Vector2 startPos5;

    private float blockGap = 0.7f;

    /// <summary>
    /// Height every block climbs per turn, also the spacing of the three starting rows and the step
    /// empty slots follow.
    /// </summary>
    public float moveGapY = 1.1f;

    public float blockGap5 = 1f;

    public float blockGap6 = 0.7f;

    /// <summary>
    /// Largest random shift of a new slot: moveOver scales it by a value in [-1, 1], so (0.1, 0)
    /// moves a slot up to 0.1 left or right.
    /// </summary>
    public Vector2 offsetXY6;

    public Vector2 offsetXY5;

    public float blockMoveSpeed = 5f;

    /// <summary>
    /// Relative weights per prefab index in blocks; index 6 is skipped while no new ball may be
    /// made, and the final weight picks no prefab and leaves the slot empty.
    /// </summary>
    public List<int> blockPbl;

    public List<GameObject> blocks;

    public GameObject destroyEffect;

    public GameObject addTxt;

    public GameObject bigTxt;

    public Transform laserEffect;

    public Transform dogItemTr;

    /// <summary>
    /// Blocks that stopped above 4.65 this turn and get a warning shake; waringLst holds those
    /// above 5.72 that ended the game.
    /// </summary>
    private List<Transform> willWaringLst = new List<Transform>();

    private List<Transform> waringLst = new List<Transform>();

    public string poolName = "blockpool";

    /// <summary>
    /// Running count handed to initText; it only grows.
    /// </summary>
    private int totalBlocks;

    /// <summary>
    /// Coroutines started this turn, compared with moveOverNum to find the last one to finish.
    /// </summary>
    private int moveNum;

    private int moveOverNum;

    private List<Transform> blockLst = new List<Transform>();

    [HideInInspector]
    public SpawnPool blockPool;

    private List<Block> willRemoveItem = new List<Block>();

    /// <summary>
    /// Local positions of slots with no block, shifted up with the rows in moveOver.
    /// </summary>
    private List<Vector2> emptyPos = new List<Vector2>();

    /// <summary>
    /// Highest local y reached this turn; moveBlock resets it to 0.
    /// </summary>
    private float highestPosY;

    public LayerMask rayLayer;

    private void Awake()
    {
        GameMgr.inst().blockControl = this;
        // Needs a pool named poolName to be registered in PoolManager before Awake runs.
        blockPool = PoolManager.Pools[poolName];
    }

    private void Start()
    {
    }

    public void save()
    {
        // Index i here must match the index loadSave later uses for the same block.
        PlayerPrefs.SetInt("blocksTotalNum", blockLst.Count);
        for (int i = 0; i < blockLst.Count; i++)
        {
            blockLst[i].GetComponent<Block>().save(i);
        }
        int count = emptyPos.Count;
        PlayerPrefs.SetInt("emptyPosCount", count);
        for (int j = 0; j < count; j++)
        {
            PlayerPrefs.SetFloat("emptyPosX" + j, emptyPos[j].x);
            PlayerPrefs.SetFloat("emptyPosY" + j, emptyPos[j].y);
        }
    }

    /// <summary>
    /// Appends to blockLst and emptyPos, so the lists are expected to be empty, as after clear.
    /// </summary>
    public void loadSave()
    {
        int blockCount = PlayerPrefs.GetInt("blocksTotalNum", 0);
        for (int i = 0; i < blockCount; i++)
        {
            int type = PlayerPrefs.GetInt("blockType" + i);
            Transform block = blockPool.Spawn(blocks[type]);
            block.transform.parent = transform;
            totalBlocks = totalBlocks + 1;
            block.GetComponent<Block>().loadSave(i);
            blockLst.Add(block);
        }
        int emptyCount = PlayerPrefs.GetInt("emptyPosCount", 0);
        for (int j = 0; j < emptyCount; j++)
        {
            float x = PlayerPrefs.GetFloat("emptyPosX" + j, 0f);
            float y = PlayerPrefs.GetFloat("emptyPosY" + j, 0f);
            emptyPos.Add(new Vector2(x, y));
        }
    }

    public void myStart()
    {
        // Three rows of six slots with no random shift; any slot may come out empty.
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                Vector2 pos = startPos6 + new Vector2(j * blockGap6, i * moveGapY);
                createNewBlock(pos);
            }
        }
    }

    private void createNewBlock(Vector2 pos)
    {
        int count = blockPbl.Count;
        int sum = 0;
        int total = 0;
        for (int i = 0; i < count; i++)
        {
            total += blockPbl[i];
        }
        bool canCreateBall = GameMgr.inst().ballsControl.canCreateNewBall();
        // The roll covers every weight, including the final empty-slot weight; without a ball
        // allowed, the range shrinks by weight 6, which the loop below skips.
        int rand = Random.Range(0, total);
        if (!canCreateBall)
        {
            rand = Random.Range(0, total - blockPbl[6]);
        }
        int index = -1;
        // The loop stops before the final weight, so a roll in that share keeps index at -1. With
        // weights totalling 100 and a final weight of 10, about one slot in ten stays empty.
        for (int j = 0; j < count - 1; j++)
        {
            if (j == 6 && !canCreateBall)
            {
                continue;
            }
            sum += blockPbl[j];
            if (rand < sum)
            {
                index = j;
                break;
            }
        }
        if (index != -1)
        {
            createNewBlock(pos, blocks[index]);
        }
        else
        {
            emptyPos.Add(pos);
        }
    }

    public void createNewBlock(Vector2 pos, GameObject prefab, bool havaAtion = false)
    {
        Transform block = blockPool.Spawn(prefab);
        block.transform.parent = transform;
        block.transform.localPosition = pos;
        float round = GameMgr.inst().shootControl.round;
        // Every three games played lower maxRate by 0.5/14, capped at 14 steps: 21 games give
        // playLevel 7 and maxRate 4.75, so it ranges from 5 down to 4.5.
        int playLevel = GameMgr.inst().totalPlayNum / 3;
        playLevel = playLevel > 14 ? 14 : playLevel;
        float maxRate = 5f - playLevel / 14f * 0.5f;
        // With an 85% chance the value is round times 0.7 to 2, otherwise round times 2.8 to
        // maxRate, rounded up; in round 10 that is 7 to 20, or 28 up to 50.
        int value = (int)Mathf.Ceil(Random.Range(0f, 1f) < 0.85 ? round * Random.Range(0.7f, 2f) : round * Random.Range(2.8f, maxRate));
        totalBlocks++;
        block.GetComponent<Block>().initText(value, totalBlocks);
        blockLst.Add(block);
        if (havaAtion)
        {
            Vector3 oriPos = block.transform.localPosition;
            Vector2 localScale = block.transform.localScale;
            block.transform.localPosition = new Vector3(0.27f, 4.28f, -1f);
            Tween growTween = block.transform.DOScale(new Vector2(1.5f, 1.5f), 0.5f).SetEase(Ease.OutBounce);
            Tween moveTween = block.transform.DOLocalMove(new Vector2(oriPos.x, oriPos.y), 0.5f);
            // Timeline: bounce to 1.5 scale over 0.5 s, hold to 1 s, then move into the slot while
            // scaling back over 0.5 s.
            DOTween.Sequence().Append(growTween).AppendInterval(0.5f)
                .Append(moveTween)
                .Insert(1f, block.transform.DOScale(localScale, 0.5f))
                .AppendCallback(delegate
                {
                    block.transform.localPosition = oriPos;
                    // Restores the state that createItem replaced with ation.
                    GameMgr.inst().setGameState(GameMgr.inst().GetPreGameState());
                });
        }
    }

    public bool createItem(blockType type)
    {
        if (type == blockType.ironDog)
        {
            if (blockLst.Count > 0)
            {
                Transform highest = null;
                // Finds the highest non-item block by world y; items do not count.
                foreach (Transform blk in blockLst)
                {
                    if (blk.GetComponent<Block>().isItem)
                    {
                        continue;
                    }
                    if (null == highest)
                    {
                        highest = blk;
                    }
                    else if (blk.position.y > highest.position.y)
                    {
                        highest = blk;
                    }
                }
                if (null != highest)
                {
                    Vector2 dogPos = new Vector2(-3.3f, highest.position.y);
                    Transform dog = Instantiate(dogItemTr);
                    dog.position = dogPos;
                    dog.GetComponent<DogItem>().play(dogPos);
                    return true;
                }
            }
            // Also returned when the board is empty or holds only items.
            return false;
        }
        if (emptyPos.Count > 0)
        {
            Vector2 itemPos = emptyPos[Random.Range(0, emptyPos.Count)];
            // Taking the slot out keeps two items from landing on the same spot.
            emptyPos.Remove(itemPos);
            GameMgr.inst().setGameState(gameState.ation);
            // Enum values are one ahead of their prefab index in blocks.
            createNewBlock(itemPos, blocks[(int)type - 1], true);
            return true;
        }
        return false;
    }

    public void moveBlock()
    {
        moveNum = 0;
        moveOverNum = 0;
        highestPosY = 0f;
        willWaringLst.Clear();
        waringLst.Clear();
        // Items queued during the last turn are destroyed before the blocks move.
        roudPreFinish();
        foreach (Transform block in blockLst)
        {
            moveNum++;
            // Every coroutine starts in this frame and yields before finishing while moveGapY is
            // nonzero, so moveNum is final before any coroutine ends.
            StartCoroutine(move(block, block.localPosition + new Vector3(0f, moveGapY, 0f)));
        }
        if (moveNum == 0)
        {
            // With no blocks, no coroutine would ever call moveOver.
            moveOver();
        }
    }

    private IEnumerator move(Transform target, Vector3 toPos)
    {
        while (target.localPosition != toPos)
        {
            // MoveTowards returns toPos exactly once it is in reach, so the equality test ends the
            // loop.
            target.localPosition = Vector3.MoveTowards(target.localPosition, toPos, Time.deltaTime * blockMoveSpeed);
            yield return 0;
        }
        Block block = target.GetComponent<Block>();
        // Above 5.72 an ordinary block ends the game, while an item there just leaves the list and
        // is despawned. Above 4.65 a block only queues a warning shake.
        if (target.localPosition.y > 5.72f)
        {
            if (!block.isItem)
            {
                waringLst.Add(target);
                GameMgr.inst().setGameState(gameState.gameOver);
            }
            else
            {
                blockLst.Remove(target);
                blockPool.Despawn(target);
            }
        }
        else if (target.localPosition.y > 4.65f && !block.isItem)
        {
            willWaringLst.Add(target);
        }
        highestPosY = target.localPosition.y > highestPosY ? target.localPosition.y : highestPosY;
        moveOverNum++;
        // Only the last coroutine to finish runs moveOver, once per turn.
        if (moveOverNum == moveNum)
        {
            moveOver();
        }
    }

    public void deleteWaringBlock()
    {
        foreach (Transform waring in waringLst)
        {
            removeBlock(waring);
        }
    }

    public void moveOver()
    {
        if (GameMgr.inst().GetGameState() == gameState.gameOver)
        {
            if (waringLst.Count > 0)
            {
                // Save data is switched off so the lost game cannot be resumed.
                PlayerPrefs.SetInt("isSave", 0);
                GameMgr.inst().canSave = false;
                foreach (Transform waring in waringLst)
                {
                    waring.DOShakePosition(1.5f, 0.1f, 10, 22f, false, false);
                }
                DOTween.Sequence().AppendInterval(1.5f).AppendCallback(delegate
                {
                    GameMgr.inst().uiControl.gameOver();
                });
            }
            else
            {
                GameMgr.inst().uiControl.gameOver();
            }
            return;
        }
        // Runs backwards so RemoveAt does not skip entries; slots above the highest moved block
        // are dropped, and with no blocks that is every slot above 0.
        for (int idx = emptyPos.Count - 1; idx >= 0; idx--)
        {
            emptyPos[idx] += new Vector2(0f, moveGapY);
            if (emptyPos[idx].y > highestPosY)
            {
                emptyPos.RemoveAt(idx);
            }
        }
        // Odd rounds add six slots, even rounds five: round 3 gives six at blockGap6 spacing.
        int rowCount = GameMgr.inst().shootControl.round % 2 != 0 ? 6 : 5;
        float gap = rowCount == 5 ? blockGap5 : blockGap6;
        Vector2 startPos = rowCount == 5 ? startPos5 : startPos6;
        Vector2 offset = rowCount == 5 ? offsetXY5 : offsetXY6;
        for (int i = 0; i < rowCount; i++)
        {
            Vector2 pos = startPos + new Vector2(i * gap, 0f) + offset * Random.Range(-1f, 1f);
            createNewBlock(pos);
        }
        if (willWaringLst.Count > 0)
        {
            foreach (Transform willWaring in willWaringLst)
            {
                willWaring.DOShakePosition(1.5f, 0.1f, 10, 22f, false, false);
            }
            DOTween.Sequence().AppendInterval(1.5f).AppendCallback(delegate
            {
                // Control returns to the balls only after the warning shake ends.
                GameMgr.inst().ballsControl.setWaitBall();
            });
        }
        else
        {
            GameMgr.inst().ballsControl.setWaitBall();
        }
    }

    public void addEmptyPos(Vector2 pos)
    {
        emptyPos.Add(pos);
    }

    public void rayCheck(Vector2 pos, Vector2 localPos, int dir = 0)
    {
        RaycastHit2D[] hits;
        Transform laser = blockPool.Spawn(laserEffect);
        GameMgr.inst().musicControl.playSound(soundType.thunder);
        // dir 0 sweeps a row from x -2.4 across 4.8 units and shows the laser. Any other dir
        // sweeps a column from y 3.45 down 7.35 units and returns the laser unshown. Items hit by
        // the ray are left alone.
        if (dir == 0)
        {
            hits = Physics2D.RaycastAll(new Vector3(-2.4f, pos.y, 0f), new Vector3(1f, 0f, 0f), 4.8f, rayLayer);
            if (laser)
            {
                laser.transform.localPosition = new Vector3(laser.transform.localPosition.x, localPos.y, -2f);
                laser.localEulerAngles = Vector3.zero;
                laser.GetComponent<LaserDestroyTime>().StartRun();
            }
        }
        else
        {
            hits = Physics2D.RaycastAll(new Vector3(pos.x, 3.45f, 0f), new Vector3(0f, -1f, 0f), 7.35f, rayLayer);
            blockPool.Despawn(laser);
        }
        // Every collider on rayLayer needs a Block, since the result is used without a null check.
        foreach (RaycastHit2D hit in hits)
        {
            Block block = hit.transform.GetComponent<Block>();
            if (!block.isItem)
            {
                block.updateText(1);
            }
        }
    }

    public void roudPreFinish()
    {
        // destroyItem runs once per queued item, since addWillRemoveItem keeps duplicates out.
        foreach (Block item in willRemoveItem)
        {
            item.destroyItem();
        }
        willRemoveItem.Clear();
    }

    public void addWillRemoveItem(Block blk)
    {
        if (!willRemoveItem.Contains(blk))
        {
            willRemoveItem.Add(blk);
        }
    }

    public void removeBlock(Transform obj)
    {
        // Only blocks still listed are despawned, so a second call for the same block does nothing
        // and adds no extra empty slot.
        if (blockLst.Remove(obj))
        {
            addEmptyPos(obj.localPosition);
            blockPool.Despawn(obj);
        }
    }

    public void clear()
    {
        // totalBlocks is not reset, so values passed to initText keep counting up.
        moveNum = 0;
        moveOverNum = 0;
        blockLst.Clear();
        blockPool.DespawnAll();
        willRemoveItem.Clear();
        emptyPos.Clear();
    }
}
