/*
 * Lists the player's puzzle sub-categories that have a purchased season, grouped under category
 * headings in a three-column grid. OnEnable starts DownloadSubCategoriesCoroutine, which fetches
 * sub-category titles for every catalog category and then calls LoadCategories. LoadCategories
 * skips categories and sub-categories without a purchased season, and pads each section with blank
 * cells so every heading begins a new row. Tapping a sub-category stores the chosen ids in
 * PuzzleCategoryManager and switches to the season list panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MyPuzzlePanelScript : MonoBehaviour
{

    #region Public

    public GridLayoutGroup gridLayout;
    public RectTransform scrollContent;
    public GameObject myPuzzleSubCategoryItem, blankGridCell;
    public GameObject[] myPuzzleCategories;

    public Text resumeButtonText;
    public GameObject resumeButton;
    public GameObject homeButton;
    public GameObject dontHavePuzzle;
    #endregion

    #region Unity Methods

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

    #region Determine methods

    void OnEnable()
    {
        UIManagerScript.Instance.backPanelName = gameObject.name;

        PuzzleManager.SetResumeEpisodeName(homeButton, resumeButton, resumeButtonText);
        homeButton.SetActive(true);

        StartCoroutine(DownloadSubCategoriesCoroutine());
    }

    #endregion

    #region Hepler methods

    private void LoadCategories()
    {
        dontHavePuzzle.SetActive(true); // it will turn off after checking categories.

        // Removes the previous grid so reopening does not duplicate sections.
        Helper.ClearOldListItems(gridLayout);
        for (var idx = 0; idx < CSharpSingleton<PuzzleCatalogService>.Instance.Categories.Count; idx++)
        {
            var cat = CSharpSingleton<PuzzleCatalogService>.Instance.Categories[idx];
            // Categories without any purchased season add nothing to the grid.
            if (!PuzzleCategoryManager.Instance.IsAnySeasonPurchasedInCategory(cat.CategoryID))
            {
                continue;
            }

            dontHavePuzzle.SetActive(false);

            // A category with owned seasons but no sub-category titles hides the message yet adds
            // no section.
            var subCategories = CSharpSingleton<PuzzleCatalogService>.Instance.GetTitles(cat.CategoryID);
            if (subCategories != null && subCategories.Count > 0)
            {
                // The heading prefab is picked by the category's catalog position, so
                // myPuzzleCategories must line up with Categories and be at least as long.
                InitializeCategoryTitle(cat.CategoryName, index: idx);
                var placedItems = 0;
                foreach (var sub in subCategories)
                {
                    if (PuzzleCategoryManager.Instance.IsAnySeasonPurchasedInSubCategory(sub.SubCategoryID))
                    {
                        InitializeCategoryItem(cat.CategoryID, sub.SubCategoryID);
                        placedItems++;
                    }
                }
                // Pads the sub-category cells to a multiple of three so the next heading starts on
                // a fresh row.
                InstantiateRemainRowObjectAsBlanck(placedItems);
            }
        }
        // Each section is a three-cell heading row plus items padded to whole rows, so the count
        // divides by three exactly: sections with 4 and 3 items give 3 + 6 + 3 + 3 = 15 cells, or
        // 5 rows.
        var rowLength = 3;
        var childLength = Helper.GetActiveChildLength(gridLayout);
        var totalRows = childLength / rowLength;
        Helper.SetGridHeight(gridLayout, scrollContent, totalRows);
    }

    /// <summary>
    /// Counts blanks to fill the last row: 2 placed give 1, 4 give (3 - 1) % 3 = 2, and 6 give 0.
    /// The outer % 3 turns a remainder of zero into no blanks. The branches differ only at zero
    /// placed, where the first gives three blanks, a whole empty row.
    /// </summary>
    private void InstantiateRemainRowObjectAsBlanck(int remainRowCells)
    {
        var remainRowItemInRow = 0;
        var limit = 3;
        if (remainRowCells <= limit)
        {
            remainRowItemInRow = limit - remainRowCells;
        }
        else
        {
            remainRowItemInRow = (limit - remainRowCells % limit) % limit;
        }

        for (var idx = 0; idx < remainRowItemInRow; idx++)
        {
            InstantiateBlankObject();
        }
    }
    /// <summary>
    /// Appends one empty spacer cell to the grid, using the same parenting and scale as real items.
    /// </summary>
    private void InstantiateBlankObject()
    {
        //Init Blank grid cell
        var blankItem = Instantiate(blankGridCell);

        blankItem.SetActive(true);
        blankItem.transform.SetParent(gridLayout.transform, false);
        blankItem.transform.localScale = Vector3.one;
    }

    private void InstantiateBlankCategoryItem()
    {
        var blankItem = Instantiate(blankGridCell);

        blankItem.SetActive(true);
        blankItem.transform.SetParent(gridLayout.transform, false);
        blankItem.transform.localScale = Vector3.one;
    }

    /**
     * Initialize sub category item by passing category and sub category ids
     * 
     */
    private void InitializeCategoryItem(string category, string subCategory)
    {
        var subCategoryText = PuzzleCategoryManager.Instance.GetSubCategoryTitle(subCategory);
        var url = CSharpSingleton<PuzzleCatalogService>.Instance.GetTitle(subCategory).icon_img;
        var item = Instantiate(myPuzzleSubCategoryItem);
        item.name = subCategoryText;

        item.SetActive(true);
        item.transform.SetParent(gridLayout.transform, false);
        item.transform.localScale = Vector3.one;

        var uiItem = item.GetComponent<MyPuzzleItem>();
        // The loading indicator stays on until DownloadImage calls onComplete.
        uiItem.LoadingObject.SetActive(true);
        System.Action onComplete = () =>
        {
            uiItem.LoadingObject.SetActive(false);
        };

        uiItem.Button.onClick.RemoveAllListeners();
        // The lambda captures this item's own ids, so each button opens its own sub-category.
        uiItem.Button.onClick.AddListener(() =>
        {
            OnSubCategoryClick(category, subCategory);
        });

        LoadApiDataManager.Instance.DownloadImage(url, uiItem.ThumbnailImage, onComplete);
    }

    /**
     * Initialize title of category for each row
     * 
     * Parameter: titleText and index
     * Return: none
     */
    private void InitializeCategoryTitle(string titleText, int index)
    {
        // Surrounding the heading with two blanks places it in the middle column of a row of its
        // own.
        InstantiateBlankObject();

        var title = Instantiate(myPuzzleCategories[index]);
        title.SetActive(true);
        title.transform.SetParent(gridLayout.transform, false);
        title.transform.localScale = Vector3.one;

        InstantiateBlankObject();
    }

    #endregion

    #region Button

    /// <summary>
    /// Stores category and sub-category before enabling the season list panel, whose load reads
    /// SubCategory from PuzzleCategoryManager. The progress panel is left on here.
    /// </summary>
    public void OnSubCategoryClick(string category, string subCategory)
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }

        PuzzleCategoryManager.Instance.Category    = category;
        PuzzleCategoryManager.Instance.SubCategory = subCategory;
        UIManagerScript.Instance.IsEnableMyPuzzlePanel   = false;
        UIManagerScript.Instance.IsEnablePuzzleSeasonList = true;

        AudioManager.Instance.PlayAudioClip("buttonpress");

        var subTitle    = PuzzleCategoryManager.Instance.GetSubCategoryTitle(subCategory);
        // Builds the event name from the lowercased title, so "Word Search" becomes "Player taps
        // word search in their puzzles".
        var eventString = string.Format("Player taps {0} in their puzzles", subTitle.ToLower());
        UnityAnalyticManagerScript.Instance.SetAnalyticCustomEvent(eventString);

    }

    public void OnBackButtonClick()
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }

        UIManagerScript.Instance.IsEnableStartUpPanel   = true;
        UIManagerScript.Instance.IsEnableMyPuzzlePanel  = false;

        AudioManager.Instance.PlayAudioClip("buttonpress");
        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    public void OnSettingButtonClick()
    {
        UIManagerScript.Instance.IsEnableSettingPanel = true;
        AudioManager.Instance.PlayAudioClip("buttonpress");
    }

    public void OnPuzzleStoreButtonClick()
    {
        AudioManager.Instance.PlayAudioClip("buttonpress");
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }

        // Requires at least one entry in Categories.
        PuzzleCategoryManager.Instance.Category        = CSharpSingleton<PuzzleCatalogService>.Instance.Categories[0].CategoryID;

        UIManagerScript.Instance.IsEnableMyPuzzlePanel = false;
        UIManagerScript.Instance.IsEnablePuzzleStoreCategoryPanel = true;
        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    public void OnHomeButtonClick()
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }
        UIManagerScript.Instance.IsEnableStartUpPanel  = true;
        UIManagerScript.Instance.IsEnableMyPuzzlePanel = false;
        AudioManager.Instance.PlayAudioClip("buttonpress");
        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    public void OnResumeButtonClick()
    {
        GameManagerScript.Instance.ResumeGame(PuzzleStateService.LastPlayedPuzzleId, this.gameObject);
        AudioManager.Instance.PlayAudioClip("buttonpress");
    }
    #endregion

    #region Coroutine methods

    /// <summary>
    /// Creates one FetchTitles enumerator per category and yields on StartCoroutines for the whole
    /// list before building the grid.
    /// </summary>
    private IEnumerator DownloadSubCategoriesCoroutine()
    {
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }

        var coroutines = new List<IEnumerator>();

        foreach (var parent in CSharpSingleton<PuzzleCatalogService>.Instance.Categories)
        {
            coroutines.Add(CSharpSingleton<PuzzleCatalogService>.Instance.FetchTitles(parent.CategoryID));
        }

        yield return this.StartCoroutines(coroutines);

        LoadCategories();
        AudioManager.Instance.PlayAudioClip("swoosh");
        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    #endregion
}
