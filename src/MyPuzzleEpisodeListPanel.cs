/*
 * Shows the episodes of the season stored in PuzzleCategoryManager as a grid and routes taps on
 * them to play, resume or purchase. OnEnable starts DownloadEpisodesCoroutine, which fetches
 * episodes only when none are cached and then calls LoadEpisodes. LoadEpisodes builds one item per
 * episode through InitializeEpisodeList, and each item starts its own downloadXML coroutine to
 * draw a preview grid. A tap goes to OnEpisodeClick, which either starts the game or offers to buy
 * the season; the purchase callback finds the tapped item again through pendingEpisodeItem.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MyPuzzleEpisodeListPanel : MonoBehaviour
{
    #region Public

    public GridLayoutGroup gridLayout;
    public RectTransform scrollContent;
    public GameObject myPuzzleEpisodeItem;
    public Text subCategoryTitleText;
    public Text seasonTitleText;

    public Text resumeButtonText;
    public GameObject resumeButton;

    public GameObject homeButton;

    #endregion

    #region Private

    /// <summary>
    /// Item last passed to OnEpisodeClick, kept so OnPurchaseSeasonComplete can hide its lock once
    /// the season is owned. InitializeEpisodeList resets it to null for every item it builds, so
    /// rebuilding the list drops the old reference.
    /// </summary>
    private MyEpisodeListItem pendingEpisodeItem;

    #endregion

    #region Unity Methods

    /// <summary>
    /// Registers this panel as the one Escape acts on and sets up the resume and home buttons
    /// before the list loads asynchronously.
    /// </summary>
    void OnEnable()
    {

        UIManagerScript.Instance.backPanelName = gameObject.name;
        PuzzleManager.SetResumeEpisodeName(homeButton, resumeButton, resumeButtonText);
        homeButton.SetActive(true);

        StartCoroutine(DownloadEpisodesCoroutine());
    }

    void Update()
    {
        // Polled every frame because Input.GetKeyDown is true only in the frame the key goes down.
        Back();
    }

    #endregion

    #region Back method

    public void Back()
    {
        // Acts only when this panel is the registered back panel and isOpenPopUp() returns true,
        // so another active panel does not handle the same key press.
        if (Input.GetKeyDown(KeyCode.Escape) && gameObject.name == UIManagerScript.Instance.backPanelName
            && UIManagerScript.Instance.isOpenPopUp())
        {
            OnBackButtonClick();
        }
    }

    #endregion

    #region Hepler methods

    private void LoadEpisodes()
    {

        // Removes the previous items so reopening the panel does not stack duplicates.
        Helper.ClearOldListItems(gridLayout);

        var categoryDictID           = PuzzleCategoryManager.Instance.Category;
        var subCategoryDictID        = PuzzleCategoryManager.Instance.SubCategory;
        var seasonDictID             = PuzzleCategoryManager.Instance.Season;
        var subCategoryTitle         = PuzzleCategoryManager.Instance.GetSubCategoryTitle(subCategoryDictID);
        var seasonTitle              = PuzzleCategoryManager.Instance.GetSeasonTitle(seasonDictID);
        subCategoryTitleText.text    = subCategoryTitle;
        seasonTitleText.text         = seasonTitle;

        var episodes = CSharpSingleton<PuzzleCatalogService>.Instance.GetEpisodes(seasonDictID);
        if (episodes != null)
        {
            for (int i = 0; i < episodes.Count; i++)
            {
                var ep = episodes[i];
                InitializeEpisodeList(categoryDictID, subCategoryDictID, seasonDictID, ep.ID, i);
            }

            // Rounds up to whole rows of three: 7 episodes give (7 + 2) / 3 = 3 rows, and 6 give 8
            // / 3 = 2. When episodes is null the height is left unchanged.
            Helper.SetGridHeight(gridLayout, scrollContent, (episodes.Count + 2) / 3);
        }

        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    private void InitializeEpisodeList(string category, string subCategory, string seasonId, string episodeKey, int index)
    {

        pendingEpisodeItem = null;

        GameObject item    = Instantiate(myPuzzleEpisodeItem);
        var uiItem         = item.GetComponent<MyEpisodeListItem>();
        var episodeNameStr = PuzzleCategoryManager.Instance.GetEpisodeTitle(episodeKey);
        uiItem.Title.text  = episodeNameStr;

        // All three markers start hidden and the chain below turns on at most one, checked in the
        // order lock, complete, in progress; an episode with zero progress shows none.
        uiItem.CompleteObject.SetActive(false);
        uiItem.LockObject.SetActive(false);
        uiItem.ResumeObject.SetActive(false);

        // Locked only when no grant holds: season bought, active subscription, or the episode
        // listed in the player's puzzles. OnEpisodeClick decides access with IsEpisodeUnlocked
        // instead of the puzzles list.
        if (!CSharpSingleton<PlayerStoreService>.Instance.IsSeasonPurchased(seasonId)  && !CSharpSingleton<PlayerService>.Instance.Player.IsSubscribed && !CSharpSingleton<PlayerService>.Instance.Player.puzzles.Contains(episodeKey))
        {
            uiItem.LockObject.SetActive(true);
        }
        else if (PuzzleStateService.IsCompleted(episodeKey))
        {
            uiItem.CompleteObject.SetActive(true);
        }
        else if (PuzzleStateService.GetProgress(episodeKey) > 0)
        {
            uiItem.ResumeObject.SetActive(true);
            // Appends a percent sign to the progress value, so 40 becomes "40%".
            uiItem.ProgressText.text = PuzzleStateService.GetProgress(episodeKey) + "%";
        }

        var puzEpisode = CSharpSingleton<PuzzleCatalogService>.Instance.GetEpisode(episodeKey);
        // Fills the episode's Sequence into a localized episode-number pattern.
        uiItem.EpisodeNumberText.text = string.Format(Localize.GetWord("", "E0{0}"),puzEpisode.Sequence);
        item.name = episodeNameStr;
        item.SetActive(true);
        // Passing false keeps the prefab's local layout values instead of its world position, so
        // the GridLayoutGroup can place it.
        item.transform.SetParent(gridLayout.transform, false);
        item.transform.localScale = Vector3.one;

        // Every episode item shows the same season image as its thumbnail.
        string seasonThumbnailUrl = CSharpSingleton<PuzzleCatalogService>.Instance.GetSeason(seasonId).Season_img;
        LoadApiDataManager.Instance.DownloadImage(seasonThumbnailUrl, uiItem.Image);

        // Each item downloads and builds its own preview, independently of the other items.
        StartCoroutine(downloadXML(uiItem, episodeKey, uiItem.PuzzleGridObject));

        uiItem.Button.RemoveAllListeners();
        uiItem.Button.AddListener(() =>
        {
            // Taps are ignored while downloadXML is building this item's preview grid.
            if (uiItem.busy) return;

            OnEpisodeClick(category, subCategory, seasonId, episodeKey, uiItem);

        });
    }

    /// <summary>
    /// Downloads the episode's XML and builds its preview into myPuzzleGrid from the cached local
    /// file. A null response ends the coroutine without building anything, leaving busy false.
    /// </summary>
    private IEnumerator downloadXML(MyEpisodeListItem uiItem, string episodeKey, GameObject myPuzzleGrid)
    {
        var puzzle = CSharpSingleton<PuzzleCatalogService>.Instance.GetEpisode(episodeKey);
        var request = new DownloadRequest(puzzle.XMLUrl);
        yield return request.Send();
        if (request.Response == null)
        {
            yield break;
        }

        // busy brackets BuildGrid so the item's click listener skips taps during the build.
        uiItem.busy = true;
        _UI_GridGenerator.Instance.BuildGrid(request.Response.cacheInfo.GetLocalFilePath(), myPuzzleGrid);
        uiItem.busy = false;

    }

    #endregion

    #region Button methods

    /// <summary>
    /// Stores the chosen episode and item first, so both the game start and a later purchase
    /// callback can find them.
    /// </summary>
    public void OnEpisodeClick(string categoryKey, string subCategoryKey, string seasonKey, string EpisodeKey, MyEpisodeListItem uiItem = null)
    {

        AudioManager.Instance.PlayAudioClip("buttonpress");
        PuzzleCategoryManager.Instance.Episode = EpisodeKey;
        pendingEpisodeItem = uiItem;

        // Access comes from an owned season, a subscription or an unlocked episode; without any of
        // them, the purchase confirmation is shown.
        if (CSharpSingleton<PlayerStoreService>.Instance.IsSeasonPurchased(seasonKey)  || CSharpSingleton<PlayerService>.Instance.Player.IsSubscribed || CSharpSingleton<PlayerStoreService>.Instance.IsEpisodeUnlocked(EpisodeKey))
        {
            PuzzleCategoryManager.Instance.isPlayingTodaysPuzzle = false;

            // When the subscription is the only grant, the episode is unlocked for the subscriber
            // before play starts.
            if (!CSharpSingleton<PlayerStoreService>.Instance.IsSeasonPurchased(seasonKey) && CSharpSingleton<PlayerService>.Instance.Player.IsSubscribed && !CSharpSingleton<PlayerStoreService>.Instance.IsEpisodeUnlocked(EpisodeKey))
            {
                CSharpSingleton<PlayerStoreService>.Instance.SubscriberUnlockEpisode(CSharpSingleton<PuzzleCatalogService>.Instance.GetEpisode(EpisodeKey));
            }

            // A completed episode starts a new grid even if it was the last one played; only an
            // unfinished last-played episode resumes.
            if (PuzzleStateService.IsCompleted(EpisodeKey))
            {
                GameManagerScript.Instance.GenerateGrid(EpisodeKey, this.gameObject);
            }
            else if (EpisodeKey == PuzzleStateService.LastPlayedPuzzleId)
            {
                GameManagerScript.Instance.ResumeGame(EpisodeKey, this.gameObject);
            }
            else
            {
                GameManagerScript.Instance.GenerateGrid(EpisodeKey, this.gameObject);
            }
        }
        else
        {
            // The confirm callback spends a season pass when the balance is above zero; with none
            // left, it opens the subscription panel on its season-pass state.
            UIManagerScript.Instance.ShowConfirm(Localize.GetWord("purchase_season", "Unlock Season?"), () => {
                UIManagerScript.Instance.CloseAlertPanel();

                var season = CSharpSingleton<PuzzleCatalogService>.Instance.GetSeason(seasonKey);
                if (CSharpSingleton<PlayerService>.Instance.Player.player.balance.season_pass > 0)
                {
                    UIManagerScript.Instance.ShowAlertProcessing();
                    CSharpSingleton<PlayerStoreService>.Instance.PurchaseSeason(categoryKey, season, OnPurchaseSeasonComplete);
                }
                else
                {
                    UIManagerScript.Instance.subscriptionPanel.SetCurrentState(SubscriptionPanel.State.SeasonPasses);
                    UIManagerScript.Instance.IsEnableSubscriptionPanel = true;
                }

            });
        }
    }

    /// <summary>
    /// Handles the PurchaseSeason reply. On success, the pending item's lock is hidden if the
    /// returned season is now owned or the player is subscribed, and the processing alert is
    /// closed. A non-empty Error shows a localized error alert. The two checks are independent, so
    /// a reply with both runs both.
    /// </summary>
    private void OnPurchaseSeasonComplete(BaseAPI callbackData)
    {
        string alertMsg = null;

        if (callbackData.Success)
        {
            ConsoleLog.LogError("APIPurchaseSeason Success");
            var purchaseSeasonApiObj = callbackData as APIPurchaseSeason;
            var purchasedSeasonStrId = purchaseSeasonApiObj.Response.purchased_season;

            if (CSharpSingleton<PlayerStoreService>.Instance.IsSeasonPurchased(purchasedSeasonStrId)  || CSharpSingleton<PlayerService>.Instance.Player.IsSubscribed)
            {
                pendingEpisodeItem.LockObject.SetActive(false);
            }

            UIManagerScript.Instance.CloseAlertPanel();
        }

        if (!string.IsNullOrEmpty(callbackData.Error))
        {
            ConsoleLog.LogError("APIPurchaseSeason Error: " + callbackData.Error);
            alertMsg = Localize.GetWord("purchase_season_complete_error", "Something went wrong =(");
            UIManagerScript.Instance.ShowAlert(alertMsg);
        }
    }

    public void OnBackButtonClick()
    {
        // Turns the progress panel on; this method never turns it off again.
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }

        AudioManager.Instance.PlayAudioClip("buttonpress");
        UIManagerScript.Instance.IsEnablePuzzleEpisodeListPanel = false;

        UIManagerScript.Instance.BackToPrevious();
    }

    public void OnSettingButtonClick()
    {
        AudioManager.Instance.PlayAudioClip("buttonpress");
        UIManagerScript.Instance.IsEnableSettingPanel = true;
    }

    public void OnPuzzleStoreButtonClick()
    {
        AudioManager.Instance.PlayAudioClip("buttonpress");
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }

        // Opens the store on the first catalog category, so Categories must hold at least one
        // entry.
        PuzzleCategoryManager.Instance.Category = CSharpSingleton<PuzzleCatalogService>.Instance.Categories[0].CategoryID;

        UIManagerScript.Instance.IsEnablePuzzleEpisodeListPanel = false;
        UIManagerScript.Instance.IsEnablePuzzleStoreCategoryPanel = true;
        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    public void OnHomeButtonClick()
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }
        AudioManager.Instance.PlayAudioClip("buttonpress");
        UIManagerScript.Instance.IsEnableStartUpPanel = true;
        UIManagerScript.Instance.IsEnablePuzzleEpisodeListPanel = false;
        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    public void OnResumeButtonClick()
    {
        AudioManager.Instance.PlayAudioClip("buttonpress");

        // Resumes the last played puzzle, whichever season this panel shows.
        GameManagerScript.Instance.ResumeGame(PuzzleStateService.LastPlayedPuzzleId, this.gameObject);
    }

    #endregion

    #region Coroutine

    /// <summary>
    /// Fetches the season only when GetEpisodes returns null or an empty list; otherwise it builds
    /// straight from the cached episodes.
    /// </summary>
    private IEnumerator DownloadEpisodesCoroutine()
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }

        var ep = CSharpSingleton<PuzzleCatalogService>.Instance.GetEpisodes(PuzzleCategoryManager.Instance.Season);
        if (ep == null || ep.Count == 0)
        {
            yield return StartCoroutine(CSharpSingleton<PuzzleCatalogService>.Instance.FetchSeasonEpisodes(PuzzleCategoryManager.Instance.Season));
        }

        LoadEpisodes();
        AudioManager.Instance.PlayAudioClip("swoosh");
        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    #endregion
}
