/*
 * Fills the store's category screen with one item for each title of the chosen category, fetched
 * through PuzzleCatalogService, and switches screens through UIManagerScript's flags when a title,
 * back or home is pressed. Enabling the panel makes it the back target and starts the load. The
 * progress panel is switched off once the list is built; OnTitleClick switches it on again for the
 * season list. Escape acts only while this panel is the back target and
 * UIManagerScript.isOpenPopUp returns true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store's screen of one category: its titles; a title opens its seasons.
/// </summary>
public class PuzzleStoreCategoryPanel : MonoBehaviour
{
	public GridLayoutGroup gridLayout;
	public RectTransform scrollContent;
	public GameObject storeTitleItem;
	public Text categoryTitleText;

	void OnEnable()
	{
		UIManagerScript.Instance.backPanelName = gameObject.name;
		StartCoroutine(LoadTitles());
	}

	void Update()
	{
		Back();
	}

	public void Back()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && gameObject.name == UIManagerScript.Instance.backPanelName
			&& UIManagerScript.Instance.isOpenPopUp())
		{
			OnBackButtonClick();
		}
	}

	private IEnumerator LoadTitles()
	{
		var category = PuzzleCategoryManager.Instance.Category;
		yield return StartCoroutine(PuzzleCatalogService.Instance.FetchTitles(category));

		Helper.ClearOldListItems(gridLayout);
		categoryTitleText.text = PuzzleCategoryManager.Instance.GetCategoryTitle(category);
		// GetTitles may give null, for example when the fetch failed; an empty list then leaves
		// the screen without items.
		foreach (var title in PuzzleCatalogService.Instance.GetTitles(category) ?? new List<PuzzleTitle>())
		{
			var item = Instantiate(storeTitleItem);
			item.name = title.SubCategoryName;
			item.SetActive(true);
			item.transform.SetParent(gridLayout.transform, false);
			item.transform.localScale = Vector3.one;

			var uiItem = item.GetComponent<MyPuzzleItem>();
			// Each button's listener captures this title's own id, so clicks open the right
			// seasons.
			var subCategory = title.SubCategoryID;
			uiItem.LoadingObject.SetActive(true);
			uiItem.Button.onClick.AddListener(() => { OnTitleClick(subCategory); });
			// The loading marker is hidden when the download ends, even if no picture could be
			// loaded.
			LoadApiDataManager.Instance.DownloadImage(title.icon_img, uiItem.ThumbnailImage, () => { uiItem.LoadingObject.SetActive(false); });
		}

		// The height counts only active children, and ClearOldListItems deactivates the old items
		// before their deferred Destroy, so they are left out. For example, 5 titles with
		// cellSize.y 200 give a content height of 1000.
		Helper.SetGridHeight(gridLayout, scrollContent);
		AudioManager.Instance.PlayAudioClip("swoosh");
		UIManagerScript.Instance.IsEnableProgressPanel = false;
	}

	public void OnTitleClick(string subCategory)
	{
		UIManagerScript.Instance.IsEnableProgressPanel = true;
		PuzzleCategoryManager.Instance.SubCategory = subCategory;
		UIManagerScript.Instance.IsEnablePuzzleStoreCategoryPanel = false;
		UIManagerScript.Instance.IsEnablePuzzleStoreSeasonListPanel = true;
		AudioManager.Instance.PlayAudioClip("buttonpress");
	}

	public void OnBackButtonClick()
	{
		UIManagerScript.Instance.IsEnablePuzzleStorePanel = true;
		UIManagerScript.Instance.IsEnablePuzzleStoreCategoryPanel = false;
		AudioManager.Instance.PlayAudioClip("buttonpress");
	}

	public void OnHomeButtonClick()
	{
		UIManagerScript.Instance.IsEnableStartUpPanel = true;
		UIManagerScript.Instance.IsEnablePuzzleStoreCategoryPanel = false;
		AudioManager.Instance.PlayAudioClip("buttonpress");
	}
}//
