/*
 * Drives the game's screen flow and run lifecycle. On Start it registers itself with GameMgr,
 * shows Neitui, and either waits on SecretUI for EU consent or calls gameStart. gameStart goes
 * through the LoginGifts screen while GameMgr.havaSign() is false, then either shows UI_start when
 * PlayerPrefs "isSave" is 1 or runs the gamePlay coroutine. gamePlay handles new, continue, load
 * and revive runs according to its type argument. Pause, speed-up and continue all work through
 * Time.timeScale, which gameContinue reads to tell a paused run from a fresh launch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class UIcontroller : MonoBehaviour {

    public GameObject UI_start,
        gameOverObj,
        addSpeedBtn,
        dataMgrBtn;
    public SecretUI secretUI;
    public TopAds topAdsUI;
    public Neitui neiTuiUI;
    public GameObject shopUI, loginUI;

    [HideInInspector]
    public GameOverUI gameOverUI;
	public Text scoreTxt,diamondTxt;

    [HideInInspector]
    public RunGameUI runGameUI;
    [HideInInspector]
    public ADSLoading adsLoadingUI;

    private static Action<int> bd;

    void Awake() {

    }

    void Start () {
        // The HideInInspector fields are filled here in Start rather than set in the inspector.
        gameOverUI = gameOverObj.GetComponent<GameOverUI>();
        GameMgr.inst().uiControl = this;
        addSpeedBtn.SetActive(false);

        neiTuiUI.gameObject.SetActive(true);
        dataMgrBtn.SetActive(false);
        neiTuiUI.show(true);
        // These lookups go by child name, so renaming the "gameUI" or "adsLoading" children makes
        // Find return null and GetComponent throw.
        runGameUI = transform.Find("gameUI").GetComponent<RunGameUI>();
        adsLoadingUI = transform.Find("adsLoading").GetComponent<ADSLoading>();
        // EU players see the consent screen until "secretAgree" is nonzero; its agree button starts
        // the game.
        if (PlatformHelper.inst().isEU()) {
            if (PlayerPrefs.GetInt("secretAgree", 0) == 0) {
                secretUI.gameObject.SetActive(true);
                secretUI.showStart();
            } else {
                secretUI.gameObject.SetActive(false);
                gameStart();
            }
        }
        else {
            secretUI.gameObject.SetActive(false);
            gameStart();
        }
        updateDiamondTxt (GameMgr.inst().diamondNum);
    }

    public void gameStart() {
        // The callback set on LoginGifts repeats the isSave check below, so both paths end in
        // either UI_start or a new game.
        if (!GameMgr.inst().havaSign()) {
            loginBtn();
            loginUI.GetComponent<LoginGifts>().setCallback(
                delegate
            {
                if (PlayerPrefs.GetInt("isSave", 0) == 1)
                {
                    UI_start.SetActive(true);
                }
                else {
                    StartCoroutine(gamePlay());
                }
            });
        }
        else if (PlayerPrefs.GetInt("isSave", 0) == 1)
        {
            UI_start.SetActive(true);
        } 
        else
        {
            StartCoroutine(gamePlay());
        }
    }

    public void Revive()
    {
        GameMgr.inst().blockControl.deleteWaringBlock();
        // isCanRevive becomes 0 here and goes back to 1 only when gamePlay starts a new game with
        // type 0.
        PlayerPrefs.SetInt("isCanRevive", 0);
        StartCoroutine(gamePlay(3));
    }

    /// <summary>
    /// Any type other than 0, 1 or 3 takes the load branch.
    /// </summary>
    IEnumerator gamePlay(int type = 0) { //0 new 1 continue, 2load ,3revive
        UI_start.SetActive(false);
        gameOverObj.SetActive(false);
        // isSave is cleared for every mode, including load, so after readSave the flag stays 0
        // until something sets it again.
        PlayerPrefs.SetInt("isSave",0);

        // Mode setup runs at the end of the frame, after the start and game-over panels have been
        // deactivated.
        yield return new WaitForEndOfFrame();

        neiTuiUI.show(false);
        if (type == 0) {
            GameMgr.inst().addTotalPlayNum();
            PlayerPrefs.SetInt("isCanRevive", 1);
            GameMgr.inst().ballsControl.myStart();
            GameMgr.inst().blockControl.myStart();

            runGameUI.InitUI(true);
        }
        else if (type == 1) {
            // This restores GameMgr's earlier state in place of the gameState.pause that gamePause
            // set; gameContinue has already put timeScale back to 1.
            GameMgr.inst().setGameState(GameMgr.inst().GetPreGameState());
        }
        else if (type == 3)
        {
            // A revive only readies a waiting ball; the board and score stay as they were, apart
            // from the warning blocks removed in Revive.
            GameMgr.inst().ballsControl.setWaitBall();
        }
        else {
            // The save is read before the ball is readied, and the UI is initialised with false
            // here, where a new game uses true.
            GameMgr.inst().readSave();
            GameMgr.inst().ballsControl.setWaitBall();

            runGameUI.InitUI(false);
        }

        topAdsUI.gameObject.SetActive(true);
        topAdsUI.startTip();

        updateDiamondTxt(GameMgr.inst().diamondNum);
    }

    public void gameReplay() {
        GameMgr.inst().ballsControl.clear();
        GameMgr.inst().blockControl.clear();
        GameMgr.inst().shootControl.clear();
        // Without this reset, a run that ended paused or sped up would restart at timeScale 0 or
        // 2.
        Time.timeScale = 1;
        StartCoroutine(gamePlay());
    }

    public void gameOver() {
        gameOverObj.SetActive(true);
        gameOverUI.initUI();
        topAdsUI.gameObject.SetActive(false);
    }

    public void gamePause()
    {
        // gameContinue treats any timeScale other than 1 as a paused run, and that includes the 2
        // set by addSpeed.
        Time.timeScale = 0;
        Debug.Log(">>>>>>>>>>gamePause");
        UI_start.SetActive(true);
        if (PlatformHelper.inst().isEU()) {
            dataMgrBtn.SetActive(true);
        }

        GameMgr.inst().setGameState(gameState.pause);
        topAdsUI.gameObject.SetActive(false);

        neiTuiUI.gameObject.SetActive(true);
        neiTuiUI.show(true);

        // The empty callback ignores the result of the interstitial ad.
        PlatformHelper.inst().showInterstitialAds(delegate(int state){});
    }

    public void shopBtn() {
        shopUI.SetActive(true);
    }

    public void loginBtn()
    {
        loginUI.SetActive(true);
    }

    public void playUnityAds() {
        // GetInt returns 0 for a missing key, so only an explicit noAds of 1 skips the rewarded ad
        // and revives at once.
        if (PlayerPrefs.GetInt("noAds") == 1)
        {
            Revive();
            return;
        }
        PlatformHelper.inst().unityShowRewardedAd(delegate(int state)
        {
            // Any state other than 1 counts as no reward and finishes the game-over screen
            // instead.
            if (state == 1)
            {
                Revive();
            }
            else {
                gameOverUI.setEndData();
            }
        });
    }

    public void addSpeed()
    {
        // Double speed lasts until gameReplay or gameContinue sets timeScale back to 1.
        Time.timeScale = 2;
    }

    public void showAddSpeedBtn(bool b)
    {
        addSpeedBtn.SetActive(b);
    }

    public void updateScoreTxt(int num) {
        scoreTxt.text = num.ToString();
    }

    public void updateDiamondTxt(int num)
    {
        diamondTxt.text = num.ToString();
    }

    public void gameContinue() {
        // Example: after gamePause (timeScale 0) this resumes with type 1; at timeScale 1 with
        // isSave 1 it loads with type 2; otherwise it starts a new game.
        if (Time.timeScale != 1)
        {
            Time.timeScale = 1;
            StartCoroutine(gamePlay(1));
        }
        else {
            if (PlayerPrefs.GetInt("isSave", 0) == 1)
            {
                StartCoroutine(gamePlay(2));
            }
            else {
                StartCoroutine(gamePlay());
            }
        }
    }

    public void dataMgrBtnClick() {
        secretUI.gameObject.SetActive(true);
        secretUI.showDataMgr();
    }

    public void exitGame() {
        Application.Quit();
    }

    /// <summary>
    /// Raycasts only this object's GraphicRaycaster at the screen position and returns true when
    /// any UI graphic is hit; it needs a Canvas and a GraphicRaycaster on this same GameObject.
    /// </summary>
    public bool IsPointerOverUIObject(Vector2 screenPosition)
    {
        UnityEngine.EventSystems.PointerEventData eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventDataCurrentPosition.position = screenPosition;
        UnityEngine.UI.GraphicRaycaster uiRaycaster = gameObject.GetComponent<Canvas>().GetComponent<UnityEngine.UI.GraphicRaycaster>();
        List<UnityEngine.EventSystems.RaycastResult> results = new List<UnityEngine.EventSystems.RaycastResult>();
        uiRaycaster.Raycast(eventDataCurrentPosition, results);
        return results.Count > 0;
    }
}
