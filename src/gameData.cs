/*
 * Shared enums for sound effects, game states and block types, plus a struct of counters bucketed
 * by score range and challenge round count.
 */
using UnityEngine;

public enum soundType {
    fashe = 0,
    huishou,
    pengzhuang,
    xiaohui,
    thunder,
    dogEat
}

/// <summary>
/// Values count up by one from none = 0, so inserting a member shifts every later value.
/// </summary>
public enum gameState {
    none = 0,
    gameOver,
    mainUI,
    startRun,
    ballRuning,
    blockMove,
    canShoot,
    waitBallMove,
    pause,
    ation,
};

public enum blockType {
    none=0,
    circle,
    triangle,
    diamond,
    pentagon,
    hexagon,
    beBig,
    newBall,
    laserH,
    laserV,
    ironDog
}

struct gameInfo {
    public int score_0_1k;
    public int score_1_5k;
    public int score_2_1w;
    public int score_3_2w;
    public int score_4_3w;
    public int score_5_5w;
    public int score_6_10w;
    public int score_7_10wMore;

    public int challenge_05round;
    public int challenge_10round;
    public int challenge_20round;
    public int challenge_40round;
    public int challenge_40roundMore;
}
