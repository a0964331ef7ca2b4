/*
 * Plays scripted taps through Scene and checks both the screen text and what actions print. The
 * tests cover Facebook login, likes, sharing and hint or brag posts, store purchases driven by
 * AppStore.paid, and prices. They also check that sound switches survive a restart on the same
 * device, that the advance button darkens and plays a sound when pressed, and that the loading
 * spinner turns. Singletons such as PlayerService.Instance and AudioManager.Instance are read
 * directly after the taps to confirm the resulting state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreAndSocialTests
{
    [Fact]
    public void FacebookLoginFetchesTheProfileAndShowsLoginAs()
    {
        Scene scene = Game.Start();
        string settings = scene.Do("tap Settings", "tap FacebookLogin");
        // The profile name is expected to be the current OS user name.
        Assert.Contains("\"Login as: " + System.Environment.UserName + "\"", settings);
        Assert.Contains("[ChangeAccount]", settings);
        Assert.DoesNotContain("[FacebookLogin]", settings);
        Assert.DoesNotContain("ProgressPanel", settings);
        // Printed returns output from the action, not the panel text, so the like status and the
        // share text are checked there.
        Assert.Contains("Status: Current user does not like union assets", scene.Printed("tap CheckLike"));
        Assert.Contains("Facebook share: This is my text to share [image 1080x1920]", scene.Printed("tap ShareScreenshot"));
    }

    [Fact]
    public void AskingAFriendPostsTheHintAndBraggingPostsTheEpisode()
    {
        Scene scene = Game.Start();
        scene.Do("tap Settings", "tap FacebookLogin", "tap Close", "tap MyPuzzles", "tap Sunny Side Diner", "tap Sunny Side Diner S1 E1");
        string hint = scene.Printed("tap HintButton", "tap AskFriendAskButton");
        Assert.Contains("This clue stumped me: \"1. Sunny Side Diner's daily special, served in a bowl\"", hint);
        Assert.Contains("similar to: \"Sunny Side Diner\", Season 1 - Episode 1", hint);
        Assert.Contains(GameConfig.facebook_post_image_path + "blank.png", hint);

        // After these letter taps, BragOnFacebook is expected to print the player's name with the
        // series title.
        scene.Do("tap CloseButton", "tap S", "tap O", "tap U", "tap P", "tap T", "tap I", "tap P", "tap S", "tap A", "tap L", "tap I", "tap E");
        Assert.Contains(System.Environment.UserName + " just crushed this Sunny Side Diner puzzle!", scene.Printed("tap BragOnFacebook"));
    }

    [Fact]
    public void LoggingInAfterBuyingASeasonGoesOnToItsEpisodes()
    {
        Scene scene = Game.Start();
        scene.Do("tap Store", "tap Drama", "tap Harbor Lights", "tap Season 1", "tap Yes");
        // Logging in right after a season purchase should lead to that season's episode list
        // rather than stay on the completion panel.
        string episodes = scene.Do("tap FacebookLoginButton");
        Assert.True(SPFacebook.instance.IsLoggedIn);
        Assert.Contains("[Harbor Lights S1 E1]", episodes);
        Assert.DoesNotContain("PurchaseCompletePanel", episodes);
    }

    [Fact]
    public void UnpaidSeasonPassesFailAndChangeNothing()
    {
        Scene scene = Game.Start();
        // AppStore.paid is left unset here, so the purchase is expected to be declined.
        string warning = scene.Do("tap Store", "tap SeasonPass", "tap BuySeasonPassesButton");
        Assert.Contains("== PurchaseWarningPanel ==", warning);
        Assert.Contains("\"Purchase failed: Payment declined\"", scene.Do("tap NoButton"));
        // 1 is the starting pass balance, so it confirms that a declined purchase credits nothing.
        Assert.Equal(1, PlayerService.Instance.Player.player.balance.season_pass);
    }

    [Fact]
    public void PaidSeasonPassesAreCreditedAndTheirTicketsFly()
    {
        Scene scene = Game.Start();
        scene.Do("tap Settings", "tap FacebookLogin", "tap Close", "tap Store", "tap SeasonPass");
        // Payment is switched on only after navigating, so that only the buy tap is paid.
        AppStore.paid = true;
        string complete = scene.Do("tap BuySeasonPassesButton");
        Assert.Contains("\"You've just purchased \\n 3 Season Passes\"", complete);
        Assert.DoesNotContain("SubscriptionPanel", complete);
        // The player starts with 1 pass and buys 3, so 1 + 3 = 4, which the balance text also
        // shows.
        Assert.Equal(4, PlayerService.Instance.Player.player.balance.season_pass);
        Assert.Equal("StopFly", scene.Find("IconPassAnimation").GetComponent<Animator>().state);
        Assert.Equal("4", UiEffectsCanvasManager.Instance.passesBalanceText.text);
        Assert.Equal("season_passes_icon", scene.Find("PassesImage").GetComponent<Image>().sprite.name);
        scene.Do("tap Close");
        Assert.Equal(0, UiEffectsCanvasManager.Instance.AlphaGreenObject);
    }

    [Fact]
    public void PaidSubscriptionChangesTheHintPanel()
    {
        Scene scene = Game.Start();
        scene.Do("tap MyPuzzles", "tap Sunny Side Diner", "tap Sunny Side Diner S1 E1", "tap HintButton", "tap SubscribeButton");
        AppStore.paid = true;
        // The first SubscribeButton tap happens while unpaid, and only this second tap, after paid
        // is set, is expected to subscribe.
        scene.Do("tap SubscribeButton", "tap NoButton");
        Assert.True(PlayerService.Instance.Player.IsSubscribed);
        string hints = scene.Do("tap HintButton");
        Assert.Contains("\"Place 1 Tile!\"", hints);
        Assert.Contains("<SubscribedIconObject>", hints);
    }

    [Fact]
    public void PricesComeFromTheStore()
    {
        Scene scene = Game.Start();
        string offers = scene.Do("tap Store", "tap SeasonPass");
        // Each button line is followed by its price on the next line, indented four spaces.
        Assert.Contains("[BuySeasonPassesButton]\n    \"$4.99\"", offers);
        Assert.Contains("[SubscribeButton]\n    \"$2.99\"", offers);
    }

    [Fact]
    public void SoundSwitchesAreKeptAndSilenceTheClips()
    {
        string device = Game.NewDevice();
        Scene scene = Game.Start(device);
        Assert.True(AudioManager.Instance.MusicSource.isPlaying);
        Assert.Equal("menuloop", AudioManager.Instance.MusicSource.clip.name);
        // SoundSwitch and MusicSwitch are both turned off before closing settings.
        scene.Do("tap Settings", "tap SoundSwitch", "tap MusicSwitch", "tap Close");
        Assert.False(AudioManager.Instance.MusicSource.isPlaying);

        // A new start on the same device should keep both switches off, play no one-shot clips on
        // the Store tap, and start no music.
        Game.Start(device).Do("tap Store");
        Assert.False(AudioManager.Instance.IsSound);
        Assert.Empty(AudioManager.Instance.AudioSource.playedOneShots);
        Assert.False(AudioManager.Instance.MusicSource.isPlaying);
    }

    [Fact]
    public void AdvanceButtonDarkensOnPressAndBuysItsSeasonWithAPassThatStaysOwnedAfterARestart()
    {
        string device = Game.NewDevice();
        Scene scene = Game.Start(device);
        AdvanceButtonFunctions button = scene.Find("NewSeason").GetComponent<AdvanceButtonFunctions>();
        button.OnPointerDown(new PointerEventData());
        // Pressing the button turns its Label black, and releasing it turns the Label white again
        // and plays the buttonpress clip.
        Assert.Equal(Color.black, scene.Find("Label").GetComponent<Text>().color);
        button.OnPointerUp(new PointerEventData());
        Assert.Equal(Color.white, scene.Find("Label").GetComponent<Text>().color);
        Assert.Equal("buttonpress", AudioManager.Instance.AudioSource.playedOneShots.Last().name);

        Assert.Contains("\"Harbor Lights Season 2 is yours!\"", scene.Do("tap NewSeason"));
        // Quitting should return null and leave no exception recorded, so that the restart below
        // reads what was saved.
        Assert.Null(scene.Run("quit"));
        Assert.Null(Engine.lastException);
        string restarted = Game.Start(device).Show();
        Assert.Contains("\"Harbor Lights Season 2 is yours!\"", restarted);
        // The owned season must not be offered again as new after the restart.
        Assert.DoesNotContain("New: Harbor Lights", restarted);
    }

    [Fact]
    public void AdvanceButtonOffersSeasonPassesToAPlayerWithNone()
    {
        Scene scene = Game.Start();
        // Season 1 uses up the single starting pass, so NewSeason then offers passes to buy, not a
        // subscription.
        scene.Do("tap Store", "tap Drama", "tap Harbor Lights", "tap Season 1", "tap Yes", "tap HomeButton");
        string offer = scene.Do("tap NewSeason");
        Assert.Contains("[BuySeasonPassesButton]", offer);
        Assert.DoesNotContain("[SubscribeButton]", offer);
        Assert.Contains("\"New: Harbor Lights Season 2\"", offer);
    }

    [Fact]
    public void SpinnerTurnsWhileLoading()
    {
        Scene scene = Game.Start();
        UIManagerScript.Instance.IsEnableProgressPanel = true;
        float angle = scene.Find("Spinner").transform.eulerAngles.z;
        Engine.Frame();
        // The spinner is expected to turn 180 degrees per second, so one frame adds 180 ×
        // FrameTime, compared to 3 decimal places.
        Assert.Equal(angle + 180 * Engine.FrameTime, scene.Find("Spinner").transform.eulerAngles.z, 3);
    }
}
