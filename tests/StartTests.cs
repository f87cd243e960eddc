/*
 * Launch, menu, dialogs and platform hooks are each checked through the Play harness. Where the
 * game calls out to ads, stores, sharing or analytics, the test reads the fake's recorded lists or
 * flags afterwards: AndroidAdSdk.shown, ExternalManager.shares, Umeng.Analytics.events and
 * EngineLoop.quit. AndroidAdSdk.closedEarly is set and cleared inside a test to simulate a video
 * closed early. The last test loads the demo scene instead of a Play, so it clears the events and
 * checks the engine errors itself.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start (example/): launch, menu, settings, share, dialogs, back key, background, ads,
// effect scripts and the analytics demo.
public class StartTests
{
    [Fact]
    public void FreshLaunchWritesDataAndTheIntroTapReachesTheTutorialBoard()
    {
        using (Play p = new Play())
        {
            // Both data files exist straight after launch, before any input.
            Assert.True(File.Exists(Path.Combine(p.Data, "PlayerData.txt")));
            Assert.True(File.Exists(Path.Combine(p.Data, "FileData.txt")));
            p.ToBoard();
            // The tutorial board's pool count is 2.
            Assert.Equal(2, Play.Main.EM.GetPoolCount());
            Assert.NotNull(GameObject.Find("EV_Stage/EqualVisual1"));
            Assert.True(Play.Main.isGameStart);
            // Before level 1 the menu has no buttons: its tap takes the player back.
            p.Do("send Canvas/HellowWorld HelloWorld BackToMenu", "wait 1.5", "tap 0 12", "wait 1.5");
            // The menu's tap returns the player to the same two-unit tutorial board in Level mode.
            Assert.Equal(Main.PlayMode.Level, Play.Main.mode);
            Assert.Equal(2, Play.Main.units.Count);
        }
    }

    [Fact]
    public void MenuEntersEachModeAndBackReturnsToIt()
    {
        using (Play p = new Play(3))
        {
            p.Do("wait 1", "send Canvas/HellowWorld HelloWorld GotoChallengeAdvertMode", "wait 1");
            // The challenge advert mode shows the Introduce object.
            Assert.Equal(Main.PlayMode.Advert, Play.Main.mode);
            Assert.NotNull(GameObject.Find("Introduce"));
            p.Do("send Canvas/HellowWorld HelloWorld BackToMenu", "wait 1");
            Assert.Equal(Main.PlayMode.None, Play.Main.mode);
            // Back on the menu, the mode is None and the camera sits above y 12. This is the menu
            // view that the "tap 0 12" in ToBoard aims at.
            Assert.True(Camera.main.transform.position.y > 12);
            p.Endless();
            Assert.Equal(Main.PlayMode.Level, Play.Main.mode);
            Assert.True(Play.Main.EM.GetPoolCount() > 0);
        }
    }

    [Fact]
    public void SettingsMusicAndLanguageAreRememberedAfterARestart()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            // MusicONOFF mutes every Audio-tagged source, and ChoooseLanguage 1 selects Chinese.
            p.Do("send Script GameUI ShowSetting", "wait 1.2", "send Script GameUI MusicONOFF", "send Script GameUI ChoooseLanguage 1");
            Assert.All(GameObject.FindGameObjectsWithTag("Audio"), a => Assert.True(a.GetComponent<AudioSource>().mute));
            Assert.Equal("AudioOff", GameObject.Find("SettingScene/Setting/SoundButton").GetComponent<Image>().sprite.name);
            p.Do("send Script GameUI HideSetting", "wait 1");
            p.Restart();
            p.Do("wait 0.5");
            // After the relaunch the mute flag, the muted check source, the Chinese title and the
            // translated rate text are all restored.
            Assert.Equal(1, Play.Pd.mute);
            Assert.True(GameObject.Find("Audio/check").GetComponent<AudioSource>().mute);
            Assert.Equal(LanguageData.LanType.Chinese, GameData.instance().lanData.type);
            Assert.NotNull(GameObject.Find("title/zh_title"));
            Assert.Null(GameObject.Find("title/en_title"));
            Assert.Equal("给我们评分", Play.Get<ExternalManager>("Script").rateTexts[0]);
            p.Do("send Script GameUI ChoooseLanguage 2");
            // Language 2 switches the translations back to English.
            Assert.Equal("Rate Us", Lean.Localization.LeanLocalization.GetTranslationText("RateTitle"));
        }
    }

    [Fact]
    public void SettingsRemoveAdsOfflineShowsNoConnectionAndRestartSheetOpensAndCloses()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            // With the network off, RemoveAds opens PCTI_Dialog and disables paging in PageView
            // until HidePCTI.
            p.Do("send Script GameUI ShowSetting", "wait 1.2", "net off", "send Script GameUI RemoveAds", "wait 1.2");
            Assert.NotNull(GameObject.Find("PCTI_Dialog"));
            Assert.False(Play.Get<PageView>("FingerGestures").isAble);
            p.Do("send Script GameUI HidePCTI", "wait 1.2");
            Assert.Null(GameObject.Find("PCTI_Dialog"));
            Assert.True(Play.Get<PageView>("FingerGestures").isAble);
            p.Do("send Script GameUI ShowRestartSheet", "wait 0.6");
            // After 0.6 seconds the restart sheet has slid to a local y of -1555.
            Assert.Equal(-1555, GameObject.Find("RestartSheet").transform.localPosition.y, 1);
            p.Do("key Escape", "wait 0.6");
            Assert.Null(GameObject.Find("RestartSheet"));
            // The first Escape closes only the sheet. The second closes the settings, and play
            // resumes.
            p.Do("key Escape", "wait 1.2");
            Assert.False(Play.UI.isShowSetting);
            Assert.True(Play.Main.isGameStart);
        }
    }

    [Fact]
    public void ShareWritesAScreenshotAndSendsTheTextWithItsLink()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            p.Do("send Script GameUI ShoottingScreen", "send Script GameUI ShowShootting", "wait 1.6");
            byte[] png = File.ReadAllBytes(Path.Combine(p.Data, "screenshot.png"));
            // The saved file starts with the four-byte PNG signature.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4).ToArray());
            string share = Play.Get<ExternalManager>("Script").shares.Single();
            // The first share sends the localized ShareText followed directly by a link.
            Assert.Contains(Lean.Localization.LeanLocalization.GetTranslationText("ShareText") + "https://", share);
            Assert.NotNull(GameObject.Find("ShareDiglog/picture"));
            Assert.True(GameObject.Find("ShareDiglog/Background").GetComponent<Button>().interactable);
            p.Do("send Script GameUI ShareMsgToSocial Twitter", "key Escape", "wait 1");
            // The social share is recorded second, prefixed with the network's name and a bar.
            Assert.StartsWith("Twitter|", Play.Get<ExternalManager>("Script").shares[1]);
            Assert.Null(GameObject.Find("ShareDiglog"));
        }
    }

    [Fact]
    public void PromotionAdGivesFiveHintsButNoneForAVideoClosedEarlyAndKeepsUnlimited()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            p.Do("send Script GameUI ShowPromotionDialog", "wait 1", "send Script GameUI PromotionWatchAD", "wait 0.1");
            // A watched promotion ad raises tips from 4 to 9.
            Assert.Equal(9, Play.Pd.tips);
            Assert.NotNull(GameObject.Find("PromotionDialog/GetBtn"));
            p.Do("send Script GameUI HidePromotionDialog", "wait 1.1");
            Assert.Null(GameObject.Find("PromotionDialog"));

            AndroidAdSdk.closedEarly = true;
            p.Do("send Script GameUI ShowPromotionDialog", "wait 1", "send Script GameUI PromotionWatchAD", "wait 0.1");
            // A video closed early gives nothing and leaves bgbutton enabled.
            Assert.Equal(9, Play.Pd.tips);
            Assert.True(GameObject.Find("PromotionDialog/bgbutton").GetComponent<Button>().enabled);
            AndroidAdSdk.closedEarly = false;
            Play.Pd.tips = 999;
            p.Do("send Script GameUI PromotionWatchAD", "wait 0.1");
            // With tips at 999, the reward leaves the count at 999.
            Assert.Equal(999, Play.Pd.tips);
        }
    }

    [Fact]
    public void ARewardedVideoLeavesTheSoundAsThePlayerSetIt()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            AudioSource check = GameObject.Find("Audio/check").GetComponent<AudioSource>();
            // Mute first and then watch a rewarded video: the player's mute setting is still in
            // place afterwards.
            p.Do("send Script GameUI MusicONOFF", "send Script GameUI WatchADForSkin 3", "wait 0.1");
            Assert.Equal(1, Play.Pd.mute);
            Assert.True(check.mute);
            p.Do("send Script GameUI MusicONOFF", "send Script GameUI WatchADForSkin 2", "wait 0.1");
            Assert.Equal(0, Play.Pd.mute);
            // The same holds the other way: unmuted before the video, unmuted after it.
            Assert.False(check.mute);
        }
    }

    [Fact]
    public void BackTwiceOnTheMenuSavesAndQuits()
    {
        using (Play p = new Play(3))
        {
            p.Do("wait 1", "key Escape");
            // The first Escape on the menu only shows a toast.
            Assert.NotNull(GameObject.Find("toast"));
            Assert.False(EngineLoop.quit);
            p.Do("wait 0.3", "key Escape");
            // A second Escape 0.3 seconds later sets the quit flag.
            Assert.True(EngineLoop.quit);
        }
    }

    [Fact]
    public void GoingToTheBackgroundSavesTheBoard()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            p.Do("pause 2");
            // The save string must appear in the file, so the board was written when the app went
            // to the background.
            Assert.Contains(Play.Main.GetSaveData(), File.ReadAllText(Path.Combine(p.Data, "PlayerData.txt")));
        }
    }

    [Fact]
    public void AnInterstitialShowsEveryRateLevelsFromTheAdConfig()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            // The loaded config gives a rate of 5.
            Assert.Equal(5, Play.Get<Transfer>("Script").js.rate);
            Play.UI.ShowNextBtn();
            // At level 3, ShowNextBtn shows no interstitial; at level 4, exactly one interstitial
            // with the configured block id is recorded.
            Assert.Empty(AndroidAdSdk.shown);
            Play.Pd.level = 4;
            Play.UI.ShowNextBtn();
            Assert.Equal("interstitial YOUR_INTERSTITIAL_BLOCK_ID", AndroidAdSdk.shown.Single());
        }
    }

    [Fact]
    public void EffectScriptsRun()
    {
        using (Play p = new Play(3))
        {
            p.Do("send Petal Flower fall", "wait 2.1", "send Burst AnimationDestroy Destroy", "wait 0.1");
            // Two seconds after the fall the petal's scale is zero, and Burst is destroyed by its
            // own script.
            Assert.Equal(Vector3.zero, GameObject.Find("Petal").transform.localScale);
            Assert.Null(GameObject.Find("Burst"));
            Assert.NotNull(GameObject.Find("ShadowSprite/shadow"));
            GameObject.Find("ShadowSprite").transform.localEulerAngles = new Vector3(0, 0, 30);
            p.Do("send ShadowSprite GameObjectShadow Refresh");
            // Refresh turns the shadow to the sprite's new angle of 30 degrees.
            Assert.Equal(30, GameObject.Find("ShadowSprite/shadow").transform.eulerAngles.z, 1);
            StringWriter output = new StringWriter();
            // Console output is captured so that the printed samples can be searched.
            System.Console.SetOut(output);
            p.Do("send ShortDataTool ShortDataTool PrintSamples");
            // Standard output is restored with AutoFlush, so later writes still appear.
            System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
            Assert.Contains("fffffffffffffff3131cdafde", output.ToString());
        }
    }

    [Fact]
    public void DemoButtonsRecordAnalyticsEvents()
    {
        // The demo scene is loaded without a Play, so no data folder is made or deleted and no
        // Dispose check runs.
        Scene.LoadDemo(Path.GetTempPath());
        Program.Command("wait 0.1");
        // Events from loading are cleared, so only the two taps are counted.
        Umeng.Analytics.events.Clear();
        Program.Command("tap 0.4 4.9");
        Program.Command("tap 0.4 2.9");
        Assert.Equal(new[] { "startLevel your level name", "finishLevel your level name" }, Umeng.Analytics.events);
        // The engine error check is done here, since no Play runs it at the end of this test.
        Assert.Empty(EngineLoop.errors);
    }
}
