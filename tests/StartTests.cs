/*
 * Drives the game through Game.Start and scripted taps, and checks the panel text that Scene.Show
 * and Scene.Do return. The tests cover the start-up panel and its free episode, the server's store
 * categories, a player kept across two starts on one device, and the error screen shown after
 * server_url is changed.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsStartUpPanelAndTheFreeEpisodeInMyPuzzles()
    {
        Scene scene = Game.Start();
        Assert.StartsWith("== StartUpPanel ==", scene.Show());
        string myPuzzles = scene.Do("tap MyPuzzles");
        Assert.Contains("\"Comedy\"", myPuzzles);
        Assert.Contains("[Sunny Side Diner]", myPuzzles);
        Assert.DoesNotContain("Harbor Lights", myPuzzles);
    }

    [Fact]
    public void StoreListsTheServersCategories()
    {
        string store = Game.Start().Do("tap Store", "tap Sci-Fi");
        Assert.Contains("== PuzzleStoreCategoryPanel ==", store);
        Assert.Contains("\"Sci-Fi\"", store);
        Assert.Contains("[Nebula Drift]", store);
    }

    [Fact]
    public void SecondStartKeepsThePlayerAndWhatItOwns()
    {
        // Both starts get the same device string, so the second start is expected to load the
        // player from the first. Buying Harbor Lights Season 1 spends the only pass, which leaves
        // the balance at 0.
        string device = Game.NewDevice();
        Game.Start(device).Do("tap Store", "tap Drama", "tap Harbor Lights", "tap Season 1", "tap Yes");
        string playerId = PlayerService.Instance.Player.player.player_id;

        string myPuzzles = Game.Start(device).Do("tap MyPuzzles");
        Assert.Equal(playerId, PlayerService.Instance.Player.player.player_id);
        Assert.Contains("[Harbor Lights]", myPuzzles);
        Assert.Equal(0, PlayerService.Instance.Player.player.balance.season_pass);
    }

    [Fact]
    public void StartWithoutServerShowsTheError()
    {
        string serverUrl = GameConfig.server_url;
        // Start runs while the real URL is still set. Only the later Scene.Load sees the changed
        // server_url.
        Game.Start();
        GameConfig.server_url = "http://127.0.0.1:9/";
        try
        {
            Scene scene = Scene.Load();
            Assert.Contains("\"Something went wrong =(\"", scene.Show());
            Assert.DoesNotContain("StartUpPanel", scene.Show());
        }
        finally
        {
            // GameConfig.server_url is static, so it is restored in finally even when an assert
            // fails.
            GameConfig.server_url = serverUrl;
        }
    }
}
