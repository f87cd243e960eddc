/*
 * Runs the timed mode through scripted Play sessions. Start waits half a second and then sends
 * GotoTimeMode to the menu object. Each test then feeds wait, pause, net and send commands through
 * Do and checks scene objects and TimeMode fields, and the using block disposes the session. Time
 * looks up the TimeMode component on the object named Script again on each read. Inside this class
 * it hides UnityEngine.Time.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The timed challenge.
public class TimeTests
{
    static TimeMode Time { get { return Play.Get<TimeMode>("Script"); } }

    static Play Start()
    {
        Play p = new Play(3);
        p.Do("wait 0.5", "send Canvas/HellowWorld HelloWorld GotoTimeMode");
        return p;
    }

    [Fact]
    public void TimeFromTheMenuStartsLevelOneOnTheClock()
    {
        using (Play p = Start())
        {
            Assert.NotNull(GameObject.Find("TimeUI"));
            Assert.Null(GameObject.Find("TipBtn"));
            Assert.Equal(1, Time.level);
            // The clock begins at 23.5 seconds. After one second of waiting the label reads
            // "22.5s", so the text has one decimal and an "s" suffix.
            Assert.Equal(23.5f, Time.time, 0.1f);
            Assert.True(Play.Main.isGameStart);
            Assert.NotEmpty(Play.Main.units);
            p.Do("wait 1");
            Assert.Equal("22.5s", Time.TimeText.text);
        }
    }

    [Fact]
    public void ASolvedBoardBringsTheNextLevelWithItsFullTime()
    {
        using (Play p = Start())
        {
            p.Solve();
            Assert.Equal(2, Time.level);
            // Solving level 1 starts level 2 with 27 seconds, a longer clock than level 1's 23.5.
            Assert.Equal(27f, Time.time, 0.1f);
            Assert.True(Play.Main.isGameStart);
        }
    }

    [Fact]
    public void ATimeOutOffersOneContinueThenTheScore()
    {
        using (Play p = Start())
        {
            // Waiting 24 seconds outlasts the 23.5-second clock, so the run times out and the
            // continue dialog appears.
            p.Do("wait 24");
            Assert.NotNull(GameObject.Find("ContinueDialog"));
            p.Do("send Script TimeMode WatchAD", "wait 1.1");
            Assert.Null(GameObject.Find("ContinueDialog"));
            Assert.Equal(1, Time.level);
            // Continuing keeps level 1 and refills the clock. After 1.1 seconds of waiting it
            // reads 23.5 − 1.1 = 22.4.
            Assert.Equal(22.4f, Time.time, 0.1f);
            // A second timeout skips the continue dialog and goes straight to the score, so each
            // run gets one continue.
            p.Do("wait 23");
            Assert.Null(GameObject.Find("ContinueDialog"));
            Assert.Equal("1", GameObject.Find("ScoreDialog/ScoreText").GetComponent<Text>().text);
            Assert.Equal(1, Play.Get<ExternalManager>("Script").bestScores["summation_timing"]);
            p.Do("send Script TimeMode HideScore", "send Script TimeMode Retry", "wait 1");
            Assert.Null(GameObject.Find("ScoreDialog"));
            Assert.Equal(1, Time.level);
            Assert.True(Time.isStartChallenge);
            p.Do("send Canvas/HellowWorld HelloWorld BackToMenu", "send Canvas/HellowWorld HelloWorld ExitTimeMode", "wait 1");
            Assert.False(Time.isStartChallenge);
            Assert.Equal(Main.PlayMode.None, Play.Main.mode);
        }
    }

    [Fact]
    public void OfflineOrClosingTheContinueShowsTheScore()
    {
        using (Play p = Start())
        {
            p.Do("wait 24", "send Script TimeMode ShowFinalScore", "wait 1.1");
            Assert.Null(GameObject.Find("ContinueDialog"));
            Assert.NotNull(GameObject.Find("ScoreDialog"));
            // With the network off, the timeout after Retry also skips the continue dialog and
            // shows the score.
            p.Do("send Script TimeMode HideScore", "wait 1", "net off", "send Script TimeMode Retry", "wait 24");
            Assert.Null(GameObject.Find("ContinueDialog"));
            Assert.NotNull(GameObject.Find("ScoreDialog"));
        }
    }

    [Fact]
    public void TimeInTheBackgroundCountsAgainstTheClock()
    {
        using (Play p = Start())
        {
            p.Do("pause 10");
            // Paused time still counts, so 10 seconds leaves 23.5 − 10 = 13.5.
            Assert.Equal(13.5f, Time.time, 0.1f);
        }
    }

    [Fact]
    public void TimeAgainAfterTheMenuRunsTheClockAndAdvertAfterItHidesTheTimeUI()
    {
        using (Play p = Start())
        {
            p.Do("send Canvas/HellowWorld HelloWorld BackToMenu", "send Canvas/HellowWorld HelloWorld ExitTimeMode", "wait 1", "send Canvas/HellowWorld HelloWorld GotoTimeMode", "wait 1");
            Assert.Equal("22.5s", Time.TimeText.text);
            Assert.NotEmpty(Play.Main.units);
            p.Do("send Canvas/HellowWorld HelloWorld BackToMenu", "send Canvas/HellowWorld HelloWorld ExitTimeMode", "wait 1", "send Canvas/HellowWorld HelloWorld GotoChallengeAdvertMode", "wait 1");
            Assert.Null(GameObject.Find("TimeUI"));
            Assert.NotNull(GameObject.Find("Introduce"));
        }
    }
}
