/*
 * Hints are requested with ShowTips, which sends an element to its home slot in flight and records
 * the element's key in tipsPool. The keys still available are held in hidePool. A key is the
 * element's ParentID followed by its Index, so "10" names slot 0 of unit 1. HomeOf finds the unit
 * that holds an element with a given key, and Marked checks that the element has landed home with
 * its MessupTip shown. PlayerData.tips counts the hints left, and the tests set it to 0 or 999 to
 * reach the shop or the unlimited state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Hints: the flying hint, no hint left, the hint shop, continuing, level 2's lesson.
public class HintTests
{
    /// <summary>
    /// Negative-valued elements are skipped. First throws if no unit holds the key.
    /// </summary>
    static EqualVisual HomeOf(string key)
    {
        return Play.Main.units.First(u => u.GetData().ElementsData.Any(e => e.ElementsValue >= 0 && e.ParentID + "" + e.Index == key));
    }

    static bool Marked(string key)
    {
        EqualVisual u = HomeOf(key);
        // The index is everything after the first character, so this reads keys whose ParentID is
        // a single digit: "10" gives slot 0.
        int i = int.Parse(key.Substring(1));
        EqualElementsData e = u.GetData().ElementsData[i];
        // All three must hold: the holding unit's ID and slot form the key, the element's own key
        // matches it, and that slot's MessupTip child is active.
        return u.GetData().ID + "" + i == key && e.ParentID + "" + e.Index == key && u.transform.Find("ElementSp" + i + "/MessupTip").gameObject.activeSelf;
    }

    [Fact]
    public void AHintSendsAnElementHomeWithItsMarker()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            // One hint takes the count from 4 to 3, and the "Fly" object exists while the element
            // is in flight.
            p.Do("send Script GameUI ShowTips", "wait 0.1");
            Assert.NotNull(GameObject.Find("Fly"));
            Assert.Equal(3, Play.Pd.tips);
            // The second before the first lands, while the board is surely unsolved.
            Play.Pd.tips = 999;
            p.Do("send Script GameUI ShowTips", "wait 3");
            Assert.Null(GameObject.Find("Fly"));
            // Each of the two hints left its key in tipsPool, and every key is checked as marked.
            Assert.Equal(2, Play.Main.EM.tipsPool.Count);
            Assert.All(Play.Main.EM.tipsPool, key => Assert.True(Marked(key)));
            Assert.Equal(999, Play.Pd.tips);
        }
    }

    [Fact]
    public void WithNoHintLeftTheButtonShakesAndTheCountStays()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            // With hidePool empty there is nothing to hint.
            Play.Main.EM.hidePool.Clear();
            p.Do("send Script GameUI ShowTips", "wait 0.1");
            // The button is shaking away from its rest position of 270, 530, and it is back there
            // 0.5 seconds later.
            Assert.NotEqual(new Vector3(270, 530, 0), Play.UI.TipBtn.transform.localPosition);
            p.Do("wait 0.5");
            Assert.Null(GameObject.Find("Fly"));
            Assert.Equal(4, Play.Pd.tips);
            Assert.Equal(new Vector3(270, 530, 0), Play.UI.TipBtn.transform.localPosition);
        }
    }

    [Fact]
    public void OutOfHintsTheShopSellsThemForAnAdAndStaysUnpaid()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            // With no hints left, ShowTips opens the shop instead of sending an element.
            Play.Pd.tips = 0;
            p.Do("send Script GameUI ShowTips", "wait 1");
            Assert.NotNull(GameObject.Find("ShopScene"));
            Assert.True(Play.UI.WatchBtn.interactable);
            // The ad reward brings tips to 3. BuyProducts 1 does not pay here, so GetHint15Btn
            // stays active.
            p.Do("send Script GameUI WatchAD", "wait 0.1", "send ShopListener ShopListener BuyProducts 1");
            Assert.Equal(3, Play.Pd.tips);
            Assert.True(Play.UI.GetHint15Btn.gameObject.activeSelf);
            // The network goes off after the shop closes, so on reopening both buttons are
            // disabled and PCTIText is fully opaque.
            p.Do("send Script GameUI CloseShop", "wait 1.1", "net off");
            Assert.Null(GameObject.Find("ShopScene"));
            Play.Pd.tips = 0;
            p.Do("send Script GameUI ShowTips", "wait 1");
            Assert.False(Play.UI.WatchBtn.interactable);
            Assert.False(Play.UI.InfiniteBtn.interactable);
            Assert.Equal(1, GameObject.Find("ShopScene/PCTIText").GetComponent<Text>().color.a);
        }
    }

    [Fact]
    public void HintsShownBeforeARestartStayMarkedAndAreNotHandedOutAgain()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            // The hint is made, then BackToMenu and a background pause write pdTipsPool. Single
            // requires that exactly one key was saved.
            p.Do("send Script GameUI ShowTips", "wait 3", "send Canvas/HellowWorld HelloWorld BackToMenu", "wait 1", "pause 1");
            string key = Play.Pd.pdTipsPool.Single();
            p.Restart();
            p.Endless();
            Assert.True(Marked(key));
            Assert.Equal(new[] { key }, Play.Main.EM.tipsPool);
            // After the relaunch the saved key is restored into tipsPool and kept out of hidePool,
            // so it is not handed out a second time.
            Assert.DoesNotContain(key, Play.Main.EM.hidePool);
        }
    }

    [Fact]
    public void AHintDropsThePickSoTheNextTapPicksAgain()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            // The tap picks element 0 of unit 0, and then the hint is made.
            p.Do(Play.Tap(Play.Main.units[0].GetElementXY(0)), "send Script GameUI ShowTips", "wait 3");
            string board = Play.Main.GetSaveData();
            p.Do(Play.Tap(Play.Main.units[1].GetElementXY(0)));
            // A tap on another unit leaves the board unchanged: the earlier pick was dropped, and
            // this tap only picks.
            Assert.Equal(board, Play.Main.GetSaveData());
        }
    }

    [Fact]
    public void AHintLandingOnASolvedBoardFinishesItOnce()
    {
        using (Play p = new Play())
        {
            p.ToBoard();
            // The hint is requested and the board is solved by hand before the flight lands.
            p.Do("send Script GameUI ShowTips");
            p.SwapHome();
            p.Do("wait 3");
            // This overload counts the entries equal to the given value, so "finishLevel 0" must
            // be recorded exactly once.
            Assert.Single(Umeng.Analytics.events, "finishLevel 0");
        }
    }

    [Fact]
    public void LevelTwoPointsAtTheHintButtonAndHandsOutItsLessonFirst()
    {
        // Starting at level 1, solving and pressing Next leads to the level that teaches hints.
        using (Play p = new Play(1))
        {
            p.Endless();
            p.Solve();
            p.Do("wait 0.6", "send Script GameUI NextLevel", "wait 6");
            GameObject finger = GameObject.Find("NiebieFinger");
            Assert.Equal(Play.UI.TipBtn.transform.position.x, finger.transform.position.x, 1);
            p.Do("send Script GameUI ShowTips", "wait 3");
            // That level's first hint is the lesson element with key "10", and showing it removes
            // the finger.
            Assert.Equal("10", Play.Main.EM.tipsPool.Single());
            Assert.Null(GameObject.Find("NiebieFinger"));
        }
    }
}
