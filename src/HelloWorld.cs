/*
 * Runs the title screen's intro animation and switches between the menu and three play modes.
 * Start shrinks the intro graphics to zero and grows them back on a timed chain: the background
 * over 2 seconds, the title after a 2-second delay, the inner circle and Line at 2.5 seconds, and
 * the tap circle a second later, which arms isTap so a mouse press enters endless mode. isMenu,
 * set by ShowMenu, stops that chain from arming the tap prompt. Each Goto method acts only while
 * Main's mode is None; it sets the mode, moves the camera to y 0 and shows or hides the other
 * components' UI, and BackToMenu moves the camera back to y 12.2 and resets the mode to None.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HelloWorld : MonoBehaviour 
{
    public Image bg;

    public Image cbg;

    public GameObject title;

    public Image tap;

    public Image tapedge;

    public Button EndlessBtn;

    public Button AdvertBtn;

    public Button TimeBtn;

    public Button SkinBtn;

    /// <summary>
    /// Set by tapcircle once the tap circle appears; while true, a mouse press in Update starts
    /// endless mode and tapEdgeLoop keeps repeating.
    /// </summary>
    bool isTap;

    /// <summary>
    /// Set only by ShowMenu and never cleared in this class, so after the menu has appeared
    /// ActiveCircle and tapcircle no longer schedule or arm the tap prompt.
    /// </summary>
    bool isMenu;

	void Start () 
    {        
        // Every intro graphic starts at zero scale so the tweens that follow can grow it into
        // view.
        bg.transform.localScale = Vector3.zero;

        tap.transform.localScale = Vector3.zero;
        
        tapedge.transform.localScale = Vector3.zero;
        
        cbg.transform.localScale = Vector3.zero;
        
        title.transform.localScale = Vector3.zero;
        
        // The 2-second delay lets the title start growing just as the 2-second background tween
        // finishes; OutBack overshoots slightly before settling.
        title.transform.DOScale(new Vector3(1, 1, 0), 1).SetDelay(2).SetEase(Ease.OutBack);
        
        ShowCircle();
        
        transform.Find("Line").gameObject.SetActive(false);
        
        // Invoke looks the method up by its string name, so renaming ActiveCircle, tapcircle,
        // tapEdgeLoop or ClearBoard breaks these calls without a compile error.
        Invoke("ActiveCircle", 2.5f);

        EndlessBtn.gameObject.SetActive(false);

        AdvertBtn.gameObject.SetActive(false);

        TimeBtn.gameObject.SetActive(false);

        SkinBtn.gameObject.SetActive(false);

        // Starting in None lets the first Goto method pass its mode check.
        GameObject.Find("Script").GetComponent<Main>().mode = Main.PlayMode.None;
    }
    
    /// <summary>
    /// Japanese shows both en_title and ja_title, and any language not matched falls back to
    /// en_title alone; each child name must exist under title, or Find returns null and SetActive
    /// throws.
    /// </summary>
    public void LocalizeTitle()
    {       
        if( GameData.instance().lanData.type == (LanguageData.LanType.Chinese) )
        {
            title.transform.Find("en_title").gameObject.SetActive(false);

            title.transform.Find("zht_title").gameObject.SetActive(false);

            title.transform.Find("zh_title").gameObject.SetActive(true);
            
            title.transform.Find("ja_title").gameObject.SetActive(false);
        }
        else if( GameData.instance().lanData.type == (LanguageData.LanType.ChineseT) )
        {
            title.transform.Find("en_title").gameObject.SetActive(false);

            title.transform.Find("zh_title").gameObject.SetActive(false);

            title.transform.Find("zht_title").gameObject.SetActive(true);

            title.transform.Find("ja_title").gameObject.SetActive(false);
        }
        else if (GameData.instance().lanData.type == (LanguageData.LanType.Japanese))
        {
            title.transform.Find("zht_title").gameObject.SetActive(false);

            title.transform.Find("zh_title").gameObject.SetActive(false);

            title.transform.Find("en_title").gameObject.SetActive(true);

            title.transform.Find("ja_title").gameObject.SetActive(true);
        }
        else
        {
             title.transform.Find("zht_title").gameObject.SetActive(false);

            title.transform.Find("zh_title").gameObject.SetActive(false);

            title.transform.Find("en_title").gameObject.SetActive(true);
            
            title.transform.Find("ja_title").gameObject.SetActive(false);
        }       
    }
    
    void Update () 
    {
	    // Clearing isTap after the call also stops tapEdgeLoop from starting another pulse.
	    if(Input.GetMouseButtonDown(0) && isTap)
        {
            GoToEndlessMode();

            isTap = false;
        }

	}

    void ShowCircle()
    {
        bg.transform.DOScale(new Vector3(1, 1, 0), 2);
    }
    
    void ActiveCircle()
    {       
        cbg.transform.DOScale(new Vector3(1, 1, 0), 1);
        
        transform.Find("Line").gameObject.SetActive(true);
        
        // Start does not zero Line's scale, so this tween grows it from whatever scale it has in
        // the scene.
        transform.Find("Line").DOScale(new Vector3(1, 1, 0), 1).SetEase(Ease.InBack);

        if( !isMenu )
            Invoke("tapcircle", 1);
    }
    
    void tapcircle()
    {
        tap.transform.DOScale(new Vector3(1, 1, 0), 1);
        
        // tapEdgeLoop runs one second later, after tap's grow tween, and by then isTap has been
        // set just below unless ShowMenu ran first.
        Invoke("tapEdgeLoop", 1);

        if( !isMenu )
            isTap = true;
    }
    
    void tapEdgeLoop()
    {
        // Each pass resets the edge to scale 0.7 at full white, then grows it to 1.2 while fading
        // it to 0, both over 2 seconds; OnComplete starts the next pass, so the pulse repeats
        // until isTap goes false.
        if( isTap )
        {
            tapedge.transform.localScale = new Vector3(0.7f, 0.7f, 0);
            
            tapedge.GetComponent<Image>().color = Color.white;

            tapedge.transform.DOScale(new Vector3(1.2f, 1.2f, 0), 2);

            tapedge.GetComponent<Image>().DOFade(0, 2).OnComplete(tapEdgeLoop);
        }
    }
    
    public void ShowMenu()
    {
        isTap = false;

        isMenu = true;

        // Cancels any pending ActiveCircle, tapcircle or tapEdgeLoop call, so the intro cannot
        // show the tap prompt on top of the menu.
        this.CancelInvoke();

        // Final scales are set at once instead of tweened, so the menu is complete even when it is
        // called partway through the intro.
        bg.transform.localScale = new Vector3(1, 1, 0);
        
        cbg.transform.localScale = new Vector3(1, 1, 0);
        
        transform.Find("Line").gameObject.SetActive(false);
        
        title.transform.localScale =  new Vector3(1, 1, 0);
        
        tap.gameObject.SetActive(false);

        AdvertBtn.gameObject.SetActive(true);
            
        EndlessBtn.gameObject.SetActive(true);

        TimeBtn.gameObject.SetActive(true);

        SkinBtn.gameObject.SetActive(true);
        
        // Only on iPad is the skin button moved to a fixed local position; other devices keep its
        // scene position.
        if(GameData.instance().isiPad())
        {
            SkinBtn.transform.localPosition = new Vector3(-380, -387, 0);
        }       
        
        LocalizeTitle();

        GameObject.Find("Script").GetComponent<Main>().mode = Main.PlayMode.None;
    }
    
    public void GoToEndlessMode()
    {
        if( GameObject.Find("Script").GetComponent<Main>().mode == Main.PlayMode.None )
        {
            GameObject.Find("Audio/button_2").GetComponent<AudioSource>().Play();

            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(0, 0, -10), "time", 1.0f, "easetype", iTween.EaseType.easeInBack));
            
            GameObject.Find("Script").GetComponent<Main>().mode = Main.PlayMode.Endless;

            // The board is cleaned before GoOnPlayerData runs, so whatever that call sets up
            // starts from an empty board.
            GameObject.Find("Script").GetComponent<Main>().CleanBoard();

            GameObject.Find("Script").GetComponent<Main>().GoOnPlayerData();

            GameObject.Find("Script").GetComponent<GameUI>().ShowPlayerUI();
            
            GameObject.Find("Script").GetComponent<AdvertMode>().HideIntroduce();

            GameObject.Find("Script").GetComponent<TimeMode>().HideTimeUI();
        }
    }

    public void GotoChallengeAdvertMode()
    {
        if( GameObject.Find("Script").GetComponent<Main>().mode == Main.PlayMode.None )
        {  
            GameObject.Find("Audio/button_2").GetComponent<AudioSource>().Play();

            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(0, 0, -10), "time", 1.0f, "easetype", iTween.EaseType.easeInBack));
            
            GameObject.Find("Script").GetComponent<Main>().mode = Main.PlayMode.Advert;

            // Unlike the other two modes, advert mode does not clean the board here.
            GameObject.Find("Script").GetComponent<AdvertMode>().ShowIntroduce();
            
            GameObject.Find("Script").GetComponent<GameUI>().HidePlayerUI();

            GameObject.Find("Script").GetComponent<TimeMode>().HideTimeUI();
        }
    }

    public void GotoTimeMode()
    {
        if( GameObject.Find("Script").GetComponent<Main>().mode == Main.PlayMode.None )
        {  
            GameObject.Find("Audio/button_2").GetComponent<AudioSource>().Play();

            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(0, 0, -10), "time", 1.0f, "easetype", iTween.EaseType.easeInBack));
            
            GameObject.Find("Script").GetComponent<Main>().mode = Main.PlayMode.Time;

            GameObject.Find("Script").GetComponent<Main>().CleanBoard();
            
            GameObject.Find("Script").GetComponent<GameUI>().HidePlayerUI();

            GameObject.Find("Script").GetComponent<AdvertMode>().HideIntroduce();

            GameObject.Find("Script").GetComponent<TimeMode>().StartChallenge();
        }
    }

    public void BackToMenu()
    {
        // Returning to the menu is ignored while the settings panel is shown.
        if (!GameObject.Find("Script").GetComponent<GameUI>().isShowSetting)
        {
            GameObject.Find("Script").GetComponent<Main>().isGameStart = false;
            
            // Only a position is passed, with no time or easetype, unlike the 1-second moves into
            // the play modes.
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("position", new Vector3(0, 12.2f, -10)));
            
            if( GameObject.Find("Script").GetComponent<Main>().mode == Main.PlayMode.Endless)
            {
                // Player data is saved only when leaving endless mode.
                GameData.instance().savePlayerData();
            }
            
            GameObject.Find("Script").GetComponent<Main>().mode = Main.PlayMode.None;
            
            // The menu buttons appear only once the player has reached a level above 0; before
            // that the intro's tap prompt comes back, after the board is cleared.
            if( GameData.instance().pd.level > 0 )
                ShowMenu();
            else
                Invoke("tapcircle", 1);

            // ClearBoard is scheduled after ShowMenu has run its CancelInvoke, so that cancel
            // cannot remove it, and it runs 0.5 seconds into the camera's move back.
            Invoke("ClearBoard", 0.5f);
        }
    }
    
    void ClearBoard()
    {
        GameObject.Find("Script").GetComponent<Main>().CleanBoard();
    }

    public void ExitAdvertMode()
    {
        // When pd.AD is nonzero, an incentivized ad is shown with null callbacks; StopChallenge
        // runs either way.
        if( GameData.instance().pd.AD != 0 )
        {
            GameObject.Find("Script").GetComponent<AdsManager>().ShowIncentivizeAds(null, null);
        }

        GameObject.Find("Script").GetComponent<AdvertMode>().StopChallenge();        
    }

    public void ExitTimeMode()
    {
        GameObject.Find("Script").GetComponent<TimeMode>().StopChallenge();   
    }
}
