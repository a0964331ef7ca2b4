/*
 * Lists the seasons of the sub-category stored in PuzzleCategoryManager and opens the episode list
 * for the chosen one. OnEnable starts OnEnableCoroutine, which waits for FetchTitleSeasons and
 * then runs LoadSeasones. With exactly one season, LoadSeasones skips the list, stores that season
 * and goes straight to the episode list; otherwise it lists only seasons the player owns. Both
 * paths end in LoadSeasonEpisodes, which fetches the season's episodes, then enables the episode
 * list panel and disables this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Purchasing;


public class MyPuzzleSeasonListPanel : MonoBehaviour
{
    #region Public

    public GridLayoutGroup gridLayout;
    public RectTransform scrollContent;
    public GameObject myPuzzleSeasonItem;
    public Text seasonTitleText;

    public Text resumeButtonText;
    public GameObject resumeButton;
    public GameObject homeButton;

    #endregion

    #region Unity Methods

    void OnEnable()
    {
        StartCoroutine(OnEnableCoroutine());
    }

    private IEnumerator OnEnableCoroutine()
    {
        // Registered before the wait, so Escape reaches this panel while seasons are still
        // loading.
        UIManagerScript.Instance.backPanelName = gameObject.name;

        // Reads SubCategory, so the caller must set it before enabling this panel, as
        // MyPuzzlePanelScript.OnSubCategoryClick does.
        yield return CSharpSingleton<PuzzleCatalogService>.Instance.FetchTitleSeasons(PuzzleCategoryManager.Instance.SubCategory);
        LoadSeasones();

        // The resume and home buttons are set up only after the seasons are loaded.
        PuzzleManager.SetResumeEpisodeName(homeButton, resumeButton, resumeButtonText);
        homeButton.SetActive(true);
    }

    void Update()
    {
        Back();
    }

    #endregion

    #region Back method

    public void Back()
    {
        // Acts only when this panel is the registered back panel and isOpenPopUp() returns true.
        if (Input.GetKeyDown(KeyCode.Escape) && gameObject.name == UIManagerScript.Instance.backPanelName
            && UIManagerScript.Instance.isOpenPopUp())
        {
            OnBackButtonClick();
        }
    }

    #endregion

    #region Hepler methods
    private void LoadSeasones()
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }

        Helper.ClearOldListItems(gridLayout);

        var categoryDictID        = PuzzleCategoryManager.Instance.Category;
        var subCategoryDictID     = PuzzleCategoryManager.Instance.SubCategory;
        // The header shows the category title, not a season title.
        var categoryTitle         = PuzzleCategoryManager.Instance.GetCategoryTitle(categoryDictID);
        seasonTitleText.text      = categoryTitle;


        var seasonItems = CSharpSingleton<PuzzleCatalogService>.Instance.GetSeasons(subCategoryDictID);
        // With one season, no ownership check is made and no item is built. The episode list opens
        // directly, and the early return skips the swoosh and leaves the progress panel on.
        if (seasonItems != null && seasonItems.Count == 1)
        {
            var season     = seasonItems[0];

            PuzzleCategoryManager.Instance.Season = season.SeasonID;

            StartCoroutine(LoadSeasonEpisodes(season.SeasonID));
            UIManagerScript.Instance.PutToBack(UIManagerScript.Instance.MyPuzzlePanel);
            return;
        }
        else if (seasonItems != null && seasonItems.Count > 0)
        {
            for (var idx = 0; idx < seasonItems.Count; idx++)
            {
                var season = seasonItems[idx];

                // Lists a season only if it is in the player's parent_seasons or purchased, so the
                // grid can end up empty.
                if (CSharpSingleton<PlayerService>.Instance.Player.parent_seasons.Contains(season.SeasonID) || CSharpSingleton<PlayerStoreService>.Instance.IsSeasonPurchased(season.SeasonID))
                {
                    InitializeSeasonesList(categoryDictID, subCategoryDictID, season.SeasonID, index: idx);
                }
            }
        }

        Helper.SetGridHeight(gridLayout, scrollContent);
        AudioManager.Instance.PlayAudioClip("swoosh");
        UIManagerScript.Instance.IsEnableProgressPanel = false;
        UIManagerScript.Instance.PutToBack(this.gameObject);
    }

    private void InitializeSeasonesList(string category, string subCategory, string seasonId, int index)
    {
        var seasonText               = PuzzleCategoryManager.Instance.GetSeasonTitle(seasonId);
        var season                   = CSharpSingleton<PuzzleCatalogService>.Instance.GetSeason(seasonId);

        GameObject items = Instantiate(myPuzzleSeasonItem);
        items.name = seasonText;
        items.SetActive(true);
        items.transform.SetParent(gridLayout.transform, false);
        items.transform.localScale = Vector3.one;

        MyPuzzleSeasonListItem seasonListItemUI = items.GetComponent<MyPuzzleSeasonListItem>();
        // Shows the label only for a non-empty Sequence, so "2" becomes "Season 2" with the
        // default pattern; otherwise the background is hidden and the text cleared.
        if (!string.IsNullOrEmpty(season.Sequence))
        {
            seasonListItemUI.seasonTitleBg.SetActive(true);
            seasonListItemUI.SeasonNameText.text = string.Format(Localize.GetWord("season_title", "Season {0}"), season.Sequence);
        }
        else
        {
            seasonListItemUI.seasonTitleBg.SetActive(false);
            seasonListItemUI.SeasonNameText.text = string.Empty;
        }
        // The loading indicator stays on until DownloadImage calls onComplete.
        seasonListItemUI.LoadingObject.SetActive(true);

        System.Action onComplete = () =>
        {
            seasonListItemUI.LoadingObject.SetActive(false);
        };

        string seasonThumbnailUrl = CSharpSingleton<PuzzleCatalogService>.Instance.GetSeason(seasonId).Season_img;
        LoadApiDataManager.Instance.DownloadImage(seasonThumbnailUrl, seasonListItemUI.SeasonImage, onComplete);

        seasonListItemUI.Button.onClick.RemoveAllListeners();
        seasonListItemUI.Button.onClick.AddListener(() =>
        {
            OnSeasonClick(category, subCategory, seasonId);
        });
    }

    #endregion

    #region Button methods

    public void OnSeasonClick( string category, string subCategory, string seasonKey)
    {
        AudioManager.Instance.PlayAudioClip("buttonpress");

        // Turned on without the usual check, since it is only ever set to true here.
        UIManagerScript.Instance.IsEnableProgressPanel = true;

        PuzzleCategoryManager.Instance.Category     = category;
        PuzzleCategoryManager.Instance.SubCategory  = subCategory;
        PuzzleCategoryManager.Instance.Season       = seasonKey;

        // Hosted on UIManagerScript because LoadSeasonEpisodes disables this panel, and Unity
        // stops a MonoBehaviour's coroutines when its GameObject is deactivated.
        UIManagerScript.Instance.StartCoroutine(LoadSeasonEpisodes(seasonKey));
    }

    public void OnBackButtonClick()
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }
        // The progress panel is left on; MyPuzzlePanelScript's load coroutine turns it off after
        // rebuilding its grid.
        UIManagerScript.Instance.IsEnableMyPuzzlePanel  = true;
        UIManagerScript.Instance.IsEnablePuzzleSeasonList = false;
        AudioManager.Instance.PlayAudioClip("buttonpress");
    }

    public void OnSettingButtonClick()
    {
        UIManagerScript.Instance.IsEnableSettingPanel = true;
        AudioManager.Instance.PlayAudioClip("buttonpress");

    }

    public void OnPuzzleStoreButtonClick()
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }

        AudioManager.Instance.PlayAudioClip("buttonpress");
        // Requires at least one entry in Categories.
        PuzzleCategoryManager.Instance.Category = CSharpSingleton<PuzzleCatalogService>.Instance.Categories[0].CategoryID;
        UIManagerScript.Instance.IsEnablePuzzleSeasonList = false;
        UIManagerScript.Instance.IsEnablePuzzleStoreCategoryPanel = true;
        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    public void OnHomeButtonClick()
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }

        UIManagerScript.Instance.IsEnableStartUpPanel   = true;
        UIManagerScript.Instance.IsEnablePuzzleSeasonList = false;
        AudioManager.Instance.PlayAudioClip("buttonpress");
        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    public void OnResumeButtonClick()
    {
        GameManagerScript.Instance.ResumeGame(PuzzleStateService.LastPlayedPuzzleId, this.gameObject);
        AudioManager.Instance.PlayAudioClip("buttonpress");
    }
    #endregion

    #region Coroutine Methods

    private IEnumerator LoadSeasonEpisodes(string seasonId)
    {
        // Waits for the season's episodes to be fetched before enabling the episode list panel,
        // then swaps the two panels.
        yield return UIManagerScript.Instance.StartCoroutine(CSharpSingleton<PuzzleCatalogService>.Instance.FetchSeasonEpisodes(seasonId));
        UIManagerScript.Instance.IsEnablePuzzleEpisodeListPanel = true;
        UIManagerScript.Instance.IsEnablePuzzleSeasonList = false;
    }

    #endregion
}
