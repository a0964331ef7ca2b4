/*
 * Lists the seasons of the chosen subcategory and lets the player open or buy them. On enable,
 * LoadSeasons fetches the seasons, starts episode fetches, and builds one StoreSeasonItem per
 * season with its episode count, owned state and image. The subscription button shows only for
 * non-subscribers and is refreshed, with a reload, when player data changes. Clicking an owned
 * season opens its episodes in the season list panel. Otherwise a confirm dialog either spends a
 * season pass through PlayerStoreService or opens the subscription panel. pendingPurchaseItem
 * carries the clicked item to OnPurchaseSeasonComplete, which marks it owned and may go through
 * the purchase complete panel first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;


public class PuzzleStoreSeasonPanel : MonoBehaviour
{
    public GridLayoutGroup gridLayout;
    public RectTransform scrollContent;
    public GameObject storeSeasonItem;
    public Text categoryTitleText;
    public Text subCategoryTitleText;

    public Text resumeButtonText;
    public GameObject resumeButton;
    public GameObject homeButton;
    public Text TotalSeasonText;

    [SerializeField] 
    private GameObject subscriptionButtonObject;
    [SerializeField]
    private GameObject footerDummyObject;
    
    /// <summary>
    /// The item whose purchase is in flight; it is reset while the list is built and set on click,
    /// so the purchase callback can switch it to owned.
    /// </summary>
    private StoreSeasonItem pendingPurchaseItem;

    void OnEnable()
    {
        UIManagerScript.Instance.backPanelName = gameObject.name;

        StartCoroutine(LoadSeasons());
        
        PuzzleManager.SetResumeEpisodeName (homeButton, resumeButton, resumeButtonText);

        // Removing the handler before adding it keeps a single subscription, however often the
        // panel is enabled.
        PlayerService.Instance.OnPlayerDataChanged -= OnPlayerDataChanged;
        PlayerService.Instance.OnPlayerDataChanged += OnPlayerDataChanged;

        // Subscribers see a footer placeholder in place of the subscription button.
        if (PlayerService.Instance.Player.IsSubscribed)
        {
            subscriptionButtonObject.SetActive(false);
            footerDummyObject.SetActive(true);
        }
        else
        {
            subscriptionButtonObject.SetActive(true);
            footerDummyObject.SetActive(false);
        }
    }

    private void OnPlayerDataChanged()
    {
        // Becoming subscribed rebuilds the list so that every season shows as owned; losing the
        // subscription only swaps the footer.
        if (PlayerService.Instance.Player.IsSubscribed)
        {
            subscriptionButtonObject.SetActive(false);
            footerDummyObject.SetActive(true);
            StartCoroutine(LoadSeasons());
        }
        else
        {
            subscriptionButtonObject.SetActive(true);
            footerDummyObject.SetActive(false);
        }
    }

    void Update()
    {
        Back();
    }

    public void Back()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && this.gameObject.name == UIManagerScript.Instance.backPanelName && UIManagerScript.Instance.isOpenPopUp())
        {
            OnBackButtonClick();
        }
    }

    private IEnumerator LoadSeasons()
    {
        // Waits for the season list fetch to finish. The per-season episode fetches below are not
        // awaited and may still be running when the items are built.
        yield return StartCoroutine(PuzzleCatalogService.Instance.FetchTitleSeasons(PuzzleCategoryManager.Instance.SubCategory));

        var seasons = PuzzleCatalogService.Instance.GetSeasons(PuzzleCategoryManager.Instance.SubCategory);
        
        if (seasons != null)
        {
            foreach (var season in seasons)
            {
                StartCoroutine(PuzzleCatalogService.Instance.FetchSeasonEpisodes(season.SeasonID));
            }
        }
        
        // Turns off the progress panel that the store navigation handlers switch on before
        // changing panels.
        UIManagerScript.Instance.IsEnableProgressPanel = false;
        Helper.ClearOldListItems(gridLayout);

        var category = PuzzleCategoryManager.Instance.Category;
        var subCategory = PuzzleCategoryManager.Instance.SubCategory;

        categoryTitleText.text = PuzzleCategoryManager.Instance.GetCategoryTitle(category);
        subCategoryTitleText.text = PuzzleCategoryManager.Instance.GetSubCategoryTitle(subCategory);
        // Stays empty when there are no seasons, because the count headline is set only for a
        // non-empty list.
        TotalSeasonText.text = string.Empty;

        if (seasons != null && seasons.Count > 0)
        {
            TotalSeasonText.text = GetSeasonTitleText(seasons.Count);

            foreach (var season in seasons)
            {
                InitializeSeasonList(category, subCategory, season.SeasonID);
            }
        }
        
        Helper.SetGridHeight(gridLayout, scrollContent, -1);
        AudioManager.Instance.PlayAudioClip("swoosh");
        
    }

    private string GetSeasonTitleText(int seasonAmount)
    {
        var seasonTextInLocalized = Localize.GetWord("season_toptext", "{0} {1} Available!");

        var seasonTitle = string.Empty;
        
        // With the default texts, 3 gives "3 Seasons Available!" and 1 gives "1 Season
        // Available!". A count of 0 would leave the word empty, but the caller only passes counts
        // above zero.
        if (seasonAmount > 1)
        {
            seasonTitle = Localize.GetWord("seasons_text", "Seasons");
        }
        else if (seasonAmount == 1)
        {
            seasonTitle = Localize.GetWord("season_text", "Season");
        }

        return string.Format(seasonTextInLocalized, seasonAmount, seasonTitle);
    }

    void InitializeSeasonList(string categoryKey, string subCategoryKey, string seasonKey)
    {
        pendingPurchaseItem = null;
        var seasonTitle = PuzzleCategoryManager.Instance.GetSeasonTitle(seasonKey);

        var seasonData = PuzzleCatalogService.Instance.GetSeason(seasonKey);
        
        // Clones the storeSeasonItem template, activates it and parents it to the grid; passing
        // false keeps its local layout rather than its world position.
        var instance = Instantiate(storeSeasonItem);
        instance.name = seasonTitle;
        instance.SetActive(true);
        instance.transform.SetParent(gridLayout.transform, false);
        instance.transform.localScale = Vector3.one;

        var uiItem = instance.GetComponent<StoreSeasonItem>();

        uiItem.LoadingObject.SetActive(true);
        // Each item gets two click listeners, in order: the analytics event with the season title,
        // then the open-or-buy handler.
        uiItem.Button.RemoveAllListeners();
        uiItem.Button.AddListener(() => { OnSeasonItemClickAnalyticsListener(seasonTitle); });

        // With a Sequence the text reads, for example, "Season 2 : 10 Episodes"; without one it
        // shows only the episode count.
        if (!string.IsNullOrEmpty(seasonData.Sequence))
        {
            uiItem.SeasonInfoText.text = string.Format(
                Localize.GetWord("season_non_owned_text", "Season {0} : {1} Episodes"), seasonData.Sequence,
                seasonData.Episode_count);
        }
        else
        {
            uiItem.SeasonInfoText.text = string.Format(
                Localize.GetWord("season_non_owned_no_season", "{0} Episodes"), seasonData.Episode_count);            
        }

        // A season counts as owned if it was bought on its own or if the player is subscribed.
        if (PlayerStoreService.Instance.IsSeasonPurchased(seasonKey) || PlayerService.Instance.Player.IsSubscribed)
        {
            uiItem.AlreadyOwnedObject.SetActive(true);
            uiItem.NonOwnedObject.SetActive(false);
        }
        else
        {
            uiItem.NonOwnedObject.SetActive(true);
            uiItem.AlreadyOwnedObject.SetActive(false);
        }
        
        uiItem.Button.AddListener(() => { OnStoreSeasonClick(uiItem, categoryKey, subCategoryKey, seasonKey); });
        uiItem.NewestImageObject.SetActive(false);

        // The loading indicator stays on until the image download calls this back.
        Action loadedtexture = delegate {
       	 uiItem.LoadingObject.SetActive (false);
        };
        
        var SeasonImageURL = PuzzleCatalogService.Instance.GetSeason(seasonKey).Season_img;
        LoadApiDataManager.Instance.DownloadImage (SeasonImageURL, uiItem.SeasonImage, loadedtexture);
    }

    public void OnStoreSeasonClick(StoreSeasonItem uiItem, string category, string subCategory, string seasonKey)
    {
        // Stored before the ownership check, so a purchase started below updates this item.
        pendingPurchaseItem = uiItem;
        
        AudioManager.Instance.PlayAudioClip("buttonpress");

        // Owned seasons skip the confirm dialog and open directly.
        if (PlayerStoreService.Instance.IsSeasonPurchased(seasonKey) || PlayerService.Instance.Player.IsSubscribed)
        {
            ShowEpisodes(category, subCategory, seasonKey);
            return;
        }

        UIManagerScript.Instance.ShowConfirm(Localize.GetWord("purchase_season", "Unlock Season?"),
            () =>
            {
                // Runs only when the player confirms, and closes the dialog before buying or
                // opening the store.
                UIManagerScript.Instance.CloseAlertPanel();

                // With a positive pass balance, a processing alert shows until
                // OnPurchaseSeasonComplete runs; with no passes, the subscription panel opens on
                // its season pass tab.
                var seasonData = PuzzleCatalogService.Instance.GetSeason(seasonKey);

                //Get season pass count in Player Data
                if (PlayerService.Instance.Player.player.balance.season_pass > 0)
                {
                    UIManagerScript.Instance.ShowAlertProcessing();
                    PlayerStoreService.Instance.PurchaseSeason(
                        category, seasonData, OnPurchaseSeasonComplete);
                }
                else
                {
                    UIManagerScript.Instance.subscriptionPanel.SetCurrentState(SubscriptionPanel.State.SeasonPasses);
                    UIManagerScript.Instance.IsEnableSubscriptionPanel = true;
                }
            });
    }

    private void ShowEpisodes(string category, string subCategory, string seasonKey)
    {
        // Hides this panel, hands the keys to the season list panel's OnSeasonClick, then calls
        // PutToBack on this object.
        UIManagerScript.Instance.IsEnablePuzzleStoreSeasonListPanel = false;
        UIManagerScript.Instance.puzzleSeasonList.GetComponent<MyPuzzleSeasonListPanel>()
            .OnSeasonClick(category, subCategory, seasonKey);
        UIManagerScript.Instance.PutToBack(gameObject);
    }

    public void OnSeasonItemClickAnalyticsListener(string seasonName)
    {
        ConsoleLog.Log(seasonName);
        UnityAnalyticManagerScript.Instance.SetAnalyticCustomEvent(seasonName);
    }

    void OnPurchaseSeasonComplete(BaseAPI callbackData)
    {
        string _message = null;

        if (callbackData.Success)
        {
            ConsoleLog.Log("APIPurchaseSeason Success");
            // On success the data is an APIPurchaseSeason. The category and subcategory ids come
            // from the request parameters and the season from the response, not from the clicked
            // item.
            var data = callbackData as APIPurchaseSeason;
            var categoryId = data.Parameter.category_id;
            var subCategoryId = data.Parameter.subcategory_id;
            var seasonId = data.Response.purchased_season;

            // Checks ownership again against the store before the pending item is marked as owned.
            if (PlayerStoreService.Instance.IsSeasonPurchased(seasonId) ||
                PlayerService.Instance.Player.IsSubscribed)
            {
                pendingPurchaseItem.AlreadyOwnedObject.SetActive(true);
                pendingPurchaseItem.NonOwnedObject.SetActive(false);
            }

            UIManagerScript.Instance.CloseAlertPanel();

            // Players not logged in to Facebook first see the purchase complete panel, which runs
            // the stored callback to open the episodes on login or Not now.
            if (!SA_Singleton<SPFacebook>.instance.IsLoggedIn)
            {
                PurchaseCompletePanelScript.callback = () => { ShowEpisodes(categoryId, subCategoryId, seasonId); };
                UIManagerScript.Instance.IsEnablePurchaseCompletePanel = true;
            }
            else
            {
                ShowEpisodes(categoryId, subCategoryId, seasonId);
            }
        }
        // Checked separately from Success, so any non-empty Error shows the alert.
        if (!string.IsNullOrEmpty(callbackData.Error))
        {
            ConsoleLog.LogError("APIPurchaseSeason Error: " + callbackData.Error);
            _message = Localize.GetWord("purchase_season_complete_error", "Something went wrong =(");
            UIManagerScript.Instance.ShowAlert(_message);
        }
    }


    public void OnBackButtonClick()
    {
        // Back returns to the category panel and leaves the progress panel switched on.
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }
        UIManagerScript.Instance.IsEnablePuzzleStoreCategoryPanel = true;
        UIManagerScript.Instance.IsEnablePuzzleStoreSeasonListPanel = false;
        AudioManager.Instance.PlayAudioClip("buttonpress");
    }

    public void OnSettingButtonClick()
    {
        UIManagerScript.Instance.IsEnableSettingPanel = true;
        AudioManager.Instance.PlayAudioClip("buttonpress");
    }

    public void OnMyPuzzleButtonClick()
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }
        UIManagerScript.Instance.IsEnablePuzzleStoreSeasonListPanel = false;
        UIManagerScript.Instance.IsEnableMyPuzzlePanel = true;
        AudioManager.Instance.PlayAudioClip("buttonpress");

        UnityAnalyticManagerScript.Instance.SetAnalyticCustomEvent
            ("People tap my puzzles from store area.");
    }

    public void OnSubscriptionButtonClick()
    {
        // Opens the subscription panel on its subscription tab, not on the season pass tab chosen
        // when a purchase finds no passes.
        UIManagerScript.Instance.subscriptionPanel.SetCurrentState(SubscriptionPanel.State.Subscription);
        UIManagerScript.Instance.IsEnableSubscriptionPanel = true;
    }

    public void OnHomeButtonClick()
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }
        // Ends with the progress panel off once the start-up panel is shown.
        UIManagerScript.Instance.IsEnableStartUpPanel = true;
        UIManagerScript.Instance.IsEnablePuzzleStoreSeasonListPanel = false;
        AudioManager.Instance.PlayAudioClip("buttonpress");
        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    public void OnResumeButtonClick()
    {
        GameManagerScript.Instance.ResumeGame(PuzzleStateService.LastPlayedPuzzleId, this.gameObject);
        AudioManager.Instance.PlayAudioClip("buttonpress");
    }
}
