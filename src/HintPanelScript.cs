/*
 * Runs the in-game hint popup: each time it is shown it plays a swoosh and, depending on whether
 * the player is subscribed, shows either the subscribe button or a subscribed icon with matching
 * localized hint texts. The one-tile hint hands off to the HintScript found in the scene, and the
 * three-tile hint hides up to three keyboard keys the selected word does not need. Most actions
 * set backPanelName to the gameplay value and then close the panel through UIManagerScript.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HintPanelScript : MonoBehaviour {

	#region Inspector variables
		[SerializeField]
		private GameObject subscribeButtonObject;
	
		[SerializeField]
		private GameObject subscribedIconObject;
	
		[SerializeField]
		private Text oneTileHintText;	
		[SerializeField]
		private Text threeTilesHintText;
	#endregion

	private int siblingIndexAtStart;

	void Start ()
	{
		siblingIndexAtStart = transform.GetSiblingIndex();
	}

	void OnEnable()
	{
		AudioManager.Instance.PlayAudioClip("swoosh" , 1f);

		string oneTileHintMessage = string.Empty;
		string threeTilesHintMessage = string.Empty;
		
		// Both branches set the two objects to opposite states, so exactly one of them is visible.
		if(CSharpSingleton < PlayerService >.Instance.Player.IsSubscribed)
		{
			subscribeButtonObject.SetActive(false);
			subscribedIconObject.SetActive(true);
			oneTileHintMessage = Localize.GetWord("hints_popup_1tile_info02" , "Place 1 Tile!");
			threeTilesHintMessage = Localize.GetWord("hints_popup_3tile_info02" , "Remove 3 random tiles!");
		}
		else
		{
			subscribeButtonObject.SetActive(true);
			subscribedIconObject.SetActive(false);
			oneTileHintMessage = Localize.GetWord("hints_popup_1tile_info01" , "Place 1 Tile! Just watch a video Ads.");
			threeTilesHintMessage = Localize.GetWord("hints_popup_3tile_info01" , "Remove 3 random tiles!\nJust watch a video ads.");
		}

		oneTileHintText.text = oneTileHintMessage;
		threeTilesHintText.text = threeTilesHintMessage;
	}
		
	/// <summary>
	/// Raises the one hint button click event.
	/// </summary>
	public void OnOneHintButtonClick()
	{
		FindObjectOfType<Galrerex.HintScript>().PlaceSingleCellWithinWord();
		UIManagerScript.Instance.backPanelName = "GAMEPLAY_BACK";
		UIManagerScript.Instance.IsEnablePuzzleHintPanel = false;
	}//
	
	/// <summary>
	/// Raises the three random hint button click event.
	/// </summary>
	public void OnThreeRandomHintButtonClick()
	{
		GridWord word = GridInteraction.Instance.currentSelectedWord;
		// the letters that the word's open cells still need
		List<string> needed = new List<string>();
		// Each unfilled cell adds its solution letter, so a letter needed in two open cells
		// appears twice in the list.
		foreach (Transform cell in word.wordCells)
		{
			if (!cell.GetComponent<CellScript>().isFilled)
			{
				needed.Add(cell.GetComponent<CellScript>().SolutionText.text);
			}
		}
		System.Random random = new System.Random();
		int removed = 0;
		// Keys are visited in random order; a key whose value is still needed is kept by consuming
		// one entry from needed, so a letter needed in k open cells keeps its first k matching
		// keys.
		foreach (GameObject keyObject in word.keyBoardCells.OrderBy(k => random.Next()))
		{
			InputKeyboardKey key = keyObject.GetComponent<InputKeyboardKey>();
			// Short-circuit order matters: once three are removed, or for an already disabled key,
			// Remove is not called and needed is not consumed. Example: needed [A, B], keys
			// shuffled to A, C, A, D, E: A is kept, C, the second A and D are removed, E is kept.
			if (removed < 3 && !key.isDisable && !needed.Remove(key.keyValue))
			{
				key.isDisable = true;
				keyObject.SetActive(false);
				removed++;
			}
		}
		UIManagerScript.Instance.backPanelName = "GAMEPLAY_BACK";
		UIManagerScript.Instance.IsEnablePuzzleHintPanel = false;
	}//
	
	/// <summary>
	/// Raises the send free hint button event.
	/// </summary>
	public void AskFriendAskButtonClick()
	{
		MSP_FacebookShareScript.Instance.PostWithAuthCheck_Hint();
		UnityAnalyticManagerScript.Instance.SetAnalyticCustomEvent("Player taps ask a friend hint.", null);
	}//


	/// <summary>
	/// Raises the subscribe button clicked event.
	/// </summary>
	public void OnSubscribeButtonClicked()
	{
		// The subscription panel is switched to its subscription view before being enabled, and
		// the hint panel closes.
		UIManagerScript.Instance.subscriptionPanel.SetCurrentState(SubscriptionPanel.State.Subscription);
		UIManagerScript.Instance.IsEnableSubscriptionPanel = true;
		UIManagerScript.Instance.IsEnablePuzzleHintPanel = false;
	}//

	
	/// <summary>
	/// Raises the close button click event.
	/// </summary>
	public void OnCloseButtonClick()
	{
		UIManagerScript.Instance.backPanelName = "GAMEPLAY_BACK";
		UIManagerScript.Instance.IsEnablePuzzleHintPanel = false;
		AudioManager.Instance.PlayAudioClip("buttonpress",1f);
		UnityAnalyticManagerScript.Instance.SetAnalyticCustomEvent("Player taps cancel on hint screen.", null);
	}//
}//
