using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The example's scene in a fresh data folder, driven by the example's commands.
public class Play : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "sumtest-" + Guid.NewGuid().ToString("N"));

    public Play()
    {
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Restart();
    }

    // A player who has reached the level, with the PlayerData line's other fields as given.
    public Play(int level, string rest = "1^default,0,0,0^^1^0^0,1,1,1")
    {
        Directory.CreateDirectory(Data);
        File.WriteAllText(Path.Combine(Data, "PlayerData.txt"), "4^" + level + "^" + rest + "\n");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Restart();
    }

    // A new launch on the same data folder.
    public void Restart() { Scene.LoadGame(Data); }

    public string Do(params string[] commands)
    {
        return string.Concat(commands.Select(Program.Command));
    }

    public static T Get<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }
    public static Main Main { get { return Get<Main>("Script"); } }
    public static GameUI UI { get { return Get<GameUI>("Script"); } }
    public static PlayerData Pd { get { return GameData.instance().pd; } }

    // The intro's tap: the player's game (the tutorial on a fresh folder).
    public void ToBoard() { Do("wait 4.5", "tap 0 12", "wait 1.5"); }

    // From the menu into level play.
    public void Endless() { Do("wait 0.5", "send Canvas/HellowWorld HelloWorld GoToEndlessMode", "wait 1.5"); }

    static EqualVisual Unit(int id) { return Main.units.First(u => u.GetData().ID == id); }

    public static string Tap(Vector2 p) { return FormattableString.Invariant($"tap {p.x} {p.y}"); }

    // Taps a misplaced element, then the element on its home: one element goes home.
    public void SwapHome()
    {
        foreach (EqualVisual u in Main.units)
            for (int i = 0; i < u.GetData().Length; i++)
            {
                EqualElementsData e = u.GetData().ElementsData[i];
                if (e.ElementsValue < 0 || e.ParentID == u.GetData().ID && e.Index == i) continue;
                Do(Tap(u.GetElementXY(i)), Tap(Unit(e.ParentID).GetElementXY(e.Index)));
                return;
            }
    }

    // Swaps by taps until this board is solved.
    public void Solve()
    {
        var board = Main.units;
        while (Main.units == board && Main.units.Any(u => !u.GetData().isEqual())) SwapHome();
    }

    public void Dispose()
    {
        Assert.Empty(EngineLoop.errors);
        Directory.Delete(Data, true);
    }
}
