/*
 * Central UI singleton: it holds every panel and the alert box, exposes each panel's visibility as
 * a bool property, and runs start-up from Start. Its object also hosts coroutines for IAPService
 * and PlayerStoreService. The alert box has three modes: a plain message, a confirm with a yes
 * button, and a processing state without a close button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIManagerScript : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; code that runs earlier, such as another object's Awake, may find it null.
	/// </summary>
	public static UIManagerScript Instance;

	#region Panels
	public GameObject progressPanel;
	public GameObject startUpPanel;
	public GameObject settingPanel;
	public GameObject bySeasonPanel;
	public SubscriptionPanel subscriptionPanel;
	public GameObject puzzleHintPanel;
	public GameObject puzzleEpisodeListPanel;
	public GameObject puzzleStoreCategoryPanel;
	public GameObject MyPuzzlePanel;
	public GameObject puzzleSeasonList;
	public GameObject nextEpisodePanel;
	public GameObject purchaseCompletePanel;
	public GameObject purchasePassesCompletePanel;
	public GameObject purchaseWarningPanel;
	public GameObject puzzleStorePanel;
	public GameObject puzzleStoreSeasonListPanel;
	#endregion

	#region Alert panel
	public GameObject alertPanel;
	public Text alertText;
	public Button alertYesButton;
	public GameObject alertCloseButton;
	#endregion

	public string backPanelName;
	public string LastPanelName;
	/// <summary>
	/// Null until PutToBack is called; BackToPrevious then falls back to the start-up panel.
	/// </summary>
	private GameObject previousPanel;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		StartCoroutine(StartGame());
	}

	/// <summary>
	/// Signs the player in, fetches the catalogue of what the player owns, and shows the start-up panel.
	/// </summary>
	IEnumerator StartGame()
	{
		// The progress panel covers sign-in and fetching; when sign-in fails it stays on, under
		// the alert.
		IsEnableProgressPanel = true;
		yield return PlayerService.Instance.SignIn();
		Player player = PlayerService.Instance.Player;
		if (player == null)
		{
			ShowAlert(Localize.GetWord("server_error", "Something went wrong =("));
			yield break;
		}

		PuzzleCatalogService catalog = PuzzleCatalogService.Instance;
		// Categories must be in before the title fetches below, which take their ids.
		yield return catalog.FetchCategories();
		// the resume button names the last played episode: its title, season and episode are fetched
		List<IEnumerator> fetches = new List<IEnumerator>();
		// Titles are fetched for every category, but seasons only for the titles above what the
		// player owns, and episodes for owned seasons and for the seasons above owned episodes.
		catalog.Categories.ForEach(category => fetches.Add(catalog.FetchTitles(category.CategoryID)));
		player.parent_titles.ForEach(title => fetches.Add(catalog.FetchTitleSeasons(title)));
		player.parent_seasons.ForEach(season => fetches.Add(catalog.FetchSeasonEpisodes(season)));
		player.seasons.ForEach(season => fetches.Add(catalog.FetchSeasonEpisodes(season)));
		// A failed fetch only logs inside Fetch, so start-up still reaches the start-up panel with
		// that list absent from the catalogue.
		yield return this.StartCoroutines(fetches);

		IsEnableProgressPanel = false;
		IsEnableStartUpPanel = true;
	}

	#region Panel properties
	/// <summary>
	/// Each property reads activeSelf, not activeInHierarchy, so a panel under a hidden parent
	/// still counts as enabled.
	/// </summary>
	public bool IsEnableProgressPanel { get { return progressPanel.activeSelf; } set { progressPanel.SetActive(value); } }
	public bool IsEnableStartUpPanel { get { return startUpPanel.activeSelf; } set { startUpPanel.SetActive(value); } }
	public bool IsEnableSettingPanel { get { return settingPanel.activeSelf; } set { settingPanel.SetActive(value); } }
	public bool IsEnableBySeasonPanel { get { return bySeasonPanel.activeSelf; } set { bySeasonPanel.SetActive(value); } }
	/// <summary>
	/// The subscription panel is held as its component, so its GameObject is reached through
	/// gameObject.
	/// </summary>
	public bool IsEnableSubscriptionPanel { get { return subscriptionPanel.gameObject.activeSelf; } set { subscriptionPanel.gameObject.SetActive(value); } }
	public bool IsEnablePuzzleHintPanel { get { return puzzleHintPanel.activeSelf; } set { puzzleHintPanel.SetActive(value); } }
	public bool IsEnablePuzzleEpisodeListPanel { get { return puzzleEpisodeListPanel.activeSelf; } set { puzzleEpisodeListPanel.SetActive(value); } }
	public bool IsEnablePuzzleStoreCategoryPanel { get { return puzzleStoreCategoryPanel.activeSelf; } set { puzzleStoreCategoryPanel.SetActive(value); } }
	public bool IsEnableMyPuzzlePanel { get { return MyPuzzlePanel.activeSelf; } set { MyPuzzlePanel.SetActive(value); } }
	public bool IsEnablePuzzleSeasonList { get { return puzzleSeasonList.activeSelf; } set { puzzleSeasonList.SetActive(value); } }
	public bool IsEnableNextEpisodePanel { get { return nextEpisodePanel.activeSelf; } set { nextEpisodePanel.SetActive(value); } }
	public bool IsEnablePurchaseCompletePanel { get { return purchaseCompletePanel.activeSelf; } set { purchaseCompletePanel.SetActive(value); } }
	public bool IsEnablePurchasePassesCompletePanel { get { return purchasePassesCompletePanel.activeSelf; } set { purchasePassesCompletePanel.SetActive(value); } }
	public bool IsEnablePurchaseWarningPanel { get { return purchaseWarningPanel.activeSelf; } set { purchaseWarningPanel.SetActive(value); } }
	public bool IsEnablePuzzleStorePanel { get { return puzzleStorePanel.activeSelf; } set { puzzleStorePanel.SetActive(value); } }
	public bool IsEnablePuzzleStoreSeasonListPanel { get { return puzzleStoreSeasonListPanel.activeSelf; } set { puzzleStoreSeasonListPanel.SetActive(value); } }
	#endregion

	/// <summary>
	/// True while no pop-up is open over the panels: only then does Escape go back.
	/// </summary>
	public bool isOpenPopUp()
	{
		// Only these pop-ups count; the list, store and my-puzzle panels are screens, and an open
		// alert counts as a pop-up, the processing alert included.
		return !(IsEnableSettingPanel || IsEnableBySeasonPanel || IsEnableSubscriptionPanel || IsEnablePuzzleHintPanel
			|| IsEnableNextEpisodePanel || IsEnablePurchaseCompletePanel || IsEnablePurchasePassesCompletePanel
			|| IsEnablePurchaseWarningPanel || alertPanel.activeSelf);
	}

	/// <summary>
	/// Keeps the panel that the episode list goes back to.
	/// </summary>
	public void PutToBack(GameObject panel)
	{
		previousPanel = panel;
	}

	public void BackToPrevious()
	{
		(previousPanel != null ? previousPanel : startUpPanel).SetActive(true);
	}

	#region Alert methods
	public void ShowConfirm(string message, UnityAction onYes)
	{
		// ShowAlert hides the yes button, so it is shown again afterwards; the listeners are
		// cleared so that an earlier confirm's action does not also run.
		ShowAlert(message);
		alertYesButton.gameObject.SetActive(true);
		alertYesButton.onClick.RemoveAllListeners();
		alertYesButton.onClick.AddListener(onYes);
	}

	public void ShowAlert(string message)
	{
		alertText.text = message;
		// Every call resets the box to a plain message: yes hidden, close shown.
		alertYesButton.gameObject.SetActive(false);
		alertCloseButton.SetActive(true);
		alertPanel.SetActive(true);
	}

	public void ShowAlertProcessing()
	{
		ShowAlert(Localize.GetWord("alert_processing", "Processing..."));
		// Hidden after ShowAlert has shown it, so the box cannot be dismissed until
		// CloseAlertPanel or another ShowAlert.
		alertCloseButton.SetActive(false);
	}

	public void CloseAlertPanel()
	{
		alertPanel.SetActive(false);
	}
	#endregion
}//
