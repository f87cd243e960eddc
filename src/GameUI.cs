/*
 * Runs the game's UI layer on one Unity object: the in-play buttons, the first-level tutorial
 * finger, the hint shop, and the share, settings, skin, restart, remove-ads and promotion dialogs,
 * plus the animated hand-off from one level to the next. Player state lives in the GameData
 * singleton, and platform work such as login, purchases, ads, sharing and haptics goes to sibling
 * components such as ExternalManager, AdsManager and ShopListener. Play is paused and resumed
 * through Main.isGameStart: the shop, settings and skin views clear it on open, and those views
 * plus the share dialog set it again on close. Most dialogs follow one pattern: a flag read by the
 * Android back key, DOTween in-animations, a background button kept disabled until its fade ends,
 * and an OnComplete callback that deactivates the object. A finished level runs ShowNextBtn, then
 * NextLevel, which after a delay chains showLevel, pentrack, trackbackground and BuildNextLevel
 * through tween-completion callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using DG.Tweening;

public class GameUI : MonoBehaviour
{
    /// <summary>
    /// Tutorial finger targets. pos[0] is the first point and pos[1] the second, each shifted by a
    /// per-device offset in ShowFinger and NewbieChoose, so the list needs at least two entries.
    /// </summary>
    public List<Vector2> pos = new List<Vector2>();
    /// <summary>
    /// Tutorial objects. Only newbieGO[0] is read here: NewbieChoose compares against it, and its
    /// great-grandparent becomes the finger's parent.
    /// </summary>
    public List<GameObject> newbieGO = new List<GameObject>();
    public Button NextBtn;
    public Button GCBtn;
    public Button TipBtn;
    public Button SettingBtn;
    public Button ShareBtn;
    public Button SkinBtn;
    /// <summary>
    /// Share dialog. Its children (picture, pictureEdge, the three platform buttons, Button, LINE,
    /// LINE1, Title, Background, PCTIText) are looked up by name, so renaming one breaks
    /// ShowShootting and HideShootting.
    /// </summary>
    public GameObject ShareDiglog;

    public GameObject ShopScene;
    public GameObject SettingScene;
    public GameObject LevelBar;
    public Sprite penSp;
    public Sprite trackSp;
    public Sprite trackBGSp;
    /// <summary>
    /// Appears in the hint shop after a rewarded ad or hint purchase. Its sprite is swapped between
    /// Tips5Sp and TipsInfiniteSp to show which reward was granted.
    /// </summary>
    public Button GetHint15Btn;
    public Sprite Tips5Sp;
    public Sprite TipsInfiniteSp;
    public Button InfiniteBtn;
    public Button WatchBtn;
    public Button CloseShopBtn;
    /// <summary>
    /// Shown next to the tip button instead of a number while pd.tips holds 999, the value this
    /// class treats as unlimited hints.
    /// </summary>
    public Image InfiniteImg;

    /// <summary>
    /// Sound button sprites: AudioBtn_1 is used while pd.mute is not 1, AudioBtn_2 while it is 1.
    /// </summary>
    public Sprite AudioBtn_1;
    public Sprite AudioBtn_2;

    public GameObject Newbie;
    public Image SheetBg;
    public GameObject RestartSheet;

    public GameObject HintInstruction;

    public Text LevelNumber;

    public GameObject SkinPanel;
    

    /// <summary>
    /// Language button highlighted by the last ChoooseLanguage call, kept so the next call can dim
    /// it again.
    /// </summary>
    private GameObject previousBtn = null;

    /// <summary>
    /// Guards HideTipsInstruction so its hide animation only runs while this flag is true.
    /// </summary>
    private bool isHintInstruction = false;
    /// <summary>
    /// The isShow flags from here to isShowRemoveAds are set by each dialog's show method and read
    /// in Update, where the Android back key closes the first open one in a fixed order.
    /// </summary>
    public bool isShowSetting = false;
    private bool isShowHints = false;

    private int skinid;
    private bool isShowShooting = false;

    /// <summary>
    /// Texture from the latest CaptureScreenshot call, used by ShowShootting for its preview
    /// sprite.
    /// </summary>
    Texture2D screenshotTexture;

    private bool isShowPCTI = false;
    private bool isShowRestart = false;
    private bool isShowSkin = false;

    public GameObject RemoveAdsDialog;
    public GameObject PCTI_Dialog;
    /// <summary>
    /// Background image of the skin highlighted by the last ChooseSkin call.
    /// </summary>
    private GameObject previousSkinBg = null;

    private bool isShowRemoveAds = false;

    public Button RemoveAdsBtn;

    public Sprite RemoveAds_able;
    public Sprite RemoveAds_disable;
    /// <summary>
    /// Status icons drawn over each skin by ChooseSkin: lockSkin for a locked skin when a rewarded
    /// ad is ready, adsnotableSkin for a locked skin when none is ready, currentSkin for the
    /// unlocked skin in use.
    /// </summary>
    public Sprite lockSkin;
    public Sprite currentSkin;
    public Sprite adsnotableSkin;

    public GameObject PromotionDialog;

    public GameObject toast;
    /// <summary>
    /// Set by GCLoaded. ShowNextBtn needs it true before it shows GCBtn and the banner.
    /// </summary>
    public bool isGCLoaded;

    /// <summary>
    /// Saves player data whenever the app loses focus, so progress survives if the process is
    /// killed in the background.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if(!focusStatus)
        {
            GameData.instance().savePlayerData();
        }
    }

    void OnApplicationQuit()
    {
        GameData.instance().savePlayerData();
    }
    // Use this for initialization
    void Awake()
    {
        // Awake runs before any Start, so GameData is loaded before Start and the other callbacks
        // read pd.level, pd.tips and the like.
        Application.targetFrameRate = 60;
        GameData.instance().loadData();

        // Login, product lookup and ad setup are only attempted with a network. Offline, ShowTips
        // later calls GetProducts again when a price is missing, but login is not retried in this
        // class.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            GetComponent<ExternalManager>().LoginGC();
            GetComponent<ExternalManager>().GetProducts();

            GetComponent<AdsManager>().InitializeAds();
        }
        // Language lookup runs online or offline; its result is expected to come back through
        // GetLanguage.
        GetComponent<ExternalManager>().GetLanguage();
        // The level bar only appears during the transition between levels; showLevel activates it
        // and Start hides it again through hideLevel.
        LevelBar.gameObject.SetActive(false);

        // Level start and finish events are later reported through Umeng.GA in BuildNextLevel and
        // ShowNextBtn.
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Google Play");
    }

    /// <summary>
    /// The string argument is ignored; the call only records that login finished.
    /// </summary>
    public void GCLoaded(string s)
    {
        isGCLoaded = true;
    }

    /// <summary>
    /// Applies the stored language, refreshes the menu title if the menu object exists, and then
    /// sends the rate-prompt texts in the new language to ExternalManager.
    /// </summary>
    public void GetLanguage()
    {
        ChoooseLanguage(GameData.instance().pd.lanType);
        if (GameObject.Find("Canvas/HellowWorld"))
        {
            GameObject.Find("Canvas/HellowWorld").GetComponent<HelloWorld>().LocalizeTitle();
        }

        // Five translated strings joined with "$" in this order: RateTitle, Rate, RateCancel,
        // RateRemind, RateText. For example "T$R$C$M$X" if each translated to one letter.
        string str = Lean.Localization.LeanLocalization.GetTranslationText("RateTitle") + "$" + Lean.Localization.LeanLocalization.GetTranslationText("Rate") + "$" + Lean.Localization.LeanLocalization.GetTranslationText("RateCancel") + "$" + Lean.Localization.LeanLocalization.GetTranslationText("RateRemind") + "$" + Lean.Localization.LeanLocalization.GetTranslationText("RateText");

        GetComponent<ExternalManager>().Post(str);
    }

    /// <summary>
    /// Stores the language index, casts it to LanguageData.LanType, maps it to the locale name Lean
    /// Localization uses, saves the file data and highlights the matching button in the third
    /// settings page.
    /// </summary>
    public void ChoooseLanguage(int type)
    {
        GameData.instance().pd.lanType = type;
        // The int is cast straight to the enum, so it must match a LanType value. A value with no
        // case below leaves local as initialised.
        GameData.instance().lanData.type = (LanguageData.LanType)GameData.instance().pd.lanType;
        string local = string.Empty;
        switch (GameData.instance().lanData.type)
        {
            case LanguageData.LanType.Chinese:
                {
                    local = "Chinese";
                    break;
                }
            case LanguageData.LanType.English:
                {
                    local = "English";
                    break;
                }
            case LanguageData.LanType.ChineseT:
                {
                    local = "Chinese(T)";
                    break;
                }
            case LanguageData.LanType.Spaish:
                {
                    local = "Spanish";
                    break;
                }
            case LanguageData.LanType.Japanese:
                {
                    local = "Japanese";
                    break;
                }
            case LanguageData.LanType.Russian:
                {
                    local = "Russian";
                    break;
                }
            case LanguageData.LanType.French:
                {
                    local = "French";
                    break;
                }
        }
        // The Lean Localization object is looked up by name each call, so it must be active in the
        // scene, or GameObject.Find returns null and this line throws.
        GameObject.Find("Leanlocalization").GetComponent<Lean.Localization.LeanLocalization>().SetCurrentLanguage(local);
        GameData.instance().saveFileData();
        // Buttons are named by index, for example type 3 finds
        // "Canvas/SettingScene/Setting3/LanBtn_3". An index with no button makes g null and the
        // tween call below throws.
        GameObject g = GameObject.Find("Canvas/SettingScene/Setting3/LanBtn_" + type);
        // Highlight colour from byte values: 167/255 ≈ 0.65, 97/255 ≈ 0.38, 222/255 ≈ 0.87, alpha
        // 80/255 ≈ 0.31.
        Color col = new Color();
        col.r = 167f / 255f;
        col.g = 97f / 255f;
        col.b = 222f / 255f;
        col.a = 80f / 255f;

        g.GetComponent<Image>().DOColor(col, 0.3f).SetEase(Ease.OutCirc);

        // The old button is dimmed to alpha 33/255 ≈ 0.13. The check against g stops a re-pick of
        // the same language from running the dim tween over the highlight.
        if (previousBtn != null && previousBtn != g)
        {
            Color col2 = new Color();
            col2.r = 138f / 255f;
            col2.g = 124f / 255f;
            col2.b = 160f / 255f;
            col2.a = 33f / 255f;

            previousBtn.GetComponent<Image>().DOColor(col2, 0.3f).SetEase(Ease.OutCirc);
        }

        // Remembered for the next call.
        previousBtn = g;
    }

    /// <summary>
    /// Chooses between the tutorial on level 0 and the menu on later levels, then lays out the
    /// corner buttons for iPad or phone and writes the level label.
    /// </summary>
    void Start()
    {
        // On level 0 the four corner buttons stay hidden; ShowPlayGUI turns them on level by level
        // once play goes past the tutorial.
        if (GameData.instance().pd.level == 0)
        {
            Newbie.gameObject.SetActive(true);
            TipBtn.gameObject.SetActive(false);
            ShareBtn.gameObject.SetActive(false);
            SettingBtn.gameObject.SetActive(false);
            SkinBtn.gameObject.SetActive(false);
            Camera.main.transform.position = new Vector3(0, 12.2f, -10);
            GetComponent<Main>().isGameStart = false;
        }
        else
        {
            Destroy(GameObject.Find("Canvas/Newbie"));
            // The finger is kept through level 2, where ShowFingerOnHint reuses it to point at the
            // tip button. From level 3 on it is destroyed at start.
            if (GameData.instance().pd.level > 2)
            {
                Destroy(GameObject.Find("NiebieFinger"));
            }
            // The camera starts at y 12.2 in both branches. ShowSetting and HideSetting later move
            // it to -12.3 and 0.
            Camera.main.transform.position = new Vector3(0, 12.2f, -10);
            GetComponent<Main>().isGameStart = false;
            GameObject g = GameObject.Find("Canvas/HellowWorld");
            g.GetComponent<HelloWorld>().ShowMenu();
        }

        // iPad layout spreads the corner buttons to x ±375 instead of ±270, spaces the settings
        // pages 888 units apart and stretches their backgrounds 1.4 times in x.
        if (GameData.instance().isiPad())
        {
            this.ShareBtn.transform.localPosition = new Vector3(-375f, 530f, 0);
            TipBtn.transform.localPosition = new Vector3(375f, 530f, 0);
            SettingBtn.transform.localPosition = new Vector3(375f, -530f, 0);
            SkinBtn.transform.localPosition = new Vector3(-375f, -530f, 0);

            GameObject.Find("Canvas/BackButton").gameObject.transform.localPosition = new Vector3(375f, -642f, 0);
            GameObject.Find("Canvas/SettingScene/Setting").gameObject.transform.localPosition = new Vector3(888f, 0, 0);
            GameObject.Find("Canvas/SettingScene/Setting2").gameObject.transform.localPosition = new Vector3(1776f, 0, 0);
            GameObject.Find("Canvas/SettingScene/Setting2/bg").gameObject.transform.localScale = new Vector3(1.4f, 1f, 1f);
            GameObject.Find("Canvas/SettingScene/Setting/bg").gameObject.transform.localScale = new Vector3(1.4f, 1f, 1f);
            GameObject.Find("Canvas/SettingScene/Setting3/bg").gameObject.transform.localScale = new Vector3(1.4f, 1f, 1f);
        }
        else
        {
            this.ShareBtn.transform.localPosition = new Vector3(-270f, 530f, 0);
            TipBtn.transform.localPosition = new Vector3(270f, 530f, 0);
            SettingBtn.transform.localPosition = new Vector3(270f, -530f, 0);
            SkinBtn.transform.localPosition = new Vector3(-270f, -530f, 0);
        }

        // SkinBtn and SettingBtn are placed a second time here on the top row, so their final
        // positions come from this block, not from the one above.
        if (GameData.instance().isiPad())
        {
            this.SkinBtn.transform.localPosition = new Vector3(270f, 530f, 0);
            this.SettingBtn.transform.localPosition = new Vector3(-270f, 530f, 0);
        }
        else
        {
            this.SkinBtn.transform.localPosition = new Vector3(170f, 530f, 0);
            this.SettingBtn.transform.localPosition = new Vector3(-170f, 530f, 0);
        }
        // pd.level is zero-based, so level 0 is shown as "1".
        LevelNumber.text = (GameData.instance().pd.level + 1).ToString();
        hideLevel();
    }

    /// <summary>
    /// Only for levels past the tutorial. LevelUI is reached through transform.Find because
    /// GameObject.Find skips inactive objects and LevelUI may be inactive here.
    /// </summary>
    public void ShowPlayerUI()
    {
        if (GameData.instance().pd.level > 0)
        {
            ShareBtn.gameObject.SetActive(true);
            TipBtn.gameObject.SetActive(true);
            SettingBtn.gameObject.SetActive(true);
            SkinBtn.gameObject.SetActive(true);

            GameObject.Find("Canvas/PlayScene").transform.Find("LevelUI").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the same controls ShowPlayerUI shows, with no level check.
    /// </summary>
    public void HidePlayerUI()
    {
        ShareBtn.gameObject.SetActive(false);
        TipBtn.gameObject.SetActive(false);
        SettingBtn.gameObject.SetActive(false);
        SkinBtn.gameObject.SetActive(false);
        GameObject.Find("Canvas/PlayScene").transform.Find("LevelUI").gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts play and fades the tutorial in, while the level label and its background fade out
    /// over 0.1 s.
    /// </summary>
    public void ShowNewbie()
    {
        GetComponent<Main>().isGameStart = true;
        FadeInNewbie();
        LevelNumber.GetComponent<Text>().DOFade(0,0.1f);

        GameObject.Find("Canvas/PlayScene/LevelUI/LvText").GetComponent<Text>().DOFade(0, 0.1f);

        GameObject.Find("Canvas/PlayScene/LevelUI").GetComponent<Image>().DOFade(0, 0.1f);
        
    }

    /// <summary>
    /// Keeps the background's configured colour, sets it to fully transparent black and tweens back
    /// to the kept colour over 1 s, so the tutorial fades in from nothing.
    /// </summary>
    private void FadeInNewbie()
    {
        Image im = Newbie.gameObject.transform.Find("bg").gameObject.GetComponent<Image>();
        im.gameObject.SetActive(true);
        Color col1 = im.color;
        Color col2 = new Color();
        col2.a = 0;
        im.color = col2;
        im.DOColor(col1, 1);

        ShowFinger();
    }

    /// <summary>
    /// Moves the finger under the tutorial's top container and starts it at pos[0]. The x offset is
    /// -8.9 on iPad and -8.1 on phone, for example pos[0] = (10, 2) gives (1.1, 2.6) on iPad.
    /// </summary>
    private void ShowFinger()
    {
        GameObject finger = GameObject.Find("NiebieFinger").gameObject;
        finger.transform.parent = newbieGO[0].transform.parent.parent.parent;

        if(GameData.instance().isiPad())
        {
            finger.GetComponent<Motion>().SetStartPos(pos[0] + new Vector2(-8.9f, 0.6f));
        }
        else
        {
            finger.GetComponent<Motion>().SetStartPos(pos[0] + new Vector2(-8.1f, 0.6f));
        }
        // The finger fades in from alpha 0 after a 1 s delay, in step with the 1 s background
        // fade.
        iTween.FadeFrom(finger, iTween.Hash("alpha", 0f, "delay", 1f));
    }

    /// <summary>
    /// Only a pick of the first tutorial object moves the finger on, to pos[1] with the same
    /// per-device offset. Picks of other objects change nothing here.
    /// </summary>
    public void NewbieChoose(GameObject go)
    {
        if (go == newbieGO[0])
        {
            GameObject finger = GameObject.Find("NiebieFinger").gameObject;
            if(GameData.instance().isiPad())
            {
                finger.GetComponent<Motion>().SetNewPos(pos[1] + new Vector2(-8.9f, 0.6f));
            }
            else
            {
                finger.GetComponent<Motion>().SetNewPos(pos[1] + new Vector2(-8.1f, 0.6f));
            }
        }
    }

    private void NewbieDestroy()
    {
        Newbie.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops the finger's running iTween animations before fading it, so the fade is not overridden
    /// by a move or fade still in progress.
    /// </summary>
    private void HideNewbieFinger()
    {
        GameObject finger = GameObject.Find("NiebieFinger").gameObject;
        iTween.Stop(finger);
        iTween.FadeTo(finger, iTween.Hash("alpha", 0f));
    }

    /// <summary>
    /// Puts the finger 0.2 units above the tip button and bobs it down 0.2 and back in a ping-pong
    /// loop, so it moves between that point and the button's position.
    /// </summary>
    private void ShowFingerOnHint()
    {
        GameObject finger = GameObject.Find("NiebieFinger").gameObject;
        finger.transform.position = TipBtn.transform.position + new Vector3(0, 0.2f, 0);
        iTween.FadeTo(finger, iTween.Hash("alpha", 1f));
        iTween.MoveAdd(finger, iTween.Hash("amount", new Vector3(0, -0.2f, 0), "looptype", iTween.LoopType.pingPong));
    }

    /// <summary>
    /// Checks first that the finger still exists, since it is destroyed through Motion.DestorySelf
    /// and may already be gone.
    /// </summary>
    private void HideFingerOnHint()
    {
        GameObject finger = GameObject.Find("NiebieFinger");
        if (finger)
        {
            iTween.FadeTo(finger, iTween.Hash("alpha", 0f));
            finger.GetComponent<Motion>().DestorySelf();
        }
    }
    /// <summary>
    /// Keeps the hint count on the tip button current every frame during play and handles the
    /// Android back key.
    /// </summary>
    void Update()
    {
        if (GetComponent<Main>().isGameStart)
        {
            // 999 is the unlimited value: the number is cleared and the infinity image shown in
            // its place.
            if (GameData.instance().pd.tips != 999)
            {
                InfiniteImg.gameObject.SetActive(false);
                TipBtn.transform.Find("Text").GetComponent<Text>().text = GameData.instance().pd.tips.ToString();
            }
            else
            {
                InfiniteImg.gameObject.SetActive(true);
                TipBtn.transform.Find("Text").GetComponent<Text>().text = string.Empty;
            }
        }

        // Back key order: restart sheet, settings, hint shop, no-connection dialog, remove-ads
        // dialog, share dialog, skin panel, then by play mode. Only the first match is handled on
        // each press.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (isShowRestart)
                {
                    HideRestartSheet();
                }
                else if (isShowSetting)
                {
                    HideSetting();
                }
                else if (isShowHints)
                {
                    CloseShop();
                }
                else if (isShowPCTI)
                {
                    HidePCTI();
                }
                else if (isShowRemoveAds)
                {
                    CloseRemoveAdsDialog();
                }
                else if (isShowShooting)
                {
                    HideShootting();
                }
                else if (isShowSkin)
                {
                    HideSkin();
                }
                else if (GetComponent<Main>().mode == Main.PlayMode.Level)
                {
                    GameObject g = GameObject.Find("Canvas/HellowWorld");
                    g.GetComponent<HelloWorld>().BackToMenu();
                }
                else if (GetComponent<Main>().mode == Main.PlayMode.Advert)
                {
                    GameObject g = GameObject.Find("Canvas/HellowWorld");
                    g.GetComponent<HelloWorld>().BackToMenu();

                    if (GetComponent<AdvertMode>().isStartChallenge)
                    {
                        g.GetComponent<HelloWorld>().ExitAdvertMode();
                    }
                }
                else if (GetComponent<Main>().mode == Main.PlayMode.None)
                {
                    if (toast.activeSelf == true)
                    {
                        GameData.instance().savePlayerData();
                        GetComponent<ExternalManager>().AndroidQuitGame();
                    }
                    else
                    {
                        showToast();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets text and image alpha to 1 because the last showing faded them to 0. After 0.75 s both
    /// fade out over 0.25 s, and ToastDisable then deactivates the toast, which closes the quit
    /// window read by Update.
    /// </summary>
    private void showToast()
    {
        toast.gameObject.SetActive(true);

        Color col = toast.GetComponentInChildren<Text>().color;
        col.a = 1;
        toast.GetComponentInChildren<Text>().color = col;

        col = toast.GetComponentInChildren<Image>().color;
        col.a = 1;
        toast.GetComponentInChildren<Image>().color = col;

        toast.GetComponentInChildren<Text>().DOFade(0, 0.25f).SetDelay(0.75f);
        toast.GetComponentInChildren<Image>().DOFade(0, 0.25f).SetDelay(0.75f).OnComplete(ToastDisable);

    }

    private void ToastDisable()
    {
        toast.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only opens during play in level mode. Play pauses, the camera slides to y -12.3 over 1 s,
    /// and the page view is set to swipe horizontally between the settings pages.
    /// </summary>
    public void ShowSetting()
    {
        if (GetComponent<Main>().isGameStart && GetComponent<Main>().mode == Main.PlayMode.Level)
        {
            isShowSetting = true;
            GetComponent<Main>().isGameStart = false;
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("y", -12.3f, "time", 1f));

            GameObject.Find("FingerGestures").GetComponent<PageView>().isAble = true;
            GameObject.Find("FingerGestures").GetComponent<PageView>().Content = GameObject.Find("Canvas/SettingScene");
            GameObject.Find("FingerGestures").GetComponent<PageView>().isPage = true;
            GameObject.Find("FingerGestures").GetComponent<PageView>().isXAxis = true;

            // Refreshes the remove-ads button and the layout of the buttons under it each time
            // settings open, in case a purchase changed pd.AD.
            UpdateRemoveAdsStatus();
        }
    }

    /// <summary>
    /// Does not check whether settings were open: it always resumes play, moves the camera back to
    /// y 0 and turns off page swiping.
    /// </summary>
    public void HideSetting()
    {
        isShowSetting = false;
        GetComponent<Main>().isGameStart = true;
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("y", 0f, "time", 1f));
        GameObject.Find("FingerGestures").GetComponent<PageView>().isAble = false;
    }

    /// <summary>
    /// Fades and shrinks the instruction overlay over 0.5 s and resumes play. Nothing happens
    /// unless isHintInstruction is set.
    /// </summary>
    public void HideTipsInstruction()
    {
        if(isHintInstruction)
        {
            GetComponent<Main>().isGameStart = true;
            isHintInstruction = false;
            HintInstruction.transform.Find("bg").GetComponent<Image>().DOFade(0,0.5f);
            HintInstruction.transform.Find("tip").GetComponent<Image>().DOFade(0, 0.5f);
            HintInstruction.transform.Find("tip").DOLocalMoveY(0, 0.5f);
            // The close button is already at scale 0, so this tween changes nothing visible. It
            // only serves to call HideInstruction once 0.5 s have passed.
            HintInstruction.transform.Find("CloseBtn").localScale = Vector3.zero;
            HintInstruction.transform.Find("CloseBtn").DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(HideInstruction) ;

            HintInstruction.transform.Find("LINE").transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutBack);
            HintInstruction.transform.Find("LINE2").transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutBack);

            HintInstruction.transform.Find("Title") .DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutBounce);
            HintInstruction.transform.Find("Image").DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
            HintInstruction.transform.Find("Image").DORotate(new Vector3(0,0,0),0.5f).SetEase(Ease.InBack);
        }
    }

    private void HideInstruction()
    {
        HintInstruction.gameObject.SetActive(false);
    }

    /// <summary>
    /// With hints left it asks Main to show one and charges for it only on success. With none left
    /// it opens the hint shop instead.
    /// </summary>
    public void ShowTips()
    {
        if (GetComponent<Main>().isGameStart)
        {
            if (GameData.instance().pd.tips > 0)
            {
                // Main.Showtips returns whether a hint could be shown. A failed hint costs nothing
                // and shakes the button instead.
                if (GetComponent<Main>().Showtips())
                {
                    // Unlimited hints (999) are never decremented, so the sentinel survives use.
                    if (GameData.instance().pd.tips != 999)
                    {
                        GameData.instance().pd.tips--;
                    }

                    // On level 2 the first hint used removes the pointing finger.
                    if(GameData.instance().pd.level == 2)
                    {
                        if (GameObject.Find("NiebieFinger"))
                        {
                            HideFingerOnHint();
                        }
                    }
                }
                else
                {
                    // The button is put back at its home position and running shakes stopped
                    // before a new shake, so an earlier shake cut off part-way cannot leave it off
                    // its spot.
                    if (GameData.instance().isiPad())
                    {
                        TipBtn.transform.localPosition = new Vector3(375f, 530f, 0);
                    }
                    else
                    {
                        TipBtn.transform.localPosition = new Vector3(270f, 530f, 0);
                    }
                    iTween.Stop(TipBtn.gameObject);
                    iTween.ShakePosition(TipBtn.gameObject,iTween.Hash("amount",new Vector3(0.07f,0.07f,0f),"time",0.5f));
                }
            }
            else
            {
                // Empty shop path: play pauses, the watch-ad and unlimited-hints buttons pop in at
                // 0.2 s and 0.35 s, and the reward button stays hidden until a reward is granted.
                GetComponent<ExternalManager>().GetPermision();
                isShowHints = true;
                GetComponent<Main>().isGameStart = false;
                ShopScene.gameObject.SetActive(true);
                InfiniteBtn.gameObject.SetActive(true);
                WatchBtn.gameObject.SetActive(true);
                GetHint15Btn.gameObject.SetActive(false);

                WatchBtn.transform.localScale = Vector3.zero;
                InfiniteBtn.transform.localScale = Vector3.zero;
                WatchBtn.transform.DOLocalMoveY(-110, 0.35f).SetEase(Ease.OutBack).SetDelay(0.2f);
                InfiniteBtn.transform.DOLocalMoveY(-110, 0.35f).SetEase(Ease.OutBack).SetDelay(0.35f);
                WatchBtn.transform.DOScale(Vector3.one, 0.35f).SetEase(Ease.OutBack).SetDelay(0.2f);
                InfiniteBtn.transform.DOScale(Vector3.one, 0.35f).SetEase(Ease.OutBack).SetDelay(0.35f);

                // Fades the close button to alpha 0.5 over 1 s.
                Color col = CloseShopBtn.GetComponent<Image>().color;
                col.a = 0.5f;
                // The close button stays disabled until its 1 s fade-in finishes, through
                // EnableCloseShopBtn.
                CloseShopBtn.GetComponent<Button>().enabled = false;
                CloseShopBtn.GetComponent<Image>().DOColor(col, 1f).OnComplete(EnableCloseShopBtn);
                ShopScene.transform.Find("Title").transform.localScale = Vector3.zero;
                ShopScene.transform.Find("Title").DOScale(Vector3.one, 1f).SetEase(Ease.OutBack);
                // The divider starts at zero width but full height and grows to full width after
                // 0.3 s.
                ShopScene.transform.Find("LINE").transform.localScale = new Vector3(0, 1, 0);
                ShopScene.transform.Find("LINE").transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);

                ShopScene.transform.Find("Image").transform.localScale = Vector3.zero;
                if(GameData.instance().isiPad())
                {
                    // On iPad the panel image is stretched 1.4 in y. It also turns to 90 degrees
                    // as it grows.
                    ShopScene.transform.Find("Image").DOScale(new Vector3(1,1.4f,0), 0.5f).SetEase(Ease.OutBack);
                }
                else
                {
                    ShopScene.transform.Find("Image").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
                }
                ShopScene.transform.Find("Image").DORotate(new Vector3(0,0,90), 0.5f).SetEase(Ease.OutBack);

                // White at alpha 0.25, used for the text of buttons that cannot be pressed.
                Color ce = new Color();
                ce.r = ce.g = ce.b = 1;
                ce.a = 0.25f;

                // Offline, both purchase and ad buttons are disabled and the no-connection text
                // fades in.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    WatchBtn.GetComponent<Button>().interactable = false;
                    WatchBtn.GetComponentInChildren<Text>().color = ce;

                    InfiniteBtn.GetComponent<Button>().interactable = false;
                    InfiniteBtn.GetComponentInChildren<Text>().color = ce;

                    ShopScene.transform.Find("PCTIText").GetComponent<Text>().DOFade(1, 0.35f);
                }
                else
                {
                    ShopScene.transform.Find("PCTIText").GetComponent<Text>().DOFade(0, 0.35f);
                    // Price of product 1, the unlimited-hints product. A null price means product
                    // data has not arrived, so it is requested again and the button stays disabled
                    // until the shop is reopened.
                    string price = GameObject.Find("ShopListener").GetComponent<ShopListener>().GetPrice(1);
                    if (price != null)
                    {
                        InfiniteBtn.GetComponent<Button>().interactable = true;
                        InfiniteBtn.GetComponentInChildren<Text>().color = Color.white;
                        ShopScene.transform.Find("InfiniteBtn/Text").GetComponent<Text>().text = price;
                    }
                    else
                    {
                        GetComponent<ExternalManager>().GetProducts();
                        InfiniteBtn.GetComponent<Button>().interactable = false;
                        InfiniteBtn.GetComponentInChildren<Text>().color = ce;
                    }

                    // The watch button is only enabled when a rewarded ad is already loaded.
                    if (GetComponent<AdsManager>().IsReadyIncentivizeAds())
                    {
                        WatchBtn.GetComponent<Button>().interactable = true;
                        WatchBtn.GetComponentInChildren<Text>().color = Color.white;

                    }
                    else
                    {
                        WatchBtn.GetComponent<Button>().interactable = false;
                        WatchBtn.GetComponentInChildren<Text>().color = ce;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Plays the shop's animations in reverse and resumes play at once, while the panel itself is
    /// only deactivated after the close button's 0.5 s delay plus 0.5 s fade.
    /// </summary>
    public void CloseShop()
    {
        isShowHints = false;
        GetComponent<Main>().isGameStart = true;
        ShopScene.transform.Find("PCTIText").GetComponent<Text>().DOFade(0, 0.5f);

        WatchBtn.transform.DOLocalMoveY(-200, 0.35f).SetEase(Ease.InBack).SetDelay(0.15f);
        InfiniteBtn.transform.DOLocalMoveY(-200, 0.35f).SetEase(Ease.InBack);
        WatchBtn.transform.DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack).SetDelay(0.15f);
        InfiniteBtn.transform.DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack);

        ShopScene.transform.Find("Title").DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack);
        ShopScene.transform.Find("LINE").DOScale(new Vector3(0,1,0), 0.35f).SetEase(Ease.InBack);
        
        Color col = CloseShopBtn.GetComponent<Image>().color;
        col.a = 0;
        CloseShopBtn.GetComponent<Image>().DOColor(col, 0.5f).OnComplete(HideShopBG).SetDelay(0.5f);
        // Disabled at once so a second tap cannot start the close sequence again.
        CloseShopBtn.GetComponent<Button>().enabled = false;

        ShopScene.transform.Find("Image").DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack).SetDelay(0.2f);
        ShopScene.transform.Find("Image").DORotate(new Vector3(0,0,0), 0.35f).SetEase(Ease.InBack).SetDelay(0.2f);
        // The reward button is scaled out only if a reward made it visible.
        if(GetHint15Btn.gameObject.activeSelf)
        {
            GetHint15Btn.gameObject.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        }
    }

    private void HideShopBG()
    {
        ShopScene.gameObject.SetActive(false);
    }

    private void EnableCloseShopBtn()
    {
        CloseShopBtn.GetComponent<Button>().enabled = true;
    }

    private void HideNextBtn()
    {
        NextBtn.gameObject.SetActive(false);
        GCBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Slides the next-level and GC buttons off screen, clears the tutorial if this was level 0,
    /// plays the flower effect and schedules the level transition.
    /// </summary>
    public void NextLevel()
    {

        // Both buttons are disabled first so repeated taps cannot run NextLevel twice; HideNextBtn
        // deactivates them once the GC slide, the later of the two, ends.
        NextBtn.GetComponent<Button>().enabled = false;
        GCBtn.GetComponent<Button>().enabled = false;
        NextBtn.transform.DOLocalMove(new Vector3(0, -666, 0), 0.5f);
        GCBtn.transform.DOLocalMove(new Vector3(-200f, -666f, 0) , 0.5f).SetDelay(0.1f).OnComplete(HideNextBtn);
        if (GameData.instance().pd.level == 0)
        {
            Image im = Newbie.gameObject.transform.Find("bg").gameObject.GetComponent<Image>();
            im.gameObject.SetActive(true);
            im.DOFade(0, 0.5f);
            // CancelInvoke with no arguments drops every pending Invoke on this component, for
            // example a ShowPlayGUI still waiting. showLevel is scheduled after this call, so it
            // is not dropped.
            CancelInvoke();
            Invoke("NewbieDestroy", 0.5f);
        }
        GetComponent<Main>().ShowFlower();

        // The transition starts 2.8 s later, after the flower effect has had time to play.
        Invoke("showLevel", 2.8f);
    }

    /// <summary>
    /// Advances Main to the next level, then starts the level-bar animation: a pen in a random
    /// palette colour pops in at x -2.65 and, after 1 s, travels to x 2.65.
    /// </summary>
    private void showLevel()
    {
        GetComponent<Main>().NextLevel();

        LevelBar.gameObject.SetActive(true);
        LevelBar.transform.position = new Vector3(0, 0.8f, 10);
        levelnumber();

        GameObject ob = new GameObject();
        ob.name = "pen";
        ob.AddComponent<SpriteRenderer>().sprite = penSp;
        // Random.Range with ints excludes the upper bound, so the index is 0 to 6 and
        // EqualVisual's Color array needs at least seven entries.
        ob.GetComponent<SpriteRenderer>().color = GameObject.Find("EqualVisual0").GetComponent<EqualVisual>().Color[Random.Range(0, 7)];
        ob.transform.position = new Vector3(-2.65f, 0.8f, 10);
        ob.transform.localScale = Vector3.zero;
        // When the pop-in ends, iTween calls pentrack by name on this object, so renaming that
        // method breaks the chain.
        iTween.ScaleTo(ob, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "pentrack", "oncompletetarget", this.gameObject));
        iTween.MoveTo(ob, iTween.Hash("x", 2.65f, "easetype", iTween.EaseType.easeInExpo, "delay", 1f));

    }

    // Animating pen and track of Level
    private void pentrack()
    {
        Color c = new Color();
        c.r = Camera.main.backgroundColor.r * 0.9f;
        c.g = Camera.main.backgroundColor.g * 0.9f;
        c.b = Camera.main.backgroundColor.b * 0.9f;
        c.a = 1;

        GameObject ob = new GameObject();
        ob.name = "start_pen";
        ob.AddComponent<SpriteRenderer>().sprite = penSp;
        ob.GetComponent<SpriteRenderer>().color = c;
        ob.transform.position = new Vector3(-2.65f, 0.8f, 11);


        GameObject ob1 = new GameObject();
        ob1.name = "track";
        ob1.AddComponent<SpriteRenderer>().sprite = trackSp;
        ob1.GetComponent<SpriteRenderer>().color = c;
        ob1.transform.position = new Vector3(-2.65f, 0.8f, 11);

        // When the stretch ends, trackbackground is called by name to replace the two pieces.
        iTween.ScaleTo(ob1, iTween.Hash("x", 106f, "time", 0.97f, "easetype", iTween.EaseType.easeInExpo,
            "oncomplete", "trackbackground", "oncompletetarget", this.gameObject));
    }

    /// <summary>
    /// Replaces start_pen and track with one trackbackground sprite that fades out over 0.5 s, then
    /// slides the level bar and pen 10 units left over 1.9 s after a 0.2 s delay, and builds the
    /// next level.
    /// </summary>
    private void trackbackground()
    {
        Color c = new Color();
        c.r = Camera.main.backgroundColor.r * 0.9f;
        c.g = Camera.main.backgroundColor.g * 0.9f;
        c.b = Camera.main.backgroundColor.b * 0.9f;
        c.a = 1;

        // Objects are found by name, so only one start_pen, track, pen and trackbackground may
        // exist at a time or Find may return the wrong one.
        Destroy(GameObject.Find("start_pen"));
        Destroy(GameObject.Find("track"));

        GameObject ob1 = new GameObject();
        ob1.name = "trackbackground";
        ob1.AddComponent<SpriteRenderer>().sprite = trackBGSp;
        ob1.GetComponent<SpriteRenderer>().color = c;
        ob1.transform.position = new Vector3(-0.22f, 0.8f, 11);

        iTween.FadeTo(ob1, iTween.Hash("alpha", 0f, "time", 0.5f, "oncomplete", "destroyTrack", "oncompletetarget", this.gameObject));
        // islocal makes the bar move in its parent's space; the pen moves in world space and
        // destroyPen removes it when it arrives.
        iTween.MoveAdd(LevelBar, iTween.Hash("islocal", true, "x", -10f, "time", 1.9f, "delay", 0.2f, "easetype", iTween.EaseType.easeInCirc));
        iTween.MoveAdd(GameObject.Find("pen"), iTween.Hash("x", -10f, "time", 1.9f, "delay", 0.2f, "easetype", iTween.EaseType.easeInCirc,
            "oncomplete", "destroyPen", "oncompletetarget", this.gameObject));

        GetComponent<ExternalManager>().HapticFeedback();
        BuildNextLevel();
    }

    private void destroyPen()
    {
        Destroy(GameObject.Find("pen"));
    }

    private void destroyTrack()
    {
        Destroy(GameObject.Find("trackbackground"));
    }

    /// <summary>
    /// Writes pd.level into the level digit layout and pd.level + 1 into the next one, both tinted
    /// with the background colour. It runs right after Main.NextLevel, so it reads the level as
    /// Main left it.
    /// </summary>
    private void levelnumber()
    {
        Color c = Camera.main.backgroundColor;
        LevelBar.transform.Find("level").GetComponent<NumberLayout>().SetNumber(GameData.instance().pd.level);
        LevelBar.transform.Find("next").GetComponent<NumberLayout>().SetNumber(GameData.instance().pd.level + 1);
        LevelBar.transform.Find("next").GetComponent<NumberLayout>().SetColor(c);
        LevelBar.transform.Find("level").GetComponent<NumberLayout>().SetColor(c);
    }

    private void hideLevel()
    {
        LevelBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// The play buttons come back 1 s later through ShowPlayGUI, while Main.Middle runs now. The
    /// analytics start event carries pd.level as text.
    /// </summary>
    private void BuildNextLevel()
    {
        Invoke("ShowPlayGUI", 1f);

        GetComponent<Main>().Middle();

        Umeng.GA.StartLevel(GameData.instance().pd.level.ToString());
    }

    /// <summary>
    /// Brings back the play controls according to progress, then resumes play. Level 1 shows only
    /// the level label; level 2 adds the tip button; level 3 and later also add share, settings and
    /// skin.
    /// </summary>
    private void ShowPlayGUI()
    {
        if (GameData.instance().pd.level > 2)
        {
            ShareBtn.gameObject.SetActive(true);
            SettingBtn.gameObject.SetActive(true);
            SkinBtn.gameObject.SetActive(true);

            ShareBtn.GetComponent<Image>().DOFade(1, 1f);
            SettingBtn.GetComponent<Image>().DOFade(1, 1f);
            SkinBtn.GetComponent<Image>().DOFade(1, 1f);
        }
        if (GameData.instance().pd.level > 1)
        {
            TipBtn.gameObject.SetActive(true);
            // The tip button's text and infinity icon are checked first, because either child may
            // be missing.
            if (TipBtn.transform.Find("Text"))
            {
                TipBtn.transform.Find("Text").GetComponent<Text>().DOFade(1, 1f);
            }
            if (TipBtn.transform.Find("InfiniteICON"))
            {
                TipBtn.transform.Find("InfiniteICON").GetComponent<Image>().DOFade(1, 1f);
            }
            TipBtn.GetComponent<Image>().DOFade(1, 1f);
        }

        if (GameData.instance().pd.level > 0)
        {
            LevelNumber.text = (GameData.instance().pd.level + 1).ToString();
            LevelNumber.GetComponent<Text>().DOFade(1, 1f);
            GameObject.Find("Canvas/PlayScene/LevelUI").GetComponent<Image>().DOFade(1, 1f);

            GameObject.Find("Canvas/PlayScene/LevelUI/LvText").GetComponent<Text>().DOFade(1, 1f);
        }

        // The hint finger only appears on level 2 while firstHint is still 1; ShowNextBtn sets it
        // to 0 when level 2 ends.
        if (GameData.instance().pd.level == 2)
        {
            if (GameData.instance().pd.firstHint == 1)
            {
                ShowFingerOnHint();
            }
        }

        GetComponent<Main>().isGameStart = true;
    }

    /// <summary>
    /// Called when a level is solved. It slides in the next-level button, and on level 3 and later
    /// the GC button and banner, fades out the play controls, clears the tutorial fingers and
    /// decides whether an interstitial or the promotion dialog follows.
    /// </summary>
    public void ShowNextBtn()
    {
        // The slide-in is skipped if the button is already visible, but the rest of the method
        // still runs on every call.
        if (NextBtn.gameObject.activeSelf == false)
        {
            // With a banner showing, both buttons stop 60 units higher, at y -396 instead of -456,
            // so the banner does not cover them.
            float num = 0;
            if(GetComponent<AdsManager>().isShowBanner)
            {
                num = 60;
            }
            NextBtn.gameObject.SetActive(true);
            NextBtn.GetComponent<Button>().enabled = true;
            NextBtn.transform.localPosition = new Vector3(0, -666, 0);
            NextBtn.transform.DOLocalMove(new Vector3(0, -456 + num, 0), 0.5f);

            // The GC button needs both level 3 or later and a finished login, and the banner
            // request is made in the same branch.
            if (GameData.instance().pd.level > 2 && isGCLoaded)
            {
                GetComponent<AdsManager>().ShowBannerAds();
                GCBtn.gameObject.SetActive(true);
                GCBtn.GetComponent<Button>().enabled = true;
                GCBtn.transform.localPosition = new Vector3(-200, -666, 0);
                GCBtn.transform.DOLocalMove(new Vector3(-200,-456 + num,0),0.5f).SetDelay(0.1f);
            }

        }

        Umeng.GA.FinishLevel(GameData.instance().pd.level.ToString());

        GetComponent<Main>().isGameStart = false;
        TipBtn.GetComponent<Image>().DOFade(0, 1);
        if (TipBtn.transform.Find("Text"))
        {
            TipBtn.transform.Find("Text").GetComponent<Text>().DOFade(0, 1f);
        }
        if (TipBtn.transform.Find("InfiniteICON"))
        {
            TipBtn.transform.Find("InfiniteICON").GetComponent<Image>().DOFade(0, 1f);
        }
        ShareBtn.GetComponent<Image>().DOFade(0, 1);
        SettingBtn.GetComponent<Image>().DOFade(0, 1);
        SkinBtn.GetComponent<Image>().DOFade(0, 1);

        GameObject.Find("Canvas/PlayScene/LevelUI/LvText").GetComponent<Text>().DOFade(0, 1f);
        GameObject.Find("Canvas/PlayScene/LevelUI").GetComponent<Image>().DOFade(0, 1f);

        LevelNumber.GetComponent<Text>().DOFade(0,1);

        if(GameData.instance().pd.level == 0)
        {
            HideNewbieFinger();
        }

        // Clearing firstHint and saving at once means the level 2 hint finger appears only until
        // the first time level 2 is finished.
        if (GameData.instance().pd.level == 2)
        {
            HideFingerOnHint();
            GameData.instance().pd.firstHint = 0;
            GameData.instance().savePlayerData();
        }

        // Interstitial every rate levels counted one-based. For example with rate 5, finishing
        // level index 4 gives 5 % 5 == 0. rate must not be 0, or the modulo throws
        // DivideByZeroException.
        if ((GameData.instance().pd.level + 1) % GetComponent<Transfer>().js.rate == 0)
        {
            // pd.AD == 0 skips the interstitial; the same value also keeps the remove-ads dialog
            // and button from showing.
            if(GameData.instance().pd.AD == 0)
            {

            }
            else
            {
                GetComponent<AdsManager>().ShowInterstitialAds();
            }
        }
        else
        {
            // On other levels, every eighth one-based level (indices 7, 15, 23...) offers the
            // promotion dialog, but only online.
            if((GameData.instance().pd.level +1) % 8 == 0 && Application.internetReachability != NetworkReachability.NotReachable)
            {
                ShowPromotionDialog();
            }
        }
    }

    /// <summary>
    /// The id is stored in skinid because the reward callback takes no arguments and reads it from
    /// there.
    /// </summary>
    public void WatchADForSkin(int id)
    {
        skinid = id;
        GetComponent<AdsManager>().ShowIncentivizeAds(GetADForSkinReward, WatchADForSkinFail);
    }

    /// <summary>
    /// skinid is zero-based for StageSet and skinlock while the panel's items are numbered from 1,
    /// hence the + 1; id 0 highlights SkinStyle_1. Unlocking and saving last keeps the unlock even
    /// if the player quits right after.
    /// </summary>
    private void GetADForSkinReward()
    {
        GameObject.Find("EV_Stage").GetComponent<StageSet>().ChangeSkin(skinid);
        ChooseSkin(skinid + 1);

        HideSkin();

        GameObject.Find("Audio/button_2").GetComponent<AudioSource>().Play();

        GameData.instance().pd.skinlock[skinid] = 0;
        GameData.instance().savePlayerData();
    }

    private void WatchADForSkinFail()
    {
    }

    /// <summary>
    /// The close button is disabled while the ad plays, and both the reward and failure callbacks
    /// turn it back on a frame later.
    /// </summary>
    public void WatchAD()
    {
        CloseShopBtn.GetComponent<Button>().enabled = false;
        GetComponent<AdsManager>().ShowIncentivizeAds(GetADReward, WatchADFail);
    }

    /// <summary>
    /// Three hints are added, the reward button shows the Tips5Sp sprite, and the two purchase
    /// buttons are removed so the same shop visit cannot collect again.
    /// </summary>
    private void GetADReward()
    {
        GameData.instance().pd.tips += 3;
        GetHint15Btn.gameObject.SetActive(true);
        GetHint15Btn.gameObject.transform.localScale = Vector3.zero;
        GetHint15Btn.gameObject.transform.DOScale(Vector3.one,0.5f).SetEase(Ease.OutBack);
        GetHint15Btn.GetComponent<Image>().sprite = Tips5Sp;
        InfiniteBtn.gameObject.SetActive(false);
        WatchBtn.gameObject.SetActive(false);
        StartCoroutine(EnableCloseShopBtnNextFrame());
    }

    private void WatchADFail()
    {
        StartCoroutine(EnableCloseShopBtnNextFrame());
    }

    /// <summary>
    /// yield return 0 waits one frame, so the close button becomes pressable only on the frame
    /// after the ad callback.
    /// </summary>
    private IEnumerator EnableCloseShopBtnNextFrame()
    {
        yield return 0;
        CloseShopBtn.GetComponent<Button>().enabled = true;
    }

    /// <summary>
    /// Same panel change as the ad reward, but with the unlimited-hints sprite. This method does
    /// not change pd.tips.
    /// </summary>
    public void PurchaseHint15Complete()
    {
        GetHint15Btn.gameObject.SetActive(true);
        GetHint15Btn.gameObject.transform.localScale = Vector3.zero;
        GetHint15Btn.gameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        GetHint15Btn.GetComponent<Image>().sprite = TipsInfiniteSp;
        InfiniteBtn.gameObject.SetActive(false);
        WatchBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Capture is deferred to the end of the frame, because ReadPixels must run after rendering or
    /// it reads an unfinished frame.
    /// </summary>
    public void ShoottingScreen()
    {
        StartCoroutine(CaptureAtFrameEnd());
    }

    /// <summary>
    /// Opens the share dialog: lays out the platform buttons by language, shows the last screenshot
    /// full-screen and shrinks it to a thumbnail, then animates in the buttons and divider lines.
    /// </summary>
    private void ShowShootting()
    {
        isShowShooting = true;
        GameObject Fb = ShareDiglog.gameObject.transform.Find("FBButton").gameObject;
        GameObject Twitter = ShareDiglog.gameObject.transform.Find("TwitterButton").gameObject;
        GameObject Weibo = ShareDiglog.gameObject.transform.Find("WeiboButton").gameObject;


        // Outside Chinese and Traditional Chinese, the Weibo button is pushed to local z -100 and
        // the other two sit at x ±100, y -236. In Chinese the other two are pushed back and Weibo
        // is centred.
        if (GameData.instance().lanData.type != LanguageData.LanType.Chinese && GameData.instance().lanData.type != LanguageData.LanType.ChineseT)
        {
            GameObject We = ShareDiglog.gameObject.transform.Find("WeiboButton").gameObject;
            We.transform.localPosition = new Vector3(0, 0, -100);
            Fb = ShareDiglog.gameObject.transform.Find("FBButton").gameObject;
            Twitter = ShareDiglog.gameObject.transform.Find("TwitterButton").gameObject;

            Fb.transform.localPosition = new Vector3(100, -236, 0);
            Twitter.transform.localPosition = new Vector3(-100, -236, 0);
        }
        else
        {
            Fb = ShareDiglog.gameObject.transform.Find("FBButton").gameObject;
            Twitter = ShareDiglog.gameObject.transform.Find("TwitterButton").gameObject;

                Fb.transform.localPosition = new Vector3(0, 0, -100);
                Twitter.transform.localPosition = new Vector3(0, 0, -100);
            Weibo = ShareDiglog.gameObject.transform.Find("WeiboButton").gameObject;
            Weibo.transform.localPosition = new Vector3(0, -236, 0);
        }
        // The sprite covers the full screen size, so the texture must be the size of the screen at
        // capture time.
        Sprite temp = Sprite.Create(screenshotTexture, new Rect(0, 0, Screen.width, Screen.height), new Vector2(0.5f, 0.5f));

        GameObject picture = ShareDiglog.gameObject.transform.Find("picture").gameObject;
        GameObject pictureEdge = ShareDiglog.gameObject.transform.Find("pictureEdge").gameObject;
        GameObject Button = ShareDiglog.gameObject.transform.Find("Button").gameObject;
        // The picture starts at scale 1, or 1.33 wide on iPad to match its shape, at the world
        // origin. It then shrinks to 0.3 (0.375 by 0.3 on iPad) and rises to local y 113.
        if (GameData.instance().isiPad())
        {
            picture.transform.localScale = new Vector3(1.33f, 1f, 1f);
            pictureEdge.transform.localScale = new Vector3(1.33f, 1, 1);
        }
        else
        {
            picture.transform.localScale = Vector3.one;
            pictureEdge.transform.localScale = Vector3.one;
        }

        picture.GetComponent<Image>().sprite = temp;

        picture.transform.position = Vector3.zero;
        pictureEdge.transform.position = Vector3.zero;
        if (GameData.instance().isiPad())
        {
            picture.transform.DOScale(new Vector3(0.375f, 0.3f, 1), 0.5f).SetEase(Ease.InBack);
            pictureEdge.transform.DOScale(new Vector3(0.37f, 0.3f, 1), 0.5f).SetEase(Ease.InBack);
        }
        else
        {
            picture.transform.DOScale(0.3f, 0.5f).SetEase(Ease.InBack);
            pictureEdge.transform.DOScale(0.3f, 0.5f).SetEase(Ease.InBack);
        }
        picture.transform.DOLocalMoveY(113, 0.5f).SetEase(Ease.InBack);
        pictureEdge.transform.DOLocalMoveY(113, 0.5f).SetEase(Ease.InBack);

        Fb.transform.localScale = Vector3.zero;
        Twitter.transform.localScale = Vector3.zero;
        Weibo.transform.localScale = Vector3.zero;
        // Platform buttons pop in at 0.5, 0.6 and 0.7 s, after the picture has shrunk.
        Twitter.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.5f);
        Fb.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.6f);
        Weibo.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.7f);

        Button.transform.localPosition = new Vector3(0, -620, 0);
        Button.transform.DOLocalMoveY(-432, 1f).SetEase(Ease.OutCubic).SetDelay(0.5f);

        ShareDiglog.gameObject.SetActive(true);

        ShareDiglog.gameObject.transform.Find("LINE").transform.localScale = new Vector3(0, 1, 0);
        ShareDiglog.gameObject.transform.Find("LINE1").transform.localScale = new Vector3(0, 1, 0);
        ShareDiglog.gameObject.transform.Find("LINE").transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack).SetDelay(0.5f);
        // The picture and background become tappable only when LINE1 finishes growing, 1.5 s after
        // opening, so a tap cannot close the dialog mid-animation.
        ShareDiglog.gameObject.transform.Find("LINE1").transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutBack).SetDelay(0.5f).OnComplete(EnableCloseShare);
        ShareDiglog.gameObject.transform.Find("Title").transform.localScale = Vector3.zero;
        ShareDiglog.gameObject.transform.Find("Title").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.35f);
        // Offline, all three platform buttons are disabled and the no-connection text fades in.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShareDiglog.transform.Find("PCTIText").GetComponent<Text>().DOFade(1, 1f).SetDelay(0.25f);
            Fb.GetComponent<Button>().interactable = false;
            Weibo.GetComponent<Button>().interactable = false;
            Twitter.GetComponent<Button>().interactable = false;
        }
        else
        {
            Fb.GetComponent<Button>().interactable = true;
            Weibo.GetComponent<Button>().interactable = true;
            Twitter.GetComponent<Button>().interactable = true;
        }
    }

    private void EnableCloseShare()
    {
        ShareDiglog.transform.Find("Background").GetComponent<Button>().interactable = true;
        ShareDiglog.transform.Find("picture").GetComponent<Button>().interactable = true;
    }

    private IEnumerator CaptureAtFrameEnd()
    {
        yield return new WaitForEndOfFrame();
        CaptureScreenshot(new Rect(0, 0, Screen.width, Screen.height));
    }

    /// <summary>
    /// Plays the share dialog's animations in reverse: the thumbnail grows back to full screen over
    /// 0.75 s while the buttons shrink and the bottom button drops to y -620.
    /// </summary>
    public void HideShootting()
    {
        isShowShooting = false;

        GameObject picture = ShareDiglog.gameObject.transform.Find("picture").gameObject;
        GameObject pictureEdge = ShareDiglog.gameObject.transform.Find("pictureEdge").gameObject;
        GameObject Fb = ShareDiglog.gameObject.transform.Find("FBButton").gameObject;
        GameObject Twitter = ShareDiglog.gameObject.transform.Find("TwitterButton").gameObject;
        GameObject Weibo = ShareDiglog.gameObject.transform.Find("WeiboButton").gameObject;
        GameObject Button = ShareDiglog.gameObject.transform.Find("Button").gameObject;
        if (GameData.instance().isiPad())
        {
            picture.transform.DOScale(new Vector3(1.33f,1,1), 0.75f).SetEase(Ease.InBack);
            pictureEdge.transform.DOScale(new Vector3(1.33f,1,1), 0.75f).SetEase(Ease.InBack);
        }
        else
        {
            picture.transform.DOScale(1, 0.75f).SetEase(Ease.InBack);
            pictureEdge.transform.DOScale(1, 0.75f).SetEase(Ease.InBack);
        }
        picture.transform.DOLocalMoveY(0, 0.75f).SetEase(Ease.InBack);
        // Play resumes only when the preview has moved back, through HideShareDialog.
        pictureEdge.transform.DOLocalMoveY(0, 0.75f).SetEase(Ease.InBack).OnComplete(HideShareDialog);

        Twitter.transform.DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack).SetDelay(0.3f);
        Fb.transform.DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack).SetDelay(0.15f);
        Weibo.transform.DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack);

        Button.transform.DOLocalMoveY(-620, 0.5f).SetEase(Ease.InBack);
        // Tapping to close is turned off at once so the hide sequence cannot start twice;
        // EnableCloseShare turns it back on next time.
        ShareDiglog.transform.Find("Background").GetComponent<Button>().interactable = false;
        ShareDiglog.transform.Find("picture").GetComponent<Button>().interactable = false;

        ShareDiglog.gameObject.transform.Find("LINE").transform.DOScale(new Vector3(0, 1, 0), 0.5f).SetEase(Ease.InBack);
        ShareDiglog.gameObject.transform.Find("LINE1").transform.DOScale(new Vector3(0, 1, 0), 0.5f).SetEase(Ease.InBack);

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShareDiglog.transform.Find("PCTIText").GetComponent<Text>().DOFade(0, 0.35f);
        }

    }

    private void HideShareDialog()
    {
        ShareDiglog.gameObject.SetActive(false);
        GetComponent<Main>().isGameStart = true;
    }

    /// <summary>
    /// Reads the screen into an RGB24 texture without mipmaps, writes it as screenshot.png in
    /// persistent data (overwriting any earlier one), keeps it for the preview and passes the path
    /// with translated text to the share call.
    /// </summary>
    void CaptureScreenshot(Rect rect)
    {
        Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        tex.ReadPixels(rect, 0, 0);
        // Apply uploads the read pixels; the texture is then encoded to PNG bytes.
        tex.Apply();
        byte[] _bytes = tex.EncodeToPNG();
        string _path = Application.persistentDataPath + "/screenshot.png";
        System.IO.File.WriteAllBytes(_path, _bytes);

        // ShowShootting builds its preview sprite from this texture, so it needs a capture to have
        // run first. The previous capture's texture is freed.
        Destroy(screenshotTexture);
        screenshotTexture = tex;

        GetComponent<ExternalManager>().ShareApp(Lean.Localization.LeanLocalization.GetTranslationText("ShareText") + "https://play.google.com/store/apps/details?id=com.elrivik.summation", _path);
    }

    /// <summary>
    /// Shares the last saved screenshot. "Twitter", "Facebook" and "Weibo" go to their own
    /// ExternalManager calls; any other string, including null, falls back to the generic share.
    /// </summary>
    public void ShareMsgToSocial(string platform)
    {
        string _path = Application.persistentDataPath + "/screenshot.png";
        string msg = string.Empty;

        msg = Lean.Localization.LeanLocalization.GetTranslationText("ShareText") + " https://play.google.com/store/apps/details?id=com.elrivik.summation";

        switch (platform)
        {
            case "Twitter":
                {
                    GetComponent<ExternalManager>().ShareTwitter(msg, _path);
                    break;
                }

            case "Facebook":
                {
                    GetComponent<ExternalManager>().ShareFacebook(msg, _path);
                    break;
                }
            case "Weibo":
                {
                    GetComponent<ExternalManager>().ShareWeibo(msg, _path);
                    break;
                }
            default:
                {
                    GetComponent<ExternalManager>().ShareApp(msg, _path);
                    break;
                }

        }
    }

    // Setting
    public void MusicONOFF()
    {
        if (GameData.instance().pd.mute == 1)
        {
            GameData.instance().pd.mute = 0;
        }
        else
        {
            GameData.instance().pd.mute = 1;
        }

        GameData.instance().saveFileData();
        UpdateMusicUI();
    }

    /// <summary>
    /// Applies the mute setting to audio first, then picks the sound button sprite. The button is
    /// found by path, so settings must be active when this runs.
    /// </summary>
    public void UpdateMusicUI()
    {
        GameData.instance().UpdateMusicAndSound();
        if (GameData.instance().pd.mute == 1)
        {
            GameObject.Find("SettingScene/Setting/SoundButton").GetComponent<Image>().sprite = AudioBtn_2;
        }
        else
        {
            GameObject.Find("SettingScene/Setting/SoundButton").GetComponent<Image>().sprite = AudioBtn_1;
        }
    }

    public void RestoreTransaction()
    {
        // Paging is paused while the dialog or purchase flow runs. ClosePCTI turns it back on.
        GameObject.Find("FingerGestures").GetComponent<PageView>().isAble = false;
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            GameObject.Find("ShopListener").GetComponent<ShopListener>().RestoreTransaction();
        }
        else
        {
            ShowPCTI();
        }
    }

    /// <summary>
    /// Fades the no-connection dialog out. The background button is disabled at once, and ClosePCTI
    /// runs after a 0.5 s delay plus a 0.5 s fade to deactivate the dialog and turn paging back on.
    /// </summary>
    public void HidePCTI()
    {
        GameObject bgb = PCTI_Dialog.transform.Find("bgbutton").gameObject;
        Color ce = bgb.GetComponent<Image>().color;
        ce.a = 0;
        bgb.GetComponent<Button>().enabled = false;
        bgb.GetComponent<Image>().DOColor(ce, 0.5f).OnComplete(ClosePCTI).SetDelay(0.5f);
        PCTI_Dialog.transform.Find("PCTIText").GetComponent<Text>().DOFade(0, 0.5f);

        PCTI_Dialog.transform.Find("LINE").transform.DOScale(new Vector3(0, 1, 0), 0.35f).SetEase(Ease.InBack);
        PCTI_Dialog.transform.Find("Image").DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack).SetDelay(0.2f);
        PCTI_Dialog.transform.Find("Image").DORotate(new Vector3(0, 0, 0), 0.35f).SetEase(Ease.InBack).SetDelay(0.2f);
    }

    /// <summary>
    /// Shared by restore and remove-ads when there is no network. The background fades to alpha 0.5
    /// over 1 s while the divider and image animate in, the image stretched 1.4 in y on iPad.
    /// </summary>
    private void ShowPCTI()
    {
        isShowPCTI = true;
        PCTI_Dialog.SetActive(true);
        GameObject bgb = PCTI_Dialog.transform.Find("bgbutton").gameObject;
        Color ce = bgb.GetComponent<Image>().color;
        ce.a = 0.5f;
        bgb.GetComponent<Button>().enabled = false;
        // The background stays unclickable until the 1 s fade-in finishes. isShowPCTI is cleared
        // at the same time in EnablePCTIBackground.
        bgb.GetComponent<Image>().DOColor(ce, 1).OnComplete(EnablePCTIBackground);
        PCTI_Dialog.transform.Find("PCTIText").GetComponent<Text>().DOFade(1, 0.35f);

        PCTI_Dialog.transform.Find("LINE").transform.localScale = new Vector3(0, 1, 0);
        PCTI_Dialog.transform.Find("LINE").transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);

        PCTI_Dialog.transform.Find("Image").transform.localScale = Vector3.zero;
        if (GameData.instance().isiPad()) 
        {
            PCTI_Dialog.transform.Find("Image").DOScale(new Vector3(1, 1.4f, 0), 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            PCTI_Dialog.transform.Find("Image").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        }
        PCTI_Dialog.transform.Find("Image").DORotate(new Vector3(0, 0, 90), 0.5f).SetEase(Ease.OutBack);
    }

    private void ClosePCTI()
    {
        PCTI_Dialog.SetActive(false);
        GameObject.Find("FingerGestures").GetComponent<PageView>().isAble = true;
    }

    // Remove Ads
    public void RemoveAds()
    {
        GameObject.Find("FingerGestures").GetComponent<PageView>().isAble = false;
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            BuyRemoveAds();
        }
        else
        {
            ShowPCTI();
        }
    }

    private void EnablePCTIBackground()
    {
        isShowPCTI = false;
        GameObject bgb = PCTI_Dialog.transform.Find("bgbutton").gameObject;
        bgb.GetComponent<Button>().enabled = true;
    }

    /// <summary>
    /// Pauses paging, darkens the screen to black at alpha 0.7 and slides the sheet up to local y
    /// -1555 with its buttons popping in after 0.2 and 0.3 s.
    /// </summary>
    public void ShowRestartSheet()
    {
        isShowRestart = true;
        GameObject.Find("FingerGestures").GetComponent<PageView>().isAble = false;
        RestartSheet.gameObject.SetActive(true);
        SheetBg.gameObject.SetActive(true);

        Color col = new Color();
        col.a = 0.7f;
        col.r = 0;
        col.g = 0;
        col.b = 0;
        SheetBg.DOColor(col, 0.5f);
        RestartSheet.transform.DOLocalMoveY(-1555, 0.5f).SetEase(Ease.OutBack);

        RestartSheet.transform.Find("DoneBtn").localScale = Vector3.zero;
        RestartSheet.transform.Find("CloseBtn").localScale = Vector3.zero;
        RestartSheet.transform.Find("DoneBtn").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);
        RestartSheet.transform.Find("CloseBtn").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.2f);
    }

    /// <summary>
    /// Slides the sheet down to y -1900 and fades the shade out. Paging only comes back when
    /// HideSheet runs at the end of the 0.5 s fade.
    /// </summary>
    public void HideRestartSheet()
    {
        isShowRestart = false;
        Color col = new Color();
        col.a = 0;
        SheetBg.DOColor(col, 0.5f).OnComplete(HideSheet);

        RestartSheet.transform.DOLocalMoveY(-1900, 0.5f).SetEase(Ease.InBack);
    }

    private void HideSheet()
    {
        GameObject.Find("FingerGestures").GetComponent<PageView>().isAble = true;
        RestartSheet.gameObject.SetActive(false);
        SheetBg.gameObject.SetActive(false);
    }

    // Skin
    public void ShowSkin()
    {
        isShowSkin = true;
        // pd.skinID is zero-based, ChooseSkin one-based.
        ChooseSkin(GameData.instance().pd.skinID + 1);
        SkinPanel.gameObject.SetActive(true);
        GetComponent<Main>().isGameStart = false;

        GameObject.Find("FingerGestures").GetComponent<PageView>().Content = SkinPanel.transform.Find("scroll").gameObject;
        GameObject.Find("FingerGestures").GetComponent<PageView>().isPage = false;
        GameObject.Find("FingerGestures").GetComponent<PageView>().isXAxis = false;
        GameObject.Find("FingerGestures").GetComponent<PageView>().isAble = true;
       
        // Animation
        SkinPanel.transform.Find("background").transform.localScale = Vector3.zero;
        // Both device branches use the same target scale of 1.5 by 0.9.
        if (GameData.instance().isiPad())
        {
            SkinPanel.transform.Find("background").DOScale(new Vector3(1.5f, 0.9f, 0), 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            SkinPanel.transform.Find("background").DOScale(new Vector3(1.5f, 0.9f, 0), 0.5f).SetEase(Ease.OutBack);
        }
        SkinPanel.transform.Find("background").DORotate(new Vector3(0, 0, 90), 0.5f).SetEase(Ease.OutBack);

        SkinPanel.transform.Find("scroll").transform.localPosition = Vector3.zero;
        SkinPanel.transform.Find("scroll/LINE1").transform.localScale = new Vector3(0, 1, 0);
        SkinPanel.transform.Find("scroll/LINE2").transform.localScale = new Vector3(0, 1, 0);
        SkinPanel.transform.Find("scroll/LINE1").transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.25f);
        SkinPanel.transform.Find("scroll/LINE2").transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.25f);
        SkinPanel.transform.Find("scroll/Title").transform.localScale = Vector3.zero;
        SkinPanel.transform.Find("scroll/Title").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.35f);

        // Four skins, SkinStyle_1 to SkinStyle_4, each with a _bg image; they pop in one after
        // another at 0.2, 0.3, 0.4 and 0.5 s.
        for (int i = 1; i < 5; i++)
        {
            SkinPanel.transform.Find("scroll/SkinStyle_" + i).transform.localScale = Vector3.zero;
            SkinPanel.transform.Find("scroll/SkinStyle_" + i).transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(i * 0.1f + 0.1f);

            SkinPanel.transform.Find("scroll/SkinStyle_" + i + "_bg").transform.localScale = Vector3.zero;
            SkinPanel.transform.Find("scroll/SkinStyle_" + i + "_bg").transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(i * 0.1f + 0.1f);
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SkinPanel.transform.Find("scroll/PCTIText").GetComponent<Text>().DOFade(1, 1f).SetDelay(0.25f);
        }
    }

    /// <summary>
    /// Shrinks everything in the skin panel. HideSkinPanel deactivates it and resumes play when the
    /// background's rotation ends, 0.7 s after the call.
    /// </summary>
    public void HideSkin()
    {
        isShowSkin = false;
        if (GameData.instance().isiPad())
        {
            SkinPanel.transform.Find("background").DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(0.2f);
        }
        else
        {
            SkinPanel.transform.Find("background").DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(0.2f);
        }
        SkinPanel.transform.Find("background").DORotate(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.InBack).SetDelay(0.2f).OnComplete(HideSkinPanel);
        SkinPanel.transform.Find("scroll/LINE1").transform.DOScale(new Vector3(0, 1, 0), 0.25f).SetEase(Ease.InBack);
        SkinPanel.transform.Find("scroll/LINE2").transform.DOScale(new Vector3(0, 1, 0), 0.25f).SetEase(Ease.InBack);
        SkinPanel.transform.Find("scroll/Title").transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack);
        // Items shrink in order at 0.1 s steps, the first at 0.1 s and the fourth at 0.4 s.
        for (int i = 1; i < 5; i++)
        {
            SkinPanel.transform.Find("scroll/SkinStyle_" + i).transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).SetDelay(0.1f * i);
            SkinPanel.transform.Find("scroll/SkinStyle_" + i + "_bg").transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).SetDelay(0.1f * i);
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            SkinPanel.transform.Find("scroll/PCTIText").GetComponent<Text>().DOFade(0, 0.35f);
        }
    }

    private void UpdateSkin()
    {
    }

    /// <summary>
    /// i runs from 1 to 4 and matches the SkinStyle_ names. A value outside that range finds no
    /// object and throws on the scale line.
    /// </summary>
    public void ChooseSkin(int i)
    {
        if (previousSkinBg != null)
        {
            previousSkinBg.transform.localScale = Vector3.one;
            previousSkinBg.GetComponent<Image>().color = Color.white;
        }

        // Highlights the chosen skin's background. previousSkinBg lets the next call restore the
        // old one to white and scale 1.
        SkinPanel.transform.Find("scroll/SkinStyle_" + i + "_bg").localScale = new Vector3(1.02f, 1.02f, 0);
        // Highlight colour with red at 0, green 0.9, blue 0.8, full alpha.
        Color col = new Color();
        col.g = 0.9f;
        col.b = 0.8f;
        col.a = 1;
        SkinPanel.transform.Find("scroll/SkinStyle_" + i + "_bg").GetComponent<Image>().color = col;
        previousSkinBg = SkinPanel.transform.Find("scroll/SkinStyle_" + i + "_bg").gameObject;

        // skinlock is indexed from 0, so item j reads skinlock[j - 1]. A locked skin shows the
        // lock icon only while a rewarded ad is ready to unlock it.
        for (int j = 1; j < 5; j++)
        {
            if (GameData.instance().pd.skinlock[(j - 1)] == 1)
            {
                if (GetComponent<AdsManager>().IsReadyIncentivizeAds())
                {
                    SkinPanel.transform.Find("scroll/SkinStyle_" + j + "/SkinStyle_status").GetComponent<Image>().enabled = true;
                    SkinPanel.transform.Find("scroll/SkinStyle_" + j + "/SkinStyle_status").GetComponent<Image>().sprite = lockSkin;
                }
                else
                {
                    SkinPanel.transform.Find("scroll/SkinStyle_" + j + "/SkinStyle_status").GetComponent<Image>().enabled = true;
                    SkinPanel.transform.Find("scroll/SkinStyle_" + j + "/SkinStyle_status").GetComponent<Image>().sprite = adsnotableSkin;
                }
            }
            else
            {
                // Among unlocked skins only the chosen one gets a status icon; the rest have
                // theirs switched off.
                if (i == j)
                {
                    SkinPanel.transform.Find("scroll/SkinStyle_" + j + "/SkinStyle_status").GetComponent<Image>().enabled = true;
                    SkinPanel.transform.Find("scroll/SkinStyle_" + j + "/SkinStyle_status").GetComponent<Image>().sprite = currentSkin;
                }
                else
                {
                    SkinPanel.transform.Find("scroll/SkinStyle_" + j + "/SkinStyle_status").GetComponent<Image>().enabled = false;
                }
            }
        }
    }

    private void HideSkinPanel()
    {
        SkinPanel.gameObject.SetActive(false);
        GetComponent<Main>().isGameStart = true;
    }

    /// <summary>
    /// Opens only while pd.AD is not 0. The price of product 0 is filled in when known; otherwise
    /// the button keeps its existing label.
    /// </summary>
    public void ShowRemoveAdsDialog()
    {
        if(GameData.instance().pd.AD == 0)
        {
            return;
        }

        isShowRemoveAds = true;
        RemoveAdsDialog.gameObject.SetActive(true);

        GameObject btn = RemoveAdsDialog.transform.Find("RemoveAdsBtn").gameObject;
        GameObject btn1 = RemoveAdsDialog.transform.Find("GetBtn").gameObject;
        GameObject bgb = RemoveAdsDialog.transform.Find("bgbutton").gameObject;

        btn.SetActive(true);
        btn1.SetActive(false);
        btn.transform.localScale = Vector3.zero;
        btn1.transform.localScale = Vector3.zero;

        btn.transform.DOLocalMoveY(-110, 0.35f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btn.transform.DOScale(Vector3.one, 0.35f).SetEase(Ease.OutBack).SetDelay(0.2f);

        // The background button stays disabled until its 1 s fade to alpha 0.5 finishes.
        Color col = bgb.GetComponent<Image>().color;
        col.a = 0.5f;
        bgb.GetComponent<Button>().enabled = false;
        bgb.GetComponent<Image>().DOColor(col, 1f).OnComplete(EnableRemoveAdsBackground);
        RemoveAdsDialog.transform.Find("Text").GetComponent<Text>().DOFade(1, 0.5f);

        RemoveAdsDialog.transform.Find("WordText").GetComponent<Text>().DOFade(1, 0.5f);

        RemoveAdsDialog.transform.Find("LINE").transform.localScale = new Vector3(0, 1, 0);
        RemoveAdsDialog.transform.Find("LINE").transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);

        RemoveAdsDialog.transform.Find("Image").transform.localScale = Vector3.zero;
        if(GameData.instance().isiPad())
        {
            RemoveAdsDialog.transform.Find("Image").DOScale(new Vector3(1, 1.4f, 0), 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            RemoveAdsDialog.transform.Find("Image").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        }
        RemoveAdsDialog.transform.Find("Image").DORotate(new Vector3(0, 0, 90), 0.5f).SetEase(Ease.OutBack);

        string price = GameObject.Find("ShopListener").GetComponent<ShopListener>().GetPrice(0);
        if (price != null)
        {
            RemoveAdsDialog.transform.Find("RemoveAdsBtn/Text").GetComponent<Text>().text = price;
        }
    }

    private void EnableRemoveAdsBackground()
    {
        GameObject bgb = RemoveAdsDialog.transform.Find("bgbutton").gameObject;
        bgb.GetComponent<Button>().enabled = true;
    }

    /// <summary>
    /// Reverses the opening animations; the dialog is deactivated by HideRemoveAds after a 0.5 s
    /// delay plus a 0.5 s fade, and the background is disabled at once so it cannot be pressed
    /// twice.
    /// </summary>
    public void CloseRemoveAdsDialog()
    {
        isShowRemoveAds = false;
        GameObject btn = RemoveAdsDialog.transform.Find("RemoveAdsBtn").gameObject;
        GameObject btn1 = RemoveAdsDialog.transform.Find("GetBtn").gameObject;
        GameObject bgb = RemoveAdsDialog.transform.Find("bgbutton").gameObject;

        btn.transform.DOLocalMoveY(-200, 0.35f).SetEase(Ease.InBack).SetDelay(0.15f);
        btn.transform.DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack).SetDelay(0.15f);
        RemoveAdsDialog.transform.Find("Text").GetComponent<Text>().DOFade(0, 0.5f);

        RemoveAdsDialog.transform.Find("WordText").GetComponent<Text>().DOFade(0, 0.5f);

        RemoveAdsDialog.transform.Find("LINE").transform.DOScale(new Vector3(0, 1, 0), 0.35f).SetEase(Ease.InBack);

        Color col = bgb.GetComponent<Image>().color;
        col.a = 0;
        bgb.GetComponent<Image>().DOColor(col, 0.5f).OnComplete(HideRemoveAds).SetDelay(0.5f);
        bgb.GetComponent<Button>().enabled = false;

        RemoveAdsDialog.transform.Find("Image").DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack).SetDelay(0.2f);
        RemoveAdsDialog.transform.Find("Image").DORotate(new Vector3(0, 0, 0), 0.35f).SetEase(Ease.InBack).SetDelay(0.2f);

        if (btn1.gameObject.activeSelf)
        {
            btn1.gameObject.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        }
    }

    private void HideRemoveAds()
    {
        RemoveAdsDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// Product 0 is the one whose price ShowRemoveAdsDialog shows.
    /// </summary>
    public void BuyRemoveAds()
    {
        GameObject.Find("ShopListener").GetComponent<ShopListener>().BuyProducts(0);
    }
    
    /// <summary>
    /// If the dialog is open, the buy button is swapped for the confirmation button. The settings
    /// layout is refreshed whether or not it is open.
    /// </summary>
    public void PurchaseRemoveAdComplete()
    {
        if (RemoveAdsDialog.gameObject.activeSelf)
        {
            GameObject btn = RemoveAdsDialog.transform.Find("RemoveAdsBtn").gameObject;
            GameObject btn1 = RemoveAdsDialog.transform.Find("GetBtn").gameObject;

            btn1.gameObject.SetActive(true);
            btn1.gameObject.transform.localScale = Vector3.zero;
            btn1.gameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
            btn.gameObject.SetActive(false);
        }
        UpdateRemoveAdsStatus();
    }

    /// <summary>
    /// With pd.AD at 1 the remove-ads button is shown and the two buttons below it move down 140
    /// units; otherwise they move up into its place.
    /// </summary>
    private void UpdateRemoveAdsStatus()
    {
        if (GameData.instance().pd.AD == 1)
        {
            RemoveAdsBtn.gameObject.SetActive(true);
            GameObject.Find("Canvas/SettingScene/Setting/RenewButton").transform.localPosition = new Vector3(-82f, -284f,0);
            GameObject.Find("Canvas/SettingScene/Setting/RestartButton").transform.localPosition = new Vector3(-82f, -424f, 0);
        }
        else
        {
            RemoveAdsBtn.gameObject.SetActive(false);
            GameObject.Find("Canvas/SettingScene/Setting/RenewButton").transform.localPosition = new Vector3(-82f, -144f,0);
            GameObject.Find("Canvas/SettingScene/Setting/RestartButton").transform.localPosition = new Vector3(-82f, -284f, 0);
        }
    }

    /// <summary>
    /// With a banner shown, the stage moves to y 0.4 and the menu's skin button moves 50 units up
    /// from where it is, so each call adds another 50.
    /// </summary>
    public void UpdateBannerUI()
    {
        if(GetComponent<AdsManager>().isShowBanner)
        {
            GameObject.Find("EV_Stage").transform.position = new Vector3(0, 0.4f, 1);

            Button g = GameObject.Find("Canvas/HellowWorld").GetComponent<HelloWorld>().SkinBtn;
            g.transform.localPosition = new Vector3(g.transform.localPosition.x, g.transform.localPosition.y + 50, g.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Mute setting saved by AdsMute and restored by ResumeAdsMute. It stays 0 until AdsMute first
    /// runs.
    /// </summary>
    private int muteBeforeAds;

    /// <summary>
    /// Calls must be paired with ResumeAdsMute. A second AdsMute before resuming would save the
    /// forced 1 and lose the player's setting.
    /// </summary>
    public void AdsMute()
    {
        muteBeforeAds = GameData.instance().pd.mute;
        GameData.instance().pd.mute = 1;
        GameData.instance().UpdateMusicAndSound();
    }

    public void ResumeAdsMute()
    {
        GameData.instance().pd.mute = muteBeforeAds;
        GameData.instance().UpdateMusicAndSound();
    }

    // Promotion
    public void ShowPromotionDialog()
    {
        PromotionDialog.gameObject.SetActive(true);

        GameObject btn = PromotionDialog.transform.Find("RemoveAdsBtn").gameObject;
        GameObject btn1 = PromotionDialog.transform.Find("GetBtn").gameObject;
        GameObject bgb = PromotionDialog.transform.Find("bgbutton").gameObject;

        btn.SetActive(true);
        btn1.SetActive(false);
        btn.transform.localScale = Vector3.zero;
        btn1.transform.localScale = Vector3.zero;
       
        btn.transform.DOLocalMoveY(-110, 0.35f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btn.transform.DOScale(Vector3.one, 0.35f).SetEase(Ease.OutBack).SetDelay(0.2f);

        Color col = bgb.GetComponent<Image>().color;
        col.a = 0.5f;
        bgb.GetComponent<Button>().enabled = false;
        bgb.GetComponent<Image>().DOColor(col, 1f).OnComplete(EnablePromotionBackground);

        PromotionDialog.transform.Find("WordText").GetComponent<Text>().DOFade(1, 0.5f);

        PromotionDialog.transform.Find("LINE").transform.localScale = new Vector3(0, 1, 0);
        PromotionDialog.transform.Find("LINE").transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);

        PromotionDialog.transform.Find("Image").transform.localScale = Vector3.zero;
        if (GameData.instance().isiPad())
        {
            PromotionDialog.transform.Find("Image").DOScale(new Vector3(1, 1.4f, 0), 0.5f).SetEase(Ease.OutBack);
        }
        else
        {
            PromotionDialog.transform.Find("Image").DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        }
        PromotionDialog.transform.Find("Image").DORotate(new Vector3(0, 0, 90), 0.5f).SetEase(Ease.OutBack);
    }

    private void EnablePromotionBackground()
    {
        GameObject bgb = PromotionDialog.transform.Find("bgbutton").gameObject;
        bgb.GetComponent<Button>().enabled = true;
    }

    /// <summary>
    /// Reverses the promotion animations; HidePromotion deactivates the dialog after a 0.5 s delay
    /// plus a 0.5 s fade.
    /// </summary>
    public void HidePromotionDialog()
    {
        GameObject btn = PromotionDialog.transform.Find("RemoveAdsBtn").gameObject;
        GameObject btn1 = PromotionDialog.transform.Find("GetBtn").gameObject;
        GameObject bgb = PromotionDialog.transform.Find("bgbutton").gameObject;

        btn.transform.DOLocalMoveY(-200, 0.35f).SetEase(Ease.InBack).SetDelay(0.15f);
        btn.transform.DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack).SetDelay(0.15f);

        PromotionDialog.transform.Find("WordText").GetComponent<Text>().DOFade(0, 0.5f);

        PromotionDialog.transform.Find("LINE").transform.DOScale(new Vector3(0, 1, 0), 0.35f).SetEase(Ease.InBack);

        Color col = bgb.GetComponent<Image>().color;
        col.a = 0;
        bgb.GetComponent<Image>().DOColor(col, 0.5f).OnComplete(HidePromotion).SetDelay(0.5f);
        bgb.GetComponent<Button>().enabled = false;

        PromotionDialog.transform.Find("Image").DOScale(Vector3.zero, 0.35f).SetEase(Ease.InBack).SetDelay(0.2f);
        PromotionDialog.transform.Find("Image").DORotate(new Vector3(0, 0, 0), 0.35f).SetEase(Ease.InBack).SetDelay(0.2f);

        if (btn1.gameObject.activeSelf)
        {
            btn1.gameObject.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        }
    }

    private void HidePromotion()
    {
        PromotionDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// The background button stays disabled while the ad plays; both outcomes re-enable it one
    /// frame later.
    /// </summary>
    public void PromotionWatchAD()
    {
        GameObject bgb = PromotionDialog.transform.Find("bgbutton").gameObject;
        bgb.GetComponent<Button>().enabled = false;
        GetComponent<AdsManager>().ShowIncentivizeAds(GetPromotionADReward, PromotionWatchADFail);
    }

    private void GetPromotionADReward()
    {
        // A promotion ad is worth 5 hints, more than the 3 from the hint shop; unlimited (999) stays.
        if (GameData.instance().pd.tips != 999)
        {
            GameData.instance().pd.tips += 5;
        }

        // The confirmation button appears after 0.2 s while the watch button shrinks out.
        GameObject btn1 = PromotionDialog.transform.Find("GetBtn").gameObject;
        btn1.gameObject.SetActive(true);
        btn1.gameObject.transform.localScale = Vector3.zero;
        btn1.gameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.2f);

        GameObject btn = PromotionDialog.transform.Find("RemoveAdsBtn").gameObject;
        btn.gameObject.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack);
        StartCoroutine(EnablePromotionBackgroundNextFrame());
    }

    private void PromotionWatchADFail()
    {
        StartCoroutine(EnablePromotionBackgroundNextFrame());
    }

    /// <summary>
    /// Waits one frame before making the background tappable again, as EnableCloseShopBtnNextFrame
    /// does for the shop.
    /// </summary>
    private IEnumerator EnablePromotionBackgroundNextFrame()
    {
        yield return 0;
        GameObject CloseBtn = PromotionDialog.transform.Find("bgbutton").gameObject;
        CloseBtn.GetComponent<Button>().enabled = true;
    }
}
