using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void MyPuzzlesListsOwnedSeasonsAndSingleSeasonTitleGoesStraightToEpisodes()
    {
        Scene scene = Game.Start();
        // Buying Harbor Lights Season 1 first gives the player a second title, with one of its two
        // seasons owned.
        scene.Do("tap Store", "tap Drama", "tap Harbor Lights", "tap Season 1", "tap Yes", "tap CloseButton", "tap HomeButton");
        scene.Do("tap MyPuzzles");
        // each category's title row and its row of titles are filled up to three cells
        Assert.Equal(12, Helper.GetActiveChildLength(scene.Find("MyPuzzlePanel").GetComponent<MyPuzzlePanelScript>().gridLayout));
        // A title with more than one season opens its season list, and only the owned season is
        // listed.
        string seasons = scene.Do("tap Harbor Lights");
        Assert.Contains("== PuzzleSeasonList ==", seasons);
        Assert.Contains("\"Season 1\"", seasons);
        Assert.DoesNotContain("Season 2", seasons);
        Assert.Contains("== PuzzleSeasonList ==", scene.Do("tap Season 1", "tap BackButton"));

        // Sunny Side Diner has one season, so it opens straight to its episode list, with E02
        // locked and a grid preview for each episode.
        string episodes = scene.Do("tap HomeButton", "tap MyPuzzles", "tap Sunny Side Diner");
        Assert.Contains("== PuzzleEpisodeListPanel ==", episodes);
        Assert.Contains("\"E02\"", episodes);
        Assert.Contains("<LockObject>", episodes);
        Assert.Contains(" .  #  #  . ", episodes);
        MyPuzzleEpisodeListPanel episodeList = scene.Find("PuzzleEpisodeListPanel").GetComponent<MyPuzzleEpisodeListPanel>();
        // The episodes fit in one row, so the scroll content is sized to one cell's height.
        Assert.Equal(episodeList.gridLayout.cellSize.y, episodeList.scrollContent.sizeDelta.y);
        // Back from a single-season title skips the season list.
        Assert.Contains("== MyPuzzlePanel ==", scene.Do("tap BackButton"));
    }

    [Fact]
    public void MyPuzzlesWithNothingOwnedSaysSo()
    {
        Scene scene = Game.Start();
        // The owned categories are emptied in memory before My Puzzles is built from them.
        PlayerService.Instance.Player.parent_categories.Clear();
        Assert.Contains("\"You have no puzzles yet: visit the store!\"", scene.Do("tap MyPuzzles"));
    }

    [Fact]
    public void BuyingAStoreSeasonMarksItOwnedAndGoesOnToItsEpisodes()
    {
        Scene scene = Game.Start();
        string seasons = scene.Do("tap Store", "tap Drama", "tap Harbor Lights");
        // The store lists every season of the title, owned or not, with each season's episode
        // count.
        Assert.Contains("\"2 Seasons Available!\"", seasons);
        Assert.Contains("\"Season 2 : 2 Episodes\"", seasons);
        Assert.Contains("\"Unlock Season?\"", scene.Do("tap Season 1"));
        string bought = scene.Do("tap Yes");
        Assert.Contains("<AlreadyOwnedObject>", bought);
        Assert.Contains("== PurchaseCompletePanel ==", bought);
        // The purchase spends the player's season pass, leaving the balance at 0.
        Assert.Equal(0, PlayerService.Instance.Player.player.balance.season_pass);

        // NotNowButton goes on to the bought season's episodes, none locked.
        string episodes = scene.Do("tap NotNowButton");
        Assert.Contains("[Harbor Lights S1 E2]", episodes);
        Assert.DoesNotContain("<LockObject>", episodes);
        // Only the text before the first indented line is checked, and it must end with the season
        // list's header.
        Assert.EndsWith("== PuzzleStoreSeasonListPanel ==", scene.Do("tap BackButton").Split("\n  ")[0]);
    }

    [Fact]
    public void StoreSeasonsBehindAProxysErrorPageListNoneAndHideTheProgressPanel()
    {
        Scene scene = Game.Start();
        string serverUrl = GameConfig.server_url;
        // The OS picks a free port for a listener that is stopped at once, and the proxy then
        // listens on that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        HttpListener proxy = new HttpListener();
        proxy.Prefixes.Add("http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/");
        probe.Stop();
        proxy.Start();
        // Every request gets 502 with an HTML page instead of JSON.
        Task.Run(() =>
        {
            while (proxy.IsListening)
            {
                HttpListenerResponse response = proxy.GetContext().Response;
                response.StatusCode = 502;
                response.Close(Encoding.UTF8.GetBytes("<html><body>Bad Gateway</body></html>"), false);
            }
        });
        // server_url is static and Game.Start sets it only for the first test, so the finally
        // block must restore it, or later tests would reach a stopped proxy.
        GameConfig.server_url = proxy.Prefixes.First();
        try
        {
            string seasons = scene.Do("tap Store", "tap Sci-Fi", "tap Nebula Drift");
            Assert.Contains("== PuzzleStoreSeasonListPanel ==", seasons);
            Assert.DoesNotContain("ProgressPanel", seasons);
        }
        finally
        {
            GameConfig.server_url = serverUrl;
            proxy.Stop();
        }
    }

    [Fact]
    public void BuyingALockedEpisodesSeasonUnlocksItThenNoPassOpensSeasonPasses()
    {
        Scene scene = Game.Start();
        scene.Do("tap MyPuzzles", "tap Sunny Side Diner", "tap Sunny Side Diner S1 E2");
        // Yes on the locked episode's prompt unlocks its season and spends the player's season
        // pass.
        Assert.DoesNotContain("<LockObject>", scene.Do("tap Yes"));

        // A second season purchase finds no pass, so the subscription panel opens offering to buy
        // passes but not to subscribe.
        string noPass = scene.Do("tap PuzzleStoreButton", "tap Harbor Lights", "tap Season 1", "tap Yes");
        Assert.Contains("== SubscriptionPanel ==", noPass);
        Assert.Contains("[BuySeasonPassesButton]", noPass);
        Assert.DoesNotContain("[SubscribeButton]", noPass);
    }

    [Fact]
    public void ServerRefusingThePurchaseShowsSomethingWentWrong()
    {
        Scene scene = Game.Start();
        // The season purchase goes to the server directly, bypassing the game, and must succeed,
        // so the server's record and the game's differ.
        string body = "{\"player_id\":\"" + PlayerService.Instance.Player.player.player_id + "\",\"season_id\":\"311\"}";
        new HttpClient().PostAsync(GameConfig.server_url + "purchase_season", new StringContent(body)).Result.EnsureSuccessStatusCode();

        // The server refuses the game's own purchase, so the error shows and the season stays
        // marked NonOwned.
        string refused = scene.Do("tap Store", "tap Drama", "tap Harbor Lights", "tap Season 1", "tap Yes");
        Assert.Contains("\"Something went wrong =(\"", refused);
        Assert.Contains("<NonOwnedObject>", refused);
    }

    [Fact]
    public void EscapeGoesBackOnlyWithoutPopUp()
    {
        Scene scene = Game.Start();
        scene.Do("tap Store", "tap Comedy");
        // Escape acts as Back from a store category.
        Assert.Contains("== PuzzleStorePanel ==", scene.Do("key escape"));
        // With the settings pop-up open, Escape leaves it open.
        Assert.Contains("== SettingPanel ==", scene.Do("tap SettingButton", "key escape"));
        // After Close, Escape goes back again, to the start-up panel.
        Assert.StartsWith("== StartUpPanel ==", scene.Do("tap Close", "key escape"));
    }

    [Fact]
    public void BySeasonPanelNamesTheTitleAndSeason()
    {
        Scene scene = Game.Start();
        // BySeason on an episode list opens a panel naming the title and its season, and
        // CloseButton removes it.
        string bySeason = scene.Do("tap MyPuzzles", "tap Sunny Side Diner", "tap BySeason");
        Assert.Contains("\"Sunny Side Diner Season 1\"", bySeason);
        Assert.DoesNotContain("BySeasonPanel", scene.Do("tap CloseButton"));
    }
}
