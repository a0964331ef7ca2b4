/*
 * Runs the top-level store screen. Start wires each preset button in storeCategoryItem to a
 * catalog category, plus a fixed season pass button. Clicks either open the subscription panel, or
 * store the chosen category and switch to the category panel. OnEnable registers the panel for
 * back navigation and sets up the resume button, and Update maps Escape to the back button. The
 * remaining handlers switch to home, settings or My Puzzles, or resume the last puzzle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Image = UnityEngine.UI.Image;
using Vector3 = UnityEngine.Vector3;

public class PuzzleStorePanelScript : MonoBehaviour
{
	public GridLayoutGroup gridLayout;
	public RectTransform scrollContent;
	public GameObject[] storeCategoryItem;

	public Text resumeButtonText;
	public GameObject resumeButton;
	public GameObject homeButton;

	void Start ()
	{
		// Runs once per object lifetime, so the listeners are not added again when the panel is
		// re-enabled.
		LoadCategories ();
	}

	void OnEnable ()
	{
		UIManagerScript.Instance.backPanelName = gameObject.name;
		PuzzleManager.SetResumeEpisodeName (homeButton, resumeButton, resumeButtonText);
		
		AudioManager.Instance.PlayAudioClip ("swoosh");
	}

	void Update ()
	{

		Back();
	}

    public void Back() {
 

        // Escape only acts when this panel is the registered back panel and isOpenPopUp returns
        // true.
        if (Input.GetKeyDown(KeyCode.Escape) && this.gameObject.name == UIManagerScript.Instance.backPanelName && UIManagerScript.Instance.isOpenPopUp()) {
            OnBackButtonClick();
        }
    }

	private void LoadCategories ()
	{			
		// Category i is bound to button i, so storeCategoryItem needs at least as many entries as
		// there are catalog categories.
		for (var i = 0; i < PuzzleCatalogService.Instance.Categories.Count; i++)
		{
			InitializeCategory(PuzzleCatalogService.Instance.Categories[i].CategoryID, i);
		}
		
		// The season pass is bound to button 3. Its title text is never used, because the in-app
		// branch of OnStoreCategoryClick ignores the category.
		InitializeCategory("Season Pass " + DateTime.Now.Year + "\n $ 4.99", 3, true);
	}

	void InitializeCategory (string categoryTitleKey, int buttonIndex, bool isInApp = false)
	{
		var instance = storeCategoryItem [buttonIndex];
		var button = instance.GetComponent<Button> ();
		// The lambda captures the key and flag of each call, so each button reports its own
		// category.
		button.onClick.AddListener(() => { OnStoreCategoryClick (categoryTitleKey, isInApp); });
	}

	public void OnStoreCategoryClick (string category, bool isInApp)
	{
		if (isInApp)
		{
			UIManagerScript.Instance.IsEnableSubscriptionPanel = true;
		}
		else
		{			
			if (!UIManagerScript.Instance.IsEnableProgressPanel)
			{
				UIManagerScript.Instance.IsEnableProgressPanel = true;
			}
			PuzzleCategoryManager.Instance.Category = category;
		
			UIManagerScript.Instance.IsEnablePuzzleStoreCategoryPanel = true;
			UIManagerScript.Instance.IsEnablePuzzleStorePanel = false;
		}
	}

	public void OnBackButtonClick ()
	{
		if (!UIManagerScript.Instance.IsEnableProgressPanel)
		{
			UIManagerScript.Instance.IsEnableProgressPanel = true;
		}
		UIManagerScript.Instance.IsEnableStartUpPanel = true;
		UIManagerScript.Instance.IsEnablePuzzleStorePanel = false;
		AudioManager.Instance.PlayAudioClip ("buttonpress");
		UIManagerScript.Instance.IsEnableProgressPanel = false;
	}

	public void OnSettingButtonClick ()		
	{
		UIManagerScript.Instance.IsEnableSettingPanel = true;
		AudioManager.Instance.PlayAudioClip ("buttonpress");
	}

	public void OnMyPuzzleButtonClick ()
	{
		if (!UIManagerScript.Instance.IsEnableProgressPanel)
		{
			UIManagerScript.Instance.IsEnableProgressPanel = true;
		}

		UIManagerScript.Instance.IsEnablePuzzleStorePanel = false;
		UIManagerScript.Instance.IsEnableMyPuzzlePanel = true;
		AudioManager.Instance.PlayAudioClip ("buttonpress");

		UnityAnalyticManagerScript.Instance.SetAnalyticCustomEvent
		("People tap my puzzles from store area.", null);
	}

	public void OnHomeButtonClick ()
	{
		if (!UIManagerScript.Instance.IsEnableProgressPanel)
		{
			UIManagerScript.Instance.IsEnableProgressPanel = true;
		}
		UIManagerScript.Instance.IsEnableStartUpPanel = true;
		UIManagerScript.Instance.IsEnablePuzzleStorePanel = false;
		AudioManager.Instance.PlayAudioClip ("buttonpress");
		UIManagerScript.Instance.IsEnableProgressPanel = false;
	}

	public void OnResumeButtonClick ()
	{
		// The resume starts only if the last played puzzle's XML file exists in persistent
		// storage; otherwise only the click sound plays.
		string puzzlePath = Application.persistentDataPath + "/" + PuzzleStateService.LastPlayedPuzzleId + ".xml";
		if (System.IO.File.Exists (puzzlePath)) {
			GameManagerScript.Instance.ResumeGame (PuzzleStateService.LastPlayedPuzzleId, this.gameObject);
		}
		AudioManager.Instance.PlayAudioClip ("buttonpress");
	}
	
}
