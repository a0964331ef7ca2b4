/*
 * Plays the free first episode of Sunny Side Diner through the game's own screens. Each test
 * starts the game, opens the episode with tap lines, then checks what Show prints, the keyboard's
 * active keys, cell texts and the state PuzzleStateService keeps. The grid is a 4x4 ring of twelve
 * letter cells around four blocked ones. Cells are named column then row, so "2,1" is the second
 * cell of the top row and "1,4" the first of the bottom row. Some tests reuse a device folder so
 * that saved progress survives a restart.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    // Sunny Side Diner S1 E1: SOUP and TIPS across, SALT and PIES down; typed in the order the game selects the cells.
    static readonly string[] Solution = "SOUPTIPSALIE".Select(letter => "tap " + letter).ToArray();

    /// <summary>
    /// A device from Game.NewDevice reopens that device's saved data, and null starts a fresh one;
    /// the taps open episode S1 E1, whose id is 2111.
    /// </summary>
    static Scene OpenFreeEpisode(string device = null)
    {
        Scene scene = Game.Start(device);
        scene.Do("tap MyPuzzles", "tap Sunny Side Diner", "tap Sunny Side Diner S1 E1");
        return scene;
    }

    /// <summary>
    /// Used or removed keys are deactivated, not destroyed, so only active children of Keyboard
    /// count as the hand.
    /// </summary>
    static int HandSize(Scene scene)
    {
        return scene.Find("Keyboard").transform.Cast<Transform>().Count(key => key.gameObject.activeSelf);
    }

    [Fact]
    public void OpeningAnEpisodeShowsItsGridFirstClueAndTheWordsHand()
    {
        Scene scene = OpenFreeEpisode();
        string play = scene.Show();
        Assert.Contains("\"1. Sunny Side Diner's daily special, served in a bowl\"", play);
        // The top row is four empty cells with the first one selected in brackets, and the second
        // row has blocked cells (#) between the two down words.
        Assert.Contains("  [.] .  .  . \n   .  #  #  . ", play);
        Assert.Equal(4 + 6, HandSize(scene));
        // Opening an episode saves its file in the device folder.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "2111.xml")));
    }

    [Fact]
    public void KeysFillTheSelectedCellAndCellsAndCluesSelectWords()
    {
        Scene scene = OpenFreeEpisode();
        // Each typed letter fills the selected cell, moves the selection along the word and takes
        // its key out of the hand, so 10 - 2 leaves 8 keys.
        Assert.Contains(" S  O [.] . ", scene.Do("tap S", "tap O"));
        Assert.Equal(4 + 6 - 2, HandSize(scene));
        Assert.Contains("\"3. What the waitress counts after her shift\"", scene.Do("tap 1,4"));
        // NextClue runs 1 across, 3 across, 1 down, 2 down, then wraps back to the first; PrevClue
        // steps the other way.
        Assert.Contains("\"1. Shaker partner of pepper\"", scene.Do("tap NextClue"));
        Assert.Contains("\"2. Desserts in the diner's glass case\"", scene.Do("tap NextClue"));
        Assert.Contains("\"1. Sunny Side Diner's daily special, served in a bowl\"", scene.Do("tap NextClue"));
        Assert.Contains("\"2. Desserts in the diner's glass case\"", scene.Do("tap PrevClue"));
    }

    [Fact]
    public void CheatAndHintsPlaceRightLettersAndRemoveUnneededKeys()
    {
        Scene scene = OpenFreeEpisode();
        // A cheat writes the right letter into the selected cell and moves on, like typing it.
        Assert.Contains(" S [.] .  . ", scene.Do("tap CheatButton"));
        string hints = scene.Do("tap HintButton");
        Assert.Contains("\"Place 1 Tile! Just watch a video Ads.\"", hints);
        Assert.Contains("[SubscribeButton]", hints);
        Assert.Contains(" S  O [.] . ", scene.Do("tap OneHintButton"));

        // Three random hints take three keys out of the hand, leaving 10 - 2 placed - 3 = 5, and U
        // and P, still needed for SOUP, stay among them.
        scene.Do("tap HintButton", "tap ThreeRandomHintButton");
        Assert.Equal(4 + 6 - 2 - 3, HandSize(scene));
        Assert.Contains(" S  O  U  P ", scene.Do("tap U", "tap P"));
    }

    [Fact]
    public void AWrongLetterIsReplacedAndItsKeyGoesBackButACheatLetterStays()
    {
        Scene scene = OpenFreeEpisode();
        // The key is held first, to check that the same object comes back after its wrong P in
        // cell 1,1 is overwritten by S.
        GameObject wrongKey = scene.Find("P");
        Assert.Contains(" S [.] .  . ", scene.Do("tap P", "tap 1,1", "tap S"));
        Assert.True(wrongKey.activeSelf);

        // After the cheat puts O in 2,1, the selection goes back there and the first active key,
        // whatever its letter, is typed; the cheat letter is kept.
        scene.Do("tap CheatButton", "tap 2,1", "tap " + scene.Find("Keyboard").transform.Cast<Transform>().First(key => key.gameObject.activeSelf).name);
        Assert.Equal("O", scene.Find("2,1").GetComponent<CellScript>().InputText.text);
        // Ten more cheats fill the ten cells still empty (12 minus S and O) and so complete the
        // episode.
        scene.Do(Enumerable.Repeat("tap CheatButton", 10).ToArray());
        Assert.True(PuzzleStateService.IsCompleted("2111"));
    }

    [Fact]
    public void BackFromAGameHidesTheProgressPanel()
    {
        // ResumeButton on the store panel reopens the game that Back saved, and Back from it must
        // return to the store with no ProgressPanel left.
        string store = OpenFreeEpisode().Do("tap Back", "tap HomeButton", "tap Store", "tap ResumeButton", "tap Back");
        Assert.Contains("== PuzzleStorePanel ==", store);
        Assert.DoesNotContain("ProgressPanel", store);
    }

    [Fact]
    public void BackSavesProgressAndResumeBringsTheLettersBackAfterARestart()
    {
        string device = Game.NewDevice();
        // Two right letters of twelve give 2 * 100 / 12 = 16.67, shown as 16%, so progress is
        // truncated.
        string episodes = OpenFreeEpisode(device).Do("tap S", "tap O", "key escape");
        Assert.Contains("<ResumeObject>\n      \"16%\"", episodes);
        Assert.Contains("\"Sunny Side Diner\\nS1 E1\"", episodes);

        // Starting on the same device is a restart: the letters come back from the saved state,
        // with the selection on the first cell, S.
        string resumed = Game.Start(device).Do("tap MyPuzzles", "tap ResumeButton");
        Assert.Contains("[S] O  .  . ", resumed);
        Assert.Equal(16, PuzzleStateService.GetProgress("2111"));
    }

    [Fact]
    public void ResumeIsHiddenForAnEpisodeGoneFromTheCatalogAndSaysSoWhenItsFileCannotBeDownloaded()
    {
        Scene scene = Game.Start();
        PuzzleStateService.LastPlayedPuzzleId = "2119";
        Assert.DoesNotContain("[ResumeButton]", scene.Do("tap MyPuzzles"));

        PuzzleMetadata episode = PuzzleCatalogService.Instance.GetEpisode("2111");
        // This test's fresh device holds no saved 2111.xml, so the game must download the file,
        // and the new name makes that download fail.
        episode.XMLUrl = episode.XMLUrl.Replace("2111.xml", "2119.xml");
        PuzzleStateService.LastPlayedPuzzleId = "2111";
        string alert = scene.Do("tap HomeButton", "tap MyPuzzles", "tap ResumeButton");
        Assert.Contains("== MyPuzzlePanel ==", alert);
        Assert.Contains("\"Something went wrong =(\"", alert);
        Assert.DoesNotContain("ProgressPanel", alert);
    }

    [Fact]
    public void FillingEveryCellRightCompletesTheEpisodeAndNextEpisodeOpensTheNext()
    {
        Scene scene = Game.Start();
        // E2 is unlocked with Yes on its prompt before E1 is opened, so NextEpisode can later open
        // E2, id 2112.
        scene.Do("tap MyPuzzles", "tap Sunny Side Diner", "tap Sunny Side Diner S1 E2", "tap Yes", "tap Sunny Side Diner S1 E1");
        string done = scene.Do(Solution);
        Assert.Contains("== NextEpisodePanel ==", done);
        Assert.Contains("\"NEXT EPISODE\"", done);
        Assert.True(PuzzleStateService.IsCompleted("2111"));
        Assert.True(PuzzleStateService.CurrentPuzzleState.completionAnalyticSent);
        Assert.Equal("episodeAnimation", scene.Find("EpisodeCompleteAnimator").GetComponent<Animator>().state);
        Assert.Contains("puzzlecomplete_correct", AudioManager.Instance.AudioSource.playedOneShots.Select(clip => clip.name));

        // NextEpisode closes the panel and opens the next episode at its first clue.
        string next = scene.Do("tap NextEpisode");
        Assert.DoesNotContain("NextEpisodePanel", next);
        Assert.Contains("\"1. ", next);
        Assert.Equal("2112", PuzzleStateService.CurrentPuzzleState.puzzleId);
        Assert.Contains("<CompleteObject>", scene.Do("tap Back", "tap MyPuzzles", "tap Sunny Side Diner"));
    }

    [Fact]
    public void FillingEveryCellWithWrongLettersDoesNotComplete()
    {
        Scene scene = OpenFreeEpisode();
        // O and S are swapped and the other ten are right, so all twelve cells are filled and the
        // episode is still not complete.
        scene.Do(new[] { "tap O", "tap S" }.Concat(Solution.Skip(2)).ToArray());
        Assert.False(PuzzleStateService.IsCompleted("2111"));
        Assert.Equal("idle", scene.Find("EpisodeCompleteAnimator").GetComponent<Animator>().state);
        Assert.Contains("puzzlecomplete_incorrect", AudioManager.Instance.AudioSource.playedOneShots.Select(clip => clip.name));
        // 10 right of 12 gives 83.3, shown as 83%, so progress counts right letters, not filled
        // cells.
        Assert.Contains("\"83%\"", scene.Do("tap CloseButton", "tap Back"));
    }

    [Fact]
    public void ReportingABugOpensAMailWithThePuzzlePlayerAndSavedState()
    {
        Scene scene = OpenFreeEpisode();
        // Leaving with escape saves the S, and Resume reloads it, so the report carries a saved
        // state.
        scene.Do("tap S", "key escape", "tap MyPuzzles", "tap ResumeButton");
        string mail = scene.Printed("tap ReportButton");
        // The link is URL-escaped (%20 space, %3A colon, %22 quote), and the saved letters are S
        // followed by spaces for the empty cells.
        Assert.Contains("OpenURL: mailto:bugreports@puzzle-support.example?subject=Level%20Bug%20Report%202111&body=", mail);
        Assert.Contains("PlayerID%3A%20" + PlayerService.Instance.Player.player.player_id, mail);
        Assert.Contains("%22letters%22%3A%22S%20%20", mail);
    }
}
