/*
 * Runs a timed challenge. Each level grants a countdown, and Update drains it every frame. When it
 * reaches zero, the player gets a single ad-based continue or sees the final score. StartChallenge
 * resets to level 1 and has Main clear the board and build one. AddLevel raises the level and
 * grants a longer time. Relive refills the current level's time once per challenge, after which a
 * timeout goes straight to ShowScore. The continue and score dialogs animate with DOTween, and
 * each is deactivated only in the completion callback of its hide tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TimeMode : MonoBehaviour {
    /// <summary>
    /// The level reached; it is also the score that ShowScore displays and submits.
    /// </summary>
    public int level;
    /// <summary>
    /// Seconds left; Update subtracts frame time and OnApplicationPause subtracts time spent away.
    /// </summary>
    public float time;
    public GameObject UI;
    /// <summary>
    /// Gates both the per-frame countdown and the deduction for time spent paused.
    /// </summary>
    public bool isStartChallenge;
    public Text TimeText;
    public Text LevelText;
    public GameObject Pop;
    public GameObject ScoreDialog;
    public GameObject ContinueDialog;
    /// <summary>
    /// True while the continue offer is still available; StartChallenge sets it and Relive clears
    /// it.
    /// </summary>
    private bool isWatchAD = true;
    private float pauseStart;

    public void ShowTimeUI() {
        UI.SetActive(true);
        // On iPad the timer bar and button are moved to fixed positions on either side of the top.
        if(GameData.instance().isiPad()){
            UI.transform.Find("timebar").transform.localPosition = new Vector3(380f, 524f, 0);
            UI.transform.Find("Button").transform.localPosition = new Vector3(-380f, 524f, 0);
        }
    }

    public void HideTimeUI() {
        UI.SetActive(false);
    }

    public void StartChallenge() {
        ShowTimeUI();
        isWatchAD = true;
        // Reset to 0 so that AddLevel below raises it to 1, with 23.5 s.
        level = 0;
        isStartChallenge = true;
        AddLevel();
        GetComponent<Main>().CleanBoard();
        GetComponent<Main>().BuildTimeModeLevel(false);
    }

    public void StopChallenge() {
        level = 0;
        time = 0;
        isStartChallenge = false;
    }

    public void AddLevel() {
        level++;
        // Level 1 gets 20 + 3.5 = 23.5 s and level 2 gets 27 s, so each level adds 3.5 s.
        time = 20f + (level * 3.5f);
        popTimeAndLevel(time);
    }

    private void popTimeAndLevel(float time) {
        Pop.GetComponentInChildren<Text>().text = time + "s , Level " + level;
        // The image fades to a quarter alpha and the text to full alpha over 0.25 s; after 3 s
        // both fade out over 1 s.
        Pop.GetComponentInChildren<Image>().DOFade(.25f, 0.25f);
        Pop.GetComponentInChildren<Text>().DOFade(1f, 0.25f);
        Pop.GetComponentInChildren<Image>().DOFade(0f, 1f).SetDelay(3f);
        Pop.GetComponentInChildren<Text>().DOFade(0f, 1f).SetDelay(3f);
    }

// 给应用程序位置当应用程序被暂停/停止 时
    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            // 保存当前Unity时间系统
            pauseStart = Time.realtimeSinceStartup;
        } else {
            // 保存当前Unity时间系统便于比较
            float s_time = Time.realtimeSinceStartup;
            // 获取应用程序不是当前前言的时间
            float PauseTime = s_time - pauseStart;
            // Only a running challenge loses the time. May go below zero; Update then ends the
            // challenge on the next frame.
            if (isStartChallenge) {
                // Example: with 12 s left and 5 s away, time becomes 7.
                time -= PauseTime;
            }
        }
    }

    public void Update() {
        if (isStartChallenge) {
            time -= Time.deltaTime;
            // Time is clamped to 0 and the challenge is stopped first, so this branch runs only
            // once per timeout.
            if (time <= 0) {
                isStartChallenge = false;
                time = 0;
                // The continue dialog appears only if no continue has been used and the network is
                // reachable; otherwise the final score appears.
                if (isWatchAD && Application.internetReachability != NetworkReachability.NotReachable) {
                    ShowContinueDialog();
                } else {
                    ShowScore();
                }
                GetComponent<Main>().isGameStart = false;
            }
        }
        // The labels refresh every frame, even outside a challenge, so after StopChallenge they
        // show 0 time and level 0.
        TimeText.text = time.ToString("f1") + "s";
        LevelText.text = level.ToString();
    }

    public void ShowContinueDialog() {
        ContinueDialog.gameObject.SetActive(true);
        GameObject continueBtn = ContinueDialog.transform.Find("CloseBtn").gameObject;
        GameObject continueAdBtn = ContinueDialog.transform.Find("PlayADBtn").gameObject;
        GameObject continueBgBtn = ContinueDialog.transform.Find("bgbutton").gameObject;
        // Both buttons are switched off here and back on further down, after their tweens are set.
        continueBtn.SetActive(false);
        continueAdBtn.SetActive(false);
        Color color = continueBgBtn.GetComponent<Image>().color;
        color.a = .5f;
        // The background button stays disabled until its 1 s fade to half alpha completes and
        // EnableContinueBackground re-enables it.
        continueBgBtn.GetComponent<Button>().enabled = false;
        continueBgBtn.GetComponent<Image>().DOColor(color, 1f).OnComplete(EnableContinueBackground);

        ContinueDialog.transform.Find("WordText").GetComponent<Text>().DOFade(1f, 0.5f);
        ContinueDialog.transform.Find("LINE").transform.localScale = new Vector3(0, 1f, 0);
        ContinueDialog.transform.Find("LINE").DOScale(Vector3.one, .5f).SetEase(Ease.OutBack).SetDelay(.3f);

        ContinueDialog.transform.Find("Image").transform.localScale = Vector3.zero;
        // On iPad the image grows to a taller 1 x 1.4 scale.
        if(GameData.instance().isiPad()){
            ContinueDialog.transform.Find("Image").DOScale(new Vector3(1f, 1.4f, 0), .5f).SetEase(Ease.OutBack);
        }else{
            ContinueDialog.transform.Find("Image").DOScale(Vector3.one, .5f).SetEase(Ease.OutBack);
        }
        ContinueDialog.transform.Find("Image").DORotate(new Vector3(0, 0, 90), .5f).SetEase(Ease.OutBack);
        continueAdBtn.SetActive(true);
        continueBtn.SetActive(true);

        continueBtn.transform.localScale = Vector3.zero;
        continueBtn.transform.DOScale(Vector3.one, .35f).SetDelay(.2f).SetEase(Ease.OutBack);

        continueAdBtn.transform.localScale = Vector3.zero;
        continueAdBtn.transform.DOScale(Vector3.one, .35f).SetDelay(.2f).SetEase(Ease.OutBack);
    }

    private void EnableContinueBackground(){
        GameObject continueBgBtn = ContinueDialog.transform.Find("bgbutton").gameObject;
        continueBgBtn.GetComponent<Button>().enabled = true;
    }

    public void HideContinueDialog() {
        GameObject continueBtn = ContinueDialog.transform.Find("CloseBtn").gameObject;
        GameObject continueAdBtn = ContinueDialog.transform.Find("PlayADBtn").gameObject;
        GameObject continueBgBtn = ContinueDialog.transform.Find("bgbutton").gameObject;
        ContinueDialog.transform.Find("WordText").GetComponent<Text>().DOFade(0f, 0.5f);
        ContinueDialog.transform.Find("LINE").DOScale(new Vector3(0, 1f, 0), .35f).SetEase(Ease.InBack);
        Color color = continueBgBtn.GetComponent<Image>().color;
        color.a = 0f;
        // The dialog is deactivated in HideContinue only after the 0.5 s delay and the 0.5 s fade,
        // about 1 s, by which time the other hide tweens have finished.
        continueBgBtn.GetComponent<Image>().DOColor(color, .5f).OnComplete(HideContinue).SetDelay(.5f);
        // Disabled at once so the background can't be pressed while the dialog closes.
        continueBgBtn.GetComponent<Button>().enabled = false;
        ContinueDialog.transform.Find("Image").DOScale(Vector3.zero, .35f).SetEase(Ease.InBack).SetDelay(.2f);
        ContinueDialog.transform.Find("Image").DORotate(new Vector3(0, 0, 0), .35f).SetEase(Ease.InBack).SetDelay(.2f);
        
        continueAdBtn.transform.DOScale(Vector3.zero, .5f).SetEase(Ease.InBack);
        continueBtn.transform.DOScale(Vector3.zero, .5f).SetEase(Ease.InBack);
    }

    private void HideContinue(){
        ContinueDialog.gameObject.SetActive(false);
    }

    public void ShowFinalScore() {
        // Starts hiding the continue dialog and opens the score dialog at the same time.
        HideContinueDialog();
        ShowScore();
    }

    private void ShowScore() {
        ScoreDialog.gameObject.SetActive(true);
        GameObject menuBtn = ScoreDialog.transform.Find("MenuButton").gameObject;
        GameObject retryBtn = ScoreDialog.transform.Find("RetryButton").gameObject;
        GameObject GCBtn = ScoreDialog.transform.Find("GCButton").gameObject;

        ScoreDialog.transform.Find("background").transform.localScale = Vector3.zero;
        if(GameData.instance().isiPad()){
            ScoreDialog.transform.Find("background").DOScale(new Vector3(1.5f,.9f,0), .5f).SetEase(Ease.OutBack);
        }else{
            ScoreDialog.transform.Find("background").DOScale(new Vector3(1.5f,.9f,0), .5f).SetEase(Ease.OutBack);
        }
        ScoreDialog.transform.Find("background").DORotate(new Vector3(0, 0, 90), .5f).SetEase(Ease.OutBack);

        ScoreDialog.transform.Find("LINE").transform.localScale = new Vector3(0, 1f, 0);
        ScoreDialog.transform.Find("LINE").DOScale(Vector3.one, .5f).SetEase(Ease.OutBack).SetDelay(.3f);

        retryBtn.SetActive(true);
        menuBtn.SetActive(true);
        GCBtn.SetActive(true);

        retryBtn.transform.localScale = Vector3.zero;
        retryBtn.transform.DOScale(Vector3.one, .35f).SetDelay(.2f).SetEase(Ease.OutBack);

        menuBtn.transform.localScale = Vector3.zero;
        menuBtn.transform.DOScale(Vector3.one, .35f).SetDelay(.2f).SetEase(Ease.OutBack);

        GCBtn.transform.localScale = Vector3.zero;
        GCBtn.transform.DOScale(Vector3.one, .35f).SetDelay(.2f).SetEase(Ease.OutBack);
        // The leaderboard button can be pressed only when GameUI reports isGCLoaded.
        if(GetComponent<GameUI>().isGCLoaded){
            GCBtn.GetComponent<Button>().interactable = true;
        }else{
            GCBtn.GetComponent<Button>().interactable = false;
        }

        

        ScoreDialog.transform.Find("ScoreText").GetComponent<Text>().text = level.ToString();
        // Passes the level reached and the "summation_timing" id to ExternalManager.Leaderboard.
        GetComponent<ExternalManager>().Leaderboard(level, "summation_timing");
    }

    public void HideScore() {    
        GameObject menuBtn = ScoreDialog.transform.Find("MenuButton").gameObject;
        GameObject retryBtn = ScoreDialog.transform.Find("RetryButton").gameObject;
        GameObject GCBtn = ScoreDialog.transform.Find("GCButton").gameObject;


        if(GameData.instance().isiPad()){
            ScoreDialog.transform.Find("background").DOScale(Vector3.zero, .5f).SetDelay(.2f).SetEase(Ease.InBack);
        }else{
            ScoreDialog.transform.Find("background").DOScale(Vector3.zero, .5f).SetDelay(.2f).SetEase(Ease.InBack);
        }
        // The dialog is deactivated in HideScoreDialog when this rotation ends, after a 0.2 s
        // delay plus 0.5 s.
        ScoreDialog.transform.Find("background").DORotate(Vector3.zero, .5f).SetEase(Ease.InBack).OnComplete(HideScoreDialog).SetDelay(.2f);
        ScoreDialog.transform.Find("LINE").DOScale(new Vector3(0, 1f, 0), .35f).SetEase(Ease.InBack);

        menuBtn.transform.DOScale(Vector3.zero, .5f).SetEase(Ease.InBack);
        retryBtn.transform.DOScale(Vector3.zero, .5f).SetEase(Ease.InBack);
        GCBtn.transform.DOScale(Vector3.zero, .5f).SetEase(Ease.InBack);
    }

    private void HideScoreDialog(){
        ScoreDialog.gameObject.SetActive(false);
    }

    public void Retry() {
        // Gets Main from the scene object named "Script" rather than from this object.
        GameObject.Find("Script").GetComponent<Main>().CleanBoard();
        StartChallenge();
    }

    public void WatchAD() {
        // Relive and WatchADFail are handed to AdsManager as callbacks.
        GetComponent<AdsManager>().ShowIncentivizeAds(Relive, WatchADFail);
    }

    public void Relive() {
        GetComponent<Main>().isGameStart = true;
        isWatchAD = false;
        isStartChallenge = true;
        // The ad's time in the background does not count against the new countdown.
        pauseStart = Time.realtimeSinceStartup;
        // Same formula as AddLevel, but the level is not raised, so the current level is retried
        // with its full time.
        time = 20f + (level * 3.5f);
        popTimeAndLevel(time);
        HideContinueDialog();
    }

    private void WatchADFail() {

    }
}
