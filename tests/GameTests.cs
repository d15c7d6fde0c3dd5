/*
 * End-to-end tests that start the built game as a child process, feed it a script of commands on
 * standard input, and check the text it prints. Play makes or reuses a temp folder, may seed
 * PlayerPrefs.txt there, then runs example.dll with that folder as its working directory. Helpers
 * split the output into screens, read values and pick lines by prefix. Tests that check saved
 * times pass one folder to both Play and Prefs. xUnit makes a new instance for each test and
 * disposes it afterwards, so each test's folders are deleted when it ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// Each test starts the game as a user does, in a folder of its own (its own PlayerPrefs.txt), types
// commands and reads the screens that `show` prints.
public class GameTests : IDisposable
{
    /// <summary>
    /// Every temp folder made during this test, so that Dispose can delete each one recursively,
    /// including the prefs file the game wrote.
    /// </summary>
    readonly List<string> folders = new List<string>();
    /// <summary>
    /// The 2.2 second wait covers the fade out, the scene load and the fade back in, as
    /// LeavingASceneFadesToWhiteLoadsItAndFadesBackIn times them.
    /// </summary>
    const string ToStageSelect = "click StartButton\nwait 2.2\n";
    /// <summary>
    /// Builds on ToStageSelect, so the first puzzle is loaded and its fade has ended before the
    /// test's own commands run.
    /// </summary>
    const string ToStage1 = ToStageSelect + "click Stage1\nwait 2.2\n";

    string Folder()
    {
        folders.Add(Directory.CreateTempSubdirectory("puzzle").FullName);
        // The index ^1 returns the folder just added.
        return folders[^1];
    }

    public void Dispose() => folders.ForEach(folder => Directory.Delete(folder, true));

    /// <summary>
    /// With a null prefs the folder is left as it is: a new folder has no prefs file, and a reused
    /// one keeps what the last run saved.
    /// </summary>
    string Play(string commands, string prefs = null, string folder = null)
    {
        folder ??= Folder();
        if (prefs != null)
        {
            // Overwrites any prefs file already in the folder.
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), prefs);
        }
        // The game is expected next to the test assembly, and the working directory makes its
        // relative PlayerPrefs.txt land in this test's folder.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using Process game = Process.Start(start);
        game.StandardInput.Write(commands);
        // Closing input gives the game end of input after the last command.
        game.StandardInput.Close();
        // ReadToEnd returns once the game closes its output, so every screen and scene line is
        // collected before the wait.
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return output;
    }

    static string Prefs(string folder) => File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt"));

    // The screens printed by `show`, each starting with its scene's name.
    static string[] Shows(string output) => output.Split("screen ").Skip(1).ToArray();

    static float Overlay(string screen) => float.Parse(screen.Split('\n')[1].Substring("overlay ".Length), CultureInfo.InvariantCulture);

    /// <summary>
    /// A prefix like "player (" matches the board cells but not "player#" targets, and "random"
    /// matches all tray lines random00 to random35.
    /// </summary>
    static string[] Lines(string screen, string start) => screen.Split('\n').Where(line => line.StartsWith(start)).ToArray();

    // Every tray piece dragged to its own cell.
    static string Solve(int pieces) => string.Concat(Enumerable.Range(0, pieces).Select(i => $"drag random{i:D2} player#{i}\n"));

    /// <summary>
    /// Exactly one character shows, on one side (the XOR). The date is checked only when the line
    /// holds 今日は, and DayOfWeek indexes the string, so Sunday, which is 0, gives 日.
    /// </summary>
    [Fact]
    public void TitleGreetsWithOneCharacterAndALineForTheHour()
    {
        DateTime now = DateTime.Now;
        string screen = Shows(Play("show"))[0];
        Assert.True(screen.Contains("komati (-500, -100) komati") ^ screen.Contains("danngorou (500, -100) danngorou"));
        Assert.Contains("music title_bgm playing 0.1", screen);
        string talk = Lines(screen, "talk ")[0];
        Assert.NotEqual("talk (0, 200) \"\"", talk);
        if (talk.Contains("今日は"))
        {
            Assert.Contains(now.ToString("MM月dd日の") + "日月火水木金土"[(int)now.DayOfWeek] + "曜日だよ", talk);
        }
    }

    /// <summary>
    /// Timeline: half faded at 0.5 s with no panel yet, near white at 1.1 s with the panel shown,
    /// clear at 2.3 s. Closing hides the panel by 1.1 s and the overlay is clear again at 2.3 s.
    /// </summary>
    [Fact]
    public void HowToPlayFadesToWhiteOpensThePanelAndFadesBack()
    {
        string[] shows = Shows(Play("click HowButtonClick\nwait 0.5\nshow\nwait 0.6\nshow\nwait 1.2\nshow\n"
            + "click CloseHowButton\nwait 1.1\nshow\nwait 1.2\nshow"));
        Assert.InRange(Overlay(shows[0]), 0.3f, 0.7f);
        Assert.DoesNotContain("how_panel", shows[0]);
        Assert.Contains("effects se0\n", shows[0]);
        Assert.InRange(Overlay(shows[1]), 0.8f, 1f);
        Assert.Contains("how_panel (0, 0) how_panel", shows[1]);
        Assert.Equal(0f, Overlay(shows[2]));
        Assert.Contains("CloseHowButton (700, -400) CloseHowButton", shows[2]);
        Assert.DoesNotContain("how_panel", shows[3]);
        Assert.Equal(0f, Overlay(shows[4]));
    }

    /// <summary>
    /// The second press is ignored, because the effects line holds a single se0 and the panel still
    /// opens on the first press's schedule.
    /// </summary>
    [Fact]
    public void APressWhileTheHowToFadeRunsIsIgnored()
    {
        string[] shows = Shows(Play("click HowButtonClick\nwait 0.5\nclick HowButtonClick\nwait 0.8\nclick CloseHowButton\nwait 2\nshow"));
        Assert.Contains("effects se0\n", shows[0]);
        Assert.Contains("how_panel (0, 0) how_panel", shows[0]);
    }

    /// <summary>
    /// A "scene StageSelect" line is printed when the next scene loads, halfway through the fade.
    /// </summary>
    [Fact]
    public void LeavingASceneFadesToWhiteLoadsItAndFadesBackIn()
    {
        string output = Play("click StartButton\nwait 0.5\nshow\nwait 0.6\nshow\nwait 1.2\nshow");
        string[] shows = Shows(output);
        Assert.StartsWith("Title", shows[0]);
        Assert.InRange(Overlay(shows[0]), 0.3f, 0.7f);
        Assert.Contains("Fade(Clone)", shows[0]);
        Assert.Contains("scene StageSelect\n", output);
        Assert.StartsWith("StageSelect", shows[1]);
        Assert.InRange(Overlay(shows[1]), 0.8f, 1f);
        Assert.Contains("Fade(Clone)", shows[1]);
        Assert.Equal(0f, Overlay(shows[2]));
        Assert.DoesNotContain("Fade(Clone)", shows[2]);
    }

    /// <summary>
    /// "quit" must be the last output, so the show after it never prints.
    /// </summary>
    [Fact]
    public void TheTitleAndTheStageSelectQuitTheGame()
    {
        Assert.EndsWith("quit\n", Play("click EndButton\nshow"));
        Assert.EndsWith("quit\n", Play(ToStageSelect + "click MenuButtonClick\nclick EndButtonClick\nclick GameEndButton\nshow"));
    }

    /// <summary>
    /// Prefs keys count from zero: BestTime0001 belongs to Stage2, and its 125 seconds show as
    /// 2分5秒. Stage1 has no key, so it is drawn at 0.3 grey.
    /// </summary>
    [Fact]
    public void TheStageListDarkensUnclearedStagesAndShowsBestTimes()
    {
        string screen = Shows(Play(ToStageSelect + "show", "BestTime0001=125\n"))[0];
        Assert.Contains("Stage1 (-300, 150) stage01 color(0.3, 0.3, 0.3, 1)\n", screen);
        Assert.Contains("Stage2 (-150, 150) stage02\n", screen);
        Assert.Contains("time2 (-150, 50) \"完成時間\\n2分5秒\"", screen);
    }

    /// <summary>
    /// Stage11 sits where Stage1 was, one page of 815 units over. A back press at 0.2 s ends at
    /// 555, so the slide had stopped at -260, and 555 is -260 plus 815.
    /// </summary>
    [Fact]
    public void PagesSlideOnePageAndStopThere()
    {
        string[] shows = Shows(Play(ToStageSelect + "click PageNextButton\nwait 0.5\nshow\nwait 1.5\nshow\nclick PageBackButton\nwait 2\nshow"));
        Assert.Contains("stage_canvas (-620, 0)", shows[0]);
        Assert.Contains("stage_canvas (-815, 0)", shows[1]);
        Assert.Contains("Stage11 (-300, 150)", shows[1]);
        Assert.Contains("stage_canvas (0, 0)", shows[2]);
        // A back press during a slide stops that slide and moves one page back from there.
        Assert.Contains("stage_canvas (555, 0)", Shows(Play(ToStageSelect + "click PageNextButton\nwait 0.2\nclick PageBackButton\nwait 2\nshow"))[0]);
    }

    /// <summary>
    /// Closing the end panel leaves the menu panel open under it.
    /// </summary>
    [Fact]
    public void MenuAndEndPanelsOpenAndClose()
    {
        string[] shows = Shows(Play(ToStageSelect + "click MenuButtonClick\nshow\nclick EndButtonClick\nshow\nclick CloseEndButton\nshow\nclick CloseMenuButton\nshow"));
        Assert.Contains("menu_panel (0, 0) menu_panel", shows[0]);
        Assert.DoesNotContain("end_panel", shows[0]);
        Assert.Contains("end_panel (0, 0) end_panel", shows[1]);
        Assert.DoesNotContain("end_panel", shows[2]);
        Assert.Contains("menu_panel", shows[2]);
        Assert.DoesNotContain("menu_panel", shows[3]);
    }

    /// <summary>
    /// The tray's first piece carries the chosen stage's image. Back from a stage list opened on
    /// the title returns to Title.
    /// </summary>
    [Fact]
    public void AStageButtonOpensThatStageAndBackReturnsToTheTitle()
    {
        Assert.EndsWith(" stage07_00", Lines(Shows(Play(ToStageSelect + "click Stage7\nwait 2.2\nshow"))[0], "random00 ")[0]);
        Assert.Contains("scene Title\nscene StageSelect\nscene Title\n", Play(ToStageSelect + "click SceneBackButton\nwait 1.2"));
    }

    /// <summary>
    /// BestTime0006 is Stage7's key: 75 seconds shows as 1分15秒. The timer reads 1 second after the
    /// 2.2 second fade and 4 seconds three seconds later.
    /// </summary>
    [Fact]
    public void ThePuzzleShowsTheBestTimeAndCountsTheSeconds()
    {
        string[] shows = Shows(Play(ToStageSelect + "click Stage7\nwait 2.2\nshow\nwait 3\nshow", "BestTime0006=75\n"));
        Assert.Contains("best_time (700, 350) \"最短完成時間\\n1分15秒\"", shows[0]);
        Assert.Contains("timer (700, 450) \"経過時間\\n0分1秒\"", shows[0]);
        Assert.Contains("timer (700, 450) \"経過時間\\n0分4秒\"", shows[1]);
    }

    /// <summary>
    /// The pairs give the piece count of each stage. With no saved time the best shows dashes.
    /// </summary>
    [Theory]
    [InlineData(5, 16)]
    [InlineData(10, 20)]
    [InlineData(15, 25)]
    [InlineData(20, 30)]
    [InlineData(30, 36)]
    public void EachStageHasItsBoardsAndATrayHoldingEveryPieceOnce(int stage, int pieces)
    {
        string screen = Shows(Play(ToStageSelect + $"click Stage{stage}\nwait 2.2\nshow"))[0];
        Assert.Contains("最短完成時間\\n--分--秒", screen);
        Assert.Equal(pieces, Lines(screen, "base_image(Clone) ").Length);
        Assert.Equal(Enumerable.Repeat(" piece", pieces), Lines(screen, "player (").Select(line => line.Substring(line.IndexOf(')') + 1)));
        string[] tray = Lines(screen, "random");
        Assert.Equal(pieces, tray.Length);
        // Characters 0 to 8 are "random00 ", so this cuts "(x, y" from each line. The count shows
        // no two tray pieces share a position.
        Assert.Equal(pieces, tray.Select(line => line.Substring(9, line.IndexOf(')') - 9)).Distinct().Count());
        for (int i = 0; i < pieces; i++)
        {
            Assert.Single(tray, line => line.StartsWith($"random{i:D2} (") && line.EndsWith($" stage{stage:D2}_{i:D2}"));
        }
    }

    /// <summary>
    /// Picking up plays se0 and placing plays se1. The tray slot left behind shows the blank piece
    /// image.
    /// </summary>
    [Fact]
    public void APieceDraggedToAnEmptyCellIsPlacedThere()
    {
        string screen = Shows(Play(ToStage1 + "show\ndrag random00 player#0\nshow"))[1];
        Assert.Contains("effects se0 se1\n", screen);
        Assert.EndsWith(" stage01_00", Lines(screen, "player (")[0]);
        Assert.EndsWith(" piece", Lines(screen, "random00 ")[0]);
        Assert.Matches(@"p_click_image \(-?[\d.]+, -?[\d.]+\)\n", screen);
    }

    /// <summary>
    /// Dragging an empty cell plays no sound, so the effects line is empty.
    /// </summary>
    [Fact]
    public void AnEmptyCellCannotBePickedUp()
    {
        string screen = Shows(Play(ToStage1 + "show\ndrag player#1 player#2\nshow"))[1];
        Assert.Contains("effects\n", screen);
        Assert.All(Lines(screen, "player ("), line => Assert.EndsWith(" piece", line));
    }

    /// <summary>
    /// The first piece goes back to the tray slot of the piece that replaced it.
    /// </summary>
    [Fact]
    public void APieceDroppedOnAFilledCellSwapsWithIt()
    {
        string screen = Shows(Play(ToStage1 + "drag random00 player#0\ndrag random01 player#0\nshow"))[0];
        Assert.EndsWith(" stage01_01", Lines(screen, "player (")[0]);
        Assert.EndsWith(" stage01_00", Lines(screen, "random01 ")[0]);
    }

    /// <summary>
    /// Each failed drop plays se0 then se2 and returns the piece to its slot.
    /// </summary>
    [Fact]
    public void APieceDroppedOnItsOwnCellOrOutsideGoesBack()
    {
        string screen = Shows(Play(ToStage1 + "show\ndrag random00 random00\ndrag random00 none\nshow"))[1];
        Assert.Contains("effects se0 se2 se0 se2\n", screen);
        Assert.EndsWith(" stage01_00", Lines(screen, "random00 ")[0]);
        Assert.All(Lines(screen, "player ("), line => Assert.EndsWith(" piece", line));
    }

    /// <summary>
    /// After 15 pieces the clear image has no sprite. The 16th adds it, the frame and se4. Two
    /// seconds later the timer still reads 2, and Time0000=2 is saved before Result loads.
    /// </summary>
    [Fact]
    public void AFullBoardClearsStopsTheTimerAndGoesToTheResult()
    {
        string folder = Folder();
        string output = Play(ToStage1 + "wait 1\n" + Solve(15) + "show\ndrag random15 player#15\nshow\nwait 2\nshow\nwait 2.2", null, folder);
        string[] shows = Shows(output);
        Assert.Contains("game_clear_image (0, 0)\n", shows[0]);
        Assert.Contains("game_clear_image (0, 0) game_clear", shows[1]);
        Assert.Contains("waku (0, 0) waku", shows[1]);
        Assert.Contains("effects se0 se1 se4\n", shows[1]);
        Assert.Contains("timer (700, 450) \"経過時間\\n0分2秒\"", shows[2]);
        Assert.Contains("Time0000=2", Prefs(folder));
        Assert.EndsWith("scene Result\n", output);
    }

    /// <summary>
    /// Retry loads MainGame again and its effects line ends with se3.
    /// </summary>
    [Fact]
    public void RetryReloadsThePuzzleAndBackGoesToTheStageSelect()
    {
        string retry = Play(ToStage1 + "click RetryButton\nwait 1.2\nshow");
        Assert.Contains("scene MainGame\nscene MainGame\n", retry);
        Assert.EndsWith(" se3", Lines(Shows(retry)[0], "effects")[0]);
        Assert.EndsWith("scene StageSelect\n", Play(ToStage1 + "click SceneBackButton\nwait 1.2"));
    }

    /// <summary>
    /// A first clear shows its time in red and saves BestTime0000=1. The puzzle and the stage list
    /// read it back, in this run and in a later one.
    /// </summary>
    [Fact]
    public void TheResultShowsAndKeepsAFirstTimeAcrossARestart()
    {
        string folder = Folder();
        string[] shows = Shows(Play(ToStage1 + Solve(16) + "wait 4.2\nshow\nclick RetryButton\nwait 2.2\nshow\nclick SceneBackButton\nwait 2.2\nclick Stage1\nwait 2.2\n"
            + Solve(16) + "wait 4.2\nclick NextSceneButton\nwait 2.2\nshow", null, folder));
        Assert.Contains("s_stage_image (0, 150) stage01", shows[0]);
        Assert.True(shows[0].Contains("komati (-500, -100) komati") ^ shows[0].Contains("danngorou (500, -100) danngorou"));
        Assert.Matches("character \\(0, -300\\) \"(きれいなアジサイだね。　梅雨は雨がたくさん降るよね。|雨が降ったら母さんが迎えに来てくれるかな？♪)\"", shows[0]);
        Assert.Contains("time (0, -200) \"完成時間　0分1秒\" color(1, 0, 0, 1)", shows[0]);
        Assert.Contains("最短完成時間\\n0分1秒", shows[1]);
        Assert.StartsWith("StageSelect", shows[2]);
        Assert.Contains("BestTime0000=1", Prefs(folder));
        Assert.Contains("time1 (-300, 50) \"完成時間\\n0分1秒\"", Play(ToStageSelect + "show", null, folder));
    }

    /// <summary>
    /// Equal or slower clears keep the saved best and show no red. A faster clear turns red and
    /// replaces it.
    /// </summary>
    [Theory]
    [InlineData("BestTime0000=1", "", "完成時間　0分1秒\"\n", "BestTime0000=1")]
    [InlineData("BestTime0000=1", "wait 2\n", "完成時間　0分3秒\"\n", "BestTime0000=1")]
    [InlineData("BestTime0000=100", "", "完成時間　0分1秒\" color(1, 0, 0, 1)\n", "BestTime0000=1")]
    public void TheBestTimeChangesOnlyForAFasterClear(string best, string delay, string shown, string kept)
    {
        string folder = Folder();
        Assert.Contains(shown, Shows(Play(ToStage1 + delay + Solve(16) + "wait 4.2\nshow", best, folder))[0]);
        // The trailing newline stops "BestTime0000=1" from matching inside "BestTime0000=100".
        Assert.Contains(kept + "\n", Prefs(folder));
    }

    /// <summary>
    /// Hovering tints the button 0.8 grey. Both leaving and clicking remove the tint.
    /// </summary>
    [Fact]
    public void AButtonDarkensUnderThePointerAndClearsOnLeaveAndRelease()
    {
        string[] shows = Shows(Play("hover StartButton\nshow\nleave StartButton\nshow"));
        Assert.Contains("StartButton (0, -200) StartButton color(0.8, 0.8, 0.8, 1)\n", shows[0]);
        Assert.Contains("StartButton (0, -200) StartButton\n", shows[1]);
        Assert.Contains("StartButton (0, -200) StartButton\n", Shows(Play("hover StartButton\nclick StartButton\nshow"))[0]);
    }

    /// <summary>
    /// Volume starts at 0.1, is 0.2 after 0.2 s and full by 2.2 s. Half a second into leaving the
    /// scene it is back down to 0.5.
    /// </summary>
    [Fact]
    public void MusicRisesToFullAndFallsWhenTheSceneIsLeft()
    {
        string[] shows = Shows(Play("show\nwait 0.2\nshow\nwait 2\nshow\nclick StartButton\nwait 0.5\nshow"));
        Assert.Contains("music title_bgm playing 0.1\n", shows[0]);
        Assert.Contains("music title_bgm playing 0.2\n", shows[1]);
        Assert.Contains("music title_bgm playing 1\n", shows[2]);
        Assert.Contains("music title_bgm playing 0.5\n", shows[3]);
        Assert.Contains("effects se0\n", shows[3]);
    }
}
