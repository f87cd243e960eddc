// The game's scene, built in code: it stands in for the scene file Unity would load. Only the
// objects, components and fields the scripts look up or read, in their plainest form; the art is
// blank placeholder sprites with names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// One Sprite per name, so asking twice for a name gives the same object. Fresh does not empty
    /// it, so it lasts across loads.
    /// </summary>
    static Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    // A fresh world, player data in dataDir, and the game scene loaded.
    public static void LoadGame(string dataDir)
    {
        // The world is reset before building, so the new objects land in an empty scene;
        // EngineLoop.Load runs only once everything is built.
        Fresh(dataDir);
        BuildGame();
        EngineLoop.Load();
    }

    // The analytics demo alone (src/Example.cs).
    public static void LoadDemo(string dataDir)
    {
        Fresh(dataDir);
        // The demo's camera sits at y 0, and the demo has one object besides it.
        Camera(0);
        Obj("Demo", null).AddComponent<Example>();
        EngineLoop.Load();
    }

    static void Fresh(string dataDir)
    {
        EngineLoop.Reset();
        Directory.CreateDirectory(dataDir);
        // The full path is stored, so a relative --data directory resolves against the working
        // directory at load time. CreateDirectory does nothing if the directory already exists.
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        Application.dataPath = AppContext.BaseDirectory;
        // Sets GameData's private static field "self" to null, so nothing from an earlier load
        // stays in it.
        typeof(GameData).GetField("self", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public static Sprite Sp(string name)
    {
        if (!sprites.TryGetValue(name, out Sprite s))
        {
            // A 1 by 1 rect with no texture and a centred pivot; only its name tells sprites apart
            // in show's output.
            s = Sprite.Create(null, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            s.name = name;
            sprites[name] = s;
        }
        return s;
    }

    static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        // Without a parent, the local position given here is also the world position.
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static SpriteRenderer Spr(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        SpriteRenderer r = Obj(name, parent, x, y, z).AddComponent<SpriteRenderer>();
        // The sprite takes the object's own name.
        r.sprite = Sp(name);
        return r;
    }

    static Image Img(string name, GameObject parent, float x = 0, float y = 0)
    {
        Image i = Obj(name, parent, x, y).AddComponent<Image>();
        i.sprite = Sp(name);
        return i;
    }

    static Text Txt(string name, GameObject parent, string text, float x = 0, float y = 0)
    {
        Text t = Obj(name, parent, x, y).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A UI button: an Image and a Button, with a label when one is given.
    static Button Btn(string name, GameObject parent, float x = 0, float y = 0, string label = null)
    {
        Image i = Img(name, parent, x, y);
        // The label is a child named "Text", whose text is the label.
        if (label != null) Txt("Text", i.gameObject, label);
        return i.gameObject.AddComponent<Button>();
    }

    // Children found by name, each with an Image (or a Text for the *Text ones).
    static GameObject Dialog(string name, GameObject parent, params string[] children)
    {
        GameObject d = Obj(name, parent);
        foreach (string c in children)
        {
            // Names are sorted by their endings, and the Text test comes first, so "PCTIText" gets
            // a Text while "CloseBtn" gets a button and "LINE" gets an Image. Each Text shows its
            // own name.
            if (c.EndsWith("Text")) Txt(c, d, c);
            else if (c.EndsWith("Btn") || c.EndsWith("Button") || c == "bgbutton" || c == "Background") Btn(c, d, 0, 0, c);
            else Img(c, d);
        }
        // Dialogs start hidden until a script opens them.
        d.SetActive(false);
        return d;
    }

    static GameObject Camera(float y)
    {
        GameObject cam = Obj("MainCamera", null, 0, y, -10);
        // The MainCamera tag is what lets Camera.main, used by Program and Main, find this camera.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        return cam;
    }

    // Shown only once the scripts fade it in.
    static void Faded(Graphic g)
    {
        Color c = g.color;
        // Only alpha is zeroed; the colour's red, green and blue stay as they were.
        c.a = 0;
        g.color = c;
    }

    static NumberLayout Number(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        NumberLayout n = Spr(name, parent, x, y, z).gameObject.AddComponent<NumberLayout>();
        n.digits = new Sprite[10];
        // Digit i gets the sprite named by i, so digits[3] is the sprite "3".
        for (int i = 0; i < 10; i++) n.digits[i] = Sp(i.ToString());
        return n;
    }

    static void BuildGame()
    {
        // With the canvas scaled by 0.01, the menu at canvas y 1220 sits at world y 12.2, so the
        // camera starts on the menu.
        GameObject cam = Camera(12.2f);

        // Canvas (world space, scale 0.01): the menu at y 1220, the board's UI at 0, the
        // settings at -1230.
        GameObject canvas = Obj("Canvas", null);
        canvas.transform.localScale = new Vector3(0.01f, 0.01f, 1);

        GameObject hello = Obj("HellowWorld", canvas, 0, 1220);
        HelloWorld hw = hello.AddComponent<HelloWorld>();
        hw.bg = Img("bg", hello);
        hw.cbg = Img("cbg", hello);
        hw.title = Obj("title", hello, 0, 300);
        // The four title images all sit at the title's origin, 300 above the menu.
        foreach (string t in new[] { "en_title", "zh_title", "zht_title", "ja_title" }) Img(t, hw.title);
        hw.tap = Img("tap", hello, 0, -300);
        hw.tapedge = Img("tapedge", hello, 0, -300);
        Img("Line", hello);
        hw.EndlessBtn = Btn("EndlessBtn", hello, 0, 0, "Endless");
        hw.AdvertBtn = Btn("AdvertBtn", hello, 0, -150, "Advert");
        hw.TimeBtn = Btn("TimeBtn", hello, 0, -300, "Time");
        hw.SkinBtn = Btn("SkinBtn", hello, -270, -387, "Skin");

        GameObject play = Obj("PlayScene", canvas);
        GameObject levelUI = Img("LevelUI", play, 0, 560).gameObject;
        Text lvText = Txt("LvText", levelUI, "Level");
        Text levelNumber = Txt("LevelNumber", levelUI, "1", 0, -40);

        GameObject settings = Obj("SettingScene", canvas, -720, -1230);
        // The pages sit at local x 720, 1440 and 0, which is canvas x 0, 720 and -720 once the
        // -720 of SettingScene is added, so Setting starts centred.
        GameObject page1 = Obj("Setting", settings, 720, 0);
        Img("bg", page1);
        Img("SoundButton", page1, -82, -4);
        Btn("RenewButton", page1, -82, -284, "Restore");
        Btn("RestartButton", page1, -82, -424, "Restart");
        Button removeAdsBtn = Btn("RemoveAdsButton", page1, -82, -144, "Remove ads");
        Img("bg", Obj("Setting2", settings, 1440, 0));
        GameObject page3 = Obj("Setting3", settings, 0, 0);
        Img("bg", page3);
        // LanBtn_1 to LanBtn_7 go down from y 200 to y -400, 100 apart.
        for (int i = 1; i <= 7; i++) Btn("LanBtn_" + i, page3, 0, 300 - i * 100, "Lan" + i);
        // The restart sheet and its background over the settings, in canvas coordinates.
        Image sheetBg = Img("SheetBg", canvas, 0, -1230);
        sheetBg.gameObject.SetActive(false);
        GameObject restart = Dialog("RestartSheet", canvas, "DoneBtn", "CloseBtn");
        // The restart sheet starts at canvas y -1900, 670 below the settings at -1230.
        restart.transform.localPosition = new Vector3(0, -1900, 0);
        // The no-connection dialog opens from the settings only.
        GameObject pcti = Dialog("PCTI_Dialog", canvas, "bgbutton", "PCTIText", "LINE", "Image");
        pcti.transform.localPosition = new Vector3(0, -1230, 0);

        GameObject newbie = Obj("Newbie", canvas);
        Img("bg", newbie).gameObject.SetActive(false);
        // Both the background and the Newbie object start hidden.
        newbie.SetActive(false);
        Btn("BackButton", canvas, 270, -642, "Back");

        // The play buttons and dialogs GameUI opens.
        Button tipBtn = Btn("TipBtn", play, 270, 530, "4");
        // The InfiniteICON image is a child of the tip button, so it moves and hides with it.
        Image infinite = Img("InfiniteICON", tipBtn.gameObject);
        GameObject shop = Dialog("ShopScene", play, "Title", "LINE", "Image", "PCTIText");
        Button infiniteBtn = Btn("InfiniteBtn", shop, 100, -200, "Infinite");
        Button watchBtn = Btn("WatchBtn", shop, -100, -200, "Watch");
        Button getHint = Btn("GetHint15Btn", shop, 0, -110);
        Button closeShop = Btn("CloseShopBtn", shop, 0, 0, "Close");
        GameObject share = Dialog("ShareDiglog", play, "FBButton", "TwitterButton", "WeiboButton", "pictureEdge", "Button", "LINE", "LINE1", "Title", "PCTIText", "Background");
        Btn("picture", share);
        // This Text is the one named PCTIText that Dialog gave the share dialog.
        Faded(share.transform.Find("PCTIText").GetComponent<Text>());
        GameObject hint = Dialog("HintInstruction", play, "bg", "tip", "CloseBtn", "LINE", "LINE2", "Title", "Image");
        // The skin panel opens from the menu and from play: it follows the camera.
        GameObject skin = Obj("SkinPanel", cam, 0, 0, 10);
        // The local z of 10 puts the panel at world z 0 in front of the camera at z -10, and the
        // 0.01 scale matches the canvas.
        skin.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        Img("background", skin);
        GameObject scroll = Dialog("scroll", skin, "LINE1", "LINE2", "Title", "PCTIText");
        // Dialog hides what it builds, but the scroll stays shown inside the panel, which is
        // itself hidden.
        scroll.SetActive(true);
        Faded(scroll.transform.Find("PCTIText").GetComponent<Text>());
        for (int i = 1; i <= 4; i++)
        {
            Img("SkinStyle_" + i + "_bg", scroll, 0, 300 - i * 150);
            // The four skin rows go from y 150 down to y -300, 150 apart. Each row's button holds
            // a SkinStyle_status image as a child.
            Img("SkinStyle_status", Btn("SkinStyle_" + i, scroll, 0, 300 - i * 150, "Skin" + i).gameObject);
        }
        skin.SetActive(false);
        GameObject removeAds = Dialog("RemoveAdsDialog", play, "GetBtn", "bgbutton", "Text", "WordText", "LINE", "Image");
        // A second RemoveAdsBtn, inside the dialog; Find by bare name may return either this one
        // or the one that PromotionDialog gets.
        Btn("RemoveAdsBtn", removeAds, 0, -110, "$");
        GameObject promotion = Dialog("PromotionDialog", play, "RemoveAdsBtn", "GetBtn", "bgbutton", "WordText", "LINE", "Image");
        GameObject toast = Obj("toast", play, 0, -400);
        Img("bg", toast);
        Txt("Text", toast, "Press back again to quit");
        toast.SetActive(false);
        GameObject introduce = Dialog("Introduce", play, "Title", "WordText");

        // Time mode's UI and dialogs.
        GameObject timeUI = Obj("TimeUI", play);
        Img("timebar", timeUI, 270, 530);
        Btn("Button", timeUI, -270, 530, "Menu");
        Text timeText = Txt("TimeText", timeUI, "", 270, 530);
        Text levelText = Txt("LevelText", timeUI, "", 0, 530);
        GameObject pop = Obj("Pop", play);
        Faded(Img("bg", pop));
        // Both the Pop background and its text start at alpha 0.
        Faded(Txt("Text", pop, ""));
        GameObject score = Dialog("ScoreDialog", play, "MenuButton", "RetryButton", "GCButton", "background", "LINE", "ScoreText");
        GameObject cont = Dialog("ContinueDialog", play, "CloseBtn", "PlayADBtn", "bgbutton", "WordText", "LINE", "Image");

        Button nextBtn = Btn("NextBtn", play, 0, -666, "Next");
        Button gcBtn = Btn("GCBtn", play, -200, -666, "Leaderboard");
        nextBtn.gameObject.SetActive(false);
        // The Next and leaderboard buttons start hidden.
        gcBtn.gameObject.SetActive(false);

        // The board's world: the stage, its prefabs, the level bar, the sounds.
        GameObject stage = Obj("Stage", null, 8.1f, -0.6f);
        // The offsets cancel, so EV_Stage, which Main parents the units to, sits at the world
        // origin.
        GameObject ev = Obj("EV_Stage", stage, -8.1f, 0.6f);
        ev.AddComponent<StageSet>();
        // The grid over the board's cells.
        GizmosStage grid = ev.AddComponent<GizmosStage>();
        // The grid spans x -4 to 4 and y -4.8 to 4.8: ten by twelve cells of 0.8. Main centres a
        // unit at (Point − 4.5) × 0.8, so point x 0 lands at -3.6, the middle of the first column.
        grid.ox = -4f;
        grid.oy = -4.8f;
        grid.dx = 8f;
        grid.dy = 9.6f;
        grid.gap = 0.8f;

        // The element prefab is a number with a hidden MessupTip sprite as its child.
        GameObject element = EngineLoop.MakePrefab(Number("ElementSp", null).gameObject);
        Spr("MessupTip", element).gameObject.SetActive(false);
        GameObject link = EngineLoop.MakePrefab(Spr("ElementLinkSp", null).gameObject);
        GameObject unit = Obj("EqualVisual", null);
        Spr("twig", unit);
        Spr("dot", unit);
        // The value number sits at local z 3 within the unit, and its BG child carries the
        // Windmill script.
        NumberLayout value = Number("ValueSp", unit, 0, 0, 3);
        SpriteRenderer bg = Spr("BG", value.gameObject);
        bg.gameObject.AddComponent<Windmill>();
        Spr("circle", bg.gameObject);
        Spr("windmill", bg.gameObject);
        Spr("Circle", value.gameObject);
        EqualVisual visual = unit.AddComponent<EqualVisual>();
        visual.Value_Ins = value.gameObject;
        visual.Element_Ins = element;
        visual.ElementLink_Ins = link;
        // Each public EqualVisual field is set by name to the sprite of that same name; a missing
        // field name makes GetField return null and throws here.
        foreach (string s in new[] { "BGSp", "LikeSp", "Windmill_Sp", "Windmill_point_Sp", "FlowerSp", "CircleSp", "Flower_point_Sp", "RoseSp", "Rose_point_Sp", "link_0_BG", "link_1_BG", "link_2_BG" })
            typeof(EqualVisual).GetField(s).SetValue(visual, Sp(s));
        // Main instantiates this unit prefab for each unit of a board string.
        EngineLoop.MakePrefab(unit);
        GameObject fly = Spr("Fly", null).gameObject;
        fly.AddComponent<Fly>();
        EngineLoop.MakePrefab(fly);

        // The level bar sits at world z 10, with its level and next numbers 2.65 to each side.
        GameObject levelBar = Spr("LevelBar", null, 0, 0.8f, 10).gameObject;
        Number("level", levelBar, -2.65f, 0);
        Number("next", levelBar, 2.65f, 0);

        GameObject audio = Obj("Audio", null);
        foreach (string s in new[] { "button_2", "check", "invalid", "hint" })
        {
            GameObject a = Obj(s, audio);
            // The four sound objects carry the Audio tag and an AudioSource, which show reports as
            // muted when its mute is set.
            a.tag = "Audio";
            a.AddComponent<AudioSource>();
        }

        Obj("FingerGestures", null).AddComponent<PageView>();
        Obj("ShopListener", null).AddComponent<ShopListener>();
        Obj("Leanlocalization", null).AddComponent<Lean.Localization.LeanLocalization>();
        // The tutorial finger waits out of view until a script puts it somewhere.
        Spr("NiebieFinger", null, 0, -25, -1).gameObject.AddComponent<Motion>();

        // The small effect scripts the scene holds.
        GameObject loading = Obj("Loading", null, 0, -20);
        LoadingDotMotion dots = loading.AddComponent<LoadingDotMotion>();
        // The three dots sit 0.3 apart, at x -0.3, 0 and 0.3.
        dots.dot0 = Spr("dot0", loading, -0.3f).gameObject;
        dots.dot1 = Spr("dot1", loading).gameObject;
        dots.dot2 = Spr("dot2", loading, 0.3f).gameObject;
        Spr("StatusCircle", null, 0, -21).gameObject.AddComponent<StatusCircle>();
        GameObjectShadow shadow = Spr("ShadowSprite", null, 0, -22).gameObject.AddComponent<GameObjectShadow>();
        // The shadow's offset and alpha are set here; GameObjectShadow decides how they are used.
        shadow.position = new Vector3(0.05f, -0.05f, 0.1f);
        shadow.alpha = 0.3f;
        Spr("Petal", null, 0, -23).gameObject.AddComponent<Flower>();
        Spr("Burst", null, 0, -24).gameObject.AddComponent<AnimationDestroy>();
        Obj("ShortDataTool", null).AddComponent<ShortDataTool>();

        // "Script" last, so HelloWorld starts before GameUI.
        GameObject script = Obj("Script", null);
        Main main = script.AddComponent<Main>();
        // Main gets the unit and fly prefabs that it instantiates for boards and hints.
        main.EqualVisual_Ins = unit;
        main.Fly_Ins = fly;
        EquationManager em = script.AddComponent<EquationManager>();
        // The level-2 pool is seeded with the single entry "10".
        em.level2Pool.Add("10");
        GameUI ui = script.AddComponent<GameUI>();
        ui.NextBtn = nextBtn;
        ui.GCBtn = gcBtn;
        ui.TipBtn = tipBtn;
        // The settings, share and skin buttons are made here in PlayScene's top row, at y 530.
        ui.SettingBtn = Btn("SettingBtn", play, -170, 530, "Settings");
        ui.ShareBtn = Btn("ShareBtn", play, -270, 530, "Share");
        ui.SkinBtn = Btn("SkinBtn", play, 170, 530, "Skin");
        ui.ShareDiglog = share;
        ui.ShopScene = shop;
        ui.SettingScene = settings;
        ui.LevelBar = levelBar;
        ui.penSp = Sp("pen");
        ui.trackSp = Sp("track");
        ui.trackBGSp = Sp("trackbackground");
        ui.GetHint15Btn = getHint;
        ui.Tips5Sp = Sp("Tips5");
        ui.TipsInfiniteSp = Sp("TipsInfinite");
        ui.InfiniteBtn = infiniteBtn;
        ui.WatchBtn = watchBtn;
        ui.CloseShopBtn = closeShop;
        ui.InfiniteImg = infinite;
        ui.AudioBtn_1 = Sp("AudioOn");
        ui.AudioBtn_2 = Sp("AudioOff");
        ui.Newbie = newbie;
        ui.SheetBg = sheetBg;
        ui.RestartSheet = restart;
        ui.HintInstruction = hint;
        ui.LevelNumber = levelNumber;
        ui.SkinPanel = skin;
        ui.RemoveAdsDialog = removeAds;
        ui.PCTI_Dialog = pcti;
        ui.RemoveAdsBtn = removeAdsBtn;
        ui.RemoveAds_able = Sp("RemoveAds_able");
        ui.RemoveAds_disable = Sp("RemoveAds_disable");
        ui.lockSkin = Sp("lockSkin");
        ui.currentSkin = Sp("currentSkin");
        ui.adsnotableSkin = Sp("adsnotableSkin");
        ui.PromotionDialog = promotion;
        ui.toast = toast;
        TimeMode time = script.AddComponent<TimeMode>();
        // The time mode gets its UI, texts, popup and the score and continue dialogs built above.
        time.UI = timeUI;
        time.TimeText = timeText;
        time.LevelText = levelText;
        time.Pop = pop;
        time.ScoreDialog = score;
        time.ContinueDialog = cont;
        script.AddComponent<AdvertMode>().Introduce = introduce;
        script.AddComponent<AdsManager>();
        // The URL points at adconfig.json next to the running program, read as a local file.
        script.AddComponent<Transfer>().url = "file://" + Path.Combine(AppContext.BaseDirectory, "adconfig.json");
        script.AddComponent<ExternalManager>();
    }
}
