/*
 * Each test opens a Play on its own data folder, reaches the board through ToBoard or Endless, and
 * then acts by taps or by named commands sent to scene objects. It reads the results back through
 * Main, GameUI and PlayerData. The "wait" steps let animations and coroutines run before a check.
 * "pause" puts the app in the background, and Restart relaunches the game on the same folder,
 * which lets saved state be checked. Disposing the Play asserts that the engine logged no errors
 * and deletes the folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The board: first play, a level, save and continue, skins, and the scramble's rules.
public class BoardTests
{
    /// <summary>
    /// The board counts as solved when every unit's data reports isEqual. An empty units list also
    /// passes, because All over no items is true.
    /// </summary>
    static bool Solved { get { return Play.Main.units.All(u => u.GetData().isEqual()); } }

    [Fact]
    public void FirstPlayPointsTheFingerAndOneSwapSolvesTheTutorial()
    {
        // With no level given, no PlayerData file is written beforehand, so the launch begins from
        // fresh data and ToBoard lands on the tutorial.
        using (Play p = new Play())
        {
            p.ToBoard();
            GameObject finger = GameObject.Find("NiebieFinger");
            // The precision argument rounds both values before comparing: x is checked to one
            // decimal, y only to whole units.
            Assert.Equal(Play.UI.pos[0].x, finger.transform.position.x, 1);
            Assert.Equal(Play.UI.pos[0].y, finger.transform.position.y, 0);
            Assert.False(Solved);
            // A single SwapHome moves one element home, and the next assertion shows that this is
            // enough to solve the tutorial board.
            p.SwapHome();
            Assert.True(Solved);
            p.Do("wait 0.6");
            // After 0.6 seconds the next button has slid to a local y of -456.
            Assert.Equal(-456, Play.UI.NextBtn.transform.localPosition.y, 1);
            p.Do("send Script GameUI NextLevel", "wait 6");
            // NextLevel takes level 0 to 1. The new board has 3 units, and the label shows the
            // level plus one.
            Assert.Equal(1, Play.Pd.level);
            Assert.Equal(3, Play.Main.units.Count);
            Assert.Equal("2", Play.UI.LevelNumber.text);
        }
    }

    [Fact]
    public void ATutorialSolvedBeforeARestartContinuesWithItsNextButton()
    {
        using (Play p = new Play())
        {
            p.ToBoard();
            p.SwapHome();
            // Going to the background saves the solved tutorial before the relaunch, so the next
            // button is back on the restored board.
            p.Do("wait 0.6", "pause 2");
            p.Restart();
            p.ToBoard();
            Assert.True(Play.UI.NextBtn.gameObject.activeSelf);
            p.Do("send Script GameUI NextLevel", "wait 6");
            Assert.Equal(1, Play.Pd.level);
            Assert.Equal(3, Play.Main.units.Count);
        }
    }

    [Fact]
    public void ALevelIsSolvedBySwapsAndNextBringsTheNextBoard()
    {
        // The player starts at level 4, which the label shows as "6" after one NextLevel has taken
        // the level to 5.
        using (Play p = new Play(4))
        {
            p.Endless();
            EqualVisual first = Play.Main.units[0];
            // Before solving, at least one unit's background sprite is not yet its palette colour.
            // Within 0.3 seconds of solving, all of them match.
            Assert.Contains(Play.Main.units, u => u.transform.Find("ValueSp/BG").GetComponent<SpriteRenderer>().color != u.Color[u.GetData().ID]);
            p.Solve();
            Assert.True(Solved);
            // isGameStart drops to false as soon as the last swap solves the board, before any
            // animation has run.
            Assert.False(Play.Main.isGameStart);
            p.Do("wait 0.3");
            Assert.All(Play.Main.units, u => Assert.Equal(u.Color[u.GetData().ID], u.transform.Find("ValueSp/BG").GetComponent<SpriteRenderer>().color));
            p.Do("wait 0.6");
            Assert.True(Play.UI.NextBtn.gameObject.activeSelf);
            p.Do("send Script GameUI NextLevel", "wait 2.9");
            // Partway through the transition, the level bar sprite is already named after the new
            // level, 5.
            Assert.Equal("5", GameObject.Find("LevelBar/level").GetComponent<SpriteRenderer>().sprite.name);
            p.Do("wait 4");
            Assert.Null(GameObject.Find("icon0"));
            // Unity's overloaded == compares equal to null once the object has been destroyed,
            // even though the C# reference is still held.
            Assert.True(first == null);
            Assert.Equal(5, Play.Pd.level);
            Assert.Equal(6, Play.Main.units.Count);
            Assert.Equal("6", Play.UI.LevelNumber.text);
            Assert.True(Play.Main.isGameStart);
        }
    }

    [Fact]
    public void ALoneSolvedUnitBloomsItsIconAtTheCentre()
    {
        // The rest argument replaces the default PlayerData fields with a line that also carries a
        // saved board.
        using (Play p = new Play(3, "1^0,5,2/2,0,0,3,0,1/1/null,0,0,0,0#4,5,1^^1^0^0,1,1,1"))
        {
            p.Endless();
            p.Do("wait 0.6", "send Script GameUI NextLevel", "wait 2.7");
            // After the transition starts, icon0 sits at x 0 to one decimal.
            Assert.Equal(0, GameObject.Find("icon0").transform.position.x, 1);
        }
    }

    [Fact]
    public void BackToMenuSavesTheBoardAndEndlessContinuesIt()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            p.SwapHome();
            // The snapshot is taken after one swap, so matching it after the restart shows that a
            // board in progress was kept.
            string board = Play.Main.GetSaveData();
            p.Do("send Canvas/HellowWorld HelloWorld BackToMenu", "wait 1");
            // BackToMenu empties the units list.
            Assert.Empty(Play.Main.units);
            p.Restart();
            p.Endless();
            Assert.Equal(board, Play.Main.GetSaveData());
            // A level 3 board has 4 units.
            Assert.Equal(4, Play.Main.units.Count);
        }
    }

    [Fact]
    public void ASkinRepaintsTheBoardAndIsRemembered()
    {
        using (Play p = new Play(3, "1^default,0,0,0^^1^0^0,0,0,0"))
        {
            p.Endless();
            // ChangeSkin 2 selects the HarmonyColor_3 palette, and the camera background is set
            // from its entry at index 7.
            p.Do("send Script GameUI ShowSkin", "wait 0.6", "send EV_Stage StageSet ChangeSkin 2", "send Script GameUI HideSkin", "wait 1");
            StageSet stage = Play.Get<StageSet>("EV_Stage");
            Assert.Equal(stage.HarmonyColor_3[7], Camera.main.backgroundColor);
            p.Restart();
            p.Endless();
            p.Do("wait 0.5");
            // The skin choice was written to disk and reloaded, and the units and camera are
            // repainted from it.
            Assert.Equal(2, Play.Pd.skinID);
            Assert.Equal(stage.HarmonyColor_3, Play.Main.units[0].Color);
            Assert.Equal(stage.HarmonyColor_3[7], Camera.main.backgroundColor);
        }
    }

    [Fact]
    public void ALockedSkinUnlocksWithAnAd()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            p.Do("send Script GameUI ShowSkin", "wait 0.6");
            // With the default fields at level 3, the card for skin 2 shows the lock sprite.
            Assert.Equal("lockSkin", GameObject.Find("SkinStyle_2/SkinStyle_status").GetComponent<Image>().sprite.name);
            // Watching the ad for skin 3 selects it, clears its lock flag to 0, and paints the
            // units with HarmonyColor_4.
            p.Do("send Script GameUI WatchADForSkin 3", "wait 1");
            Assert.Equal(3, Play.Pd.skinID);
            Assert.Equal(0, Play.Pd.skinlock[3]);
            Assert.Equal(Play.Get<StageSet>("EV_Stage").HarmonyColor_4, Play.Main.units[0].Color);
        }
    }

    [Fact]
    public void TheScrambleLeavesEveryLevelUnsolvedAndItsHomesBalanced()
    {
        using (Play p = new Play(1))
        {
            p.Endless();
            // There are 40 rounds, and round % 8 cycles the level through 0 to 7, so each of those
            // levels is scrambled five times.
            for (int round = 0; round < 40; round++)
            {
                Play.Pd.level = round % 8;
                // CleanBoard followed by Middle builds a new board for the level without the level
                // transition.
                Play.Main.CleanBoard();
                Play.Main.Middle();
                Assert.False(Solved);
                EqualData[] datas = Play.Main.units.Select(u => u.GetData()).ToArray();
                // Elements with a negative value are skipped, as SwapHome skips them.
                EqualElementsData[] all = datas.SelectMany(d => d.ElementsData).Where(e => e.ElementsValue >= 0).ToArray();
                // Each element is written into the slot that its ParentID and Index name. The
                // board comes out solved only if the scramble moved just the elements the level
                // owns.
                foreach (EqualElementsData e in all) datas.First(d => d.ID == e.ParentID).ElementsData[e.Index] = e;
                Assert.True(Solved);
            }
            // Decoys for several targets run out of first elements; the generator still ends.
            System.Threading.Thread t = new System.Threading.Thread(() => { for (int i = 0; i < 5; i++) Play.Main.EM.GenerateNumberWithMessup(3, 2); }) { IsBackground = true };
            // As a background thread it cannot keep the test process alive if
            // GenerateNumberWithMessup never returns.
            t.Start();
            // Join returns false after ten seconds without completion, so a hang shows up as a
            // failed assertion.
            Assert.True(t.Join(10000));
        }
    }
}
