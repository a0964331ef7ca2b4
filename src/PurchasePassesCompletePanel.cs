/*
 * Shows a season pass purchase. A balance snapshot, taken when the player initializes or passed in
 * through SetOldAmount, is subtracted from the current balance on enable to get the number of
 * passes bought. Each event from animationEventListener then starts a coroutine that moves one
 * icon per pass into the counter, spread over three seconds, until defaultTicketEmits events have
 * been used up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PurchasePassesCompletePanel : MonoBehaviour
{
	private const float fullEmitTime = 3.0f;

	[SerializeField]
	private Animator iconPassAnimator;
	[SerializeField]
	private Text purchasedPassesText;
	[SerializeField] 
	private Image passesImage;
	[SerializeField]
	private IAPUiPrefabs iapIconSettings;
	[SerializeField]
	private AnimatioEventListener animationEventListener;

	public int defaultTicketEmits = 3;

	/// <summary>
	/// Balance before the purchase; it is advanced as each icon is sent and passed to MoveIconPass.
	/// </summary>
	private int currentPassesBalance;
	
	private int purchasedPassesAmount;
	/// <summary>
	/// Counts down once per animation event, and once it reaches 0 the next event stops the fly
	/// animation instead of emitting. With 3, events one to three emit and the fourth stops.
	/// </summary>
	private int remainingTicketEmits = 0;

	void Awake()
	{	
		animationEventListener.onEventTriggered += OnAnimateEvent;
		PlayerService.Instance.OnPlayerInitialized += OnPlayerInitialized;
	}

	void OnPlayerInitialized()
	{
		currentPassesBalance = PlayerService.Instance.Player.player.balance.season_pass;
	}

	void OnEnable ()
	{
		remainingTicketEmits = defaultTicketEmits;
		// Example: a snapshot of 2 and a new balance of 5 give 3 purchased passes.
		purchasedPassesAmount = PlayerService.Instance.Player.player.balance.season_pass - currentPassesBalance;

		purchasedPassesText.text = string.Format(
			Localize.GetWord("purchased_season_passes_text", "You've just purchased \n {0} Season Passes"), 
			purchasedPassesAmount);
		
		UIManagerScript.Instance.IsEnableSubscriptionPanel = false;
		// The fly animation, and with it any animation events, starts only when at least one pass
		// was bought.
		if (purchasedPassesAmount > 0)
		{
			iconPassAnimator.SetTrigger("Fly");	
		}
		
	}

	public void OnAnimateEvent()
	{
		if (remainingTicketEmits == 0)
		{
			iconPassAnimator.SetTrigger("StopFly");	
			return;
		}
		
		StartCoroutine(DoAnimatePassTickets());
		remainingTicketEmits--;
	}

	private IEnumerator DoAnimatePassTickets()
	{
		// With 3 passes the wait is 3.0 / 3 = 1 second between icons. The loop uses up
		// purchasedPassesAmount, so a later run finds none left and moves nothing.
		var timeToWait = fullEmitTime / purchasedPassesAmount;

		while (purchasedPassesAmount > 0)
		{
			currentPassesBalance++;
			UiEffectsCanvasManager.Instance.MoveIconPass(passesImage.transform.position, currentPassesBalance);
			purchasedPassesAmount--;

			if (purchasedPassesAmount <= 0)
			{
				iconPassAnimator.SetTrigger("StopFly");	
			}
			yield return new WaitForSeconds(timeToWait);
		}
	}
	
	
	
	public void SetPurchasedProductIcon(string productId)
	{
		passesImage.sprite = iapIconSettings.GetIconImage(productId);
	}

	public void SetOldAmount(int amount)
	{
		currentPassesBalance = amount;
	}
	
	public void OnCloseClicked ()
	{
		UIManagerScript.Instance.IsEnablePurchasePassesCompletePanel = false;
		AudioManager.Instance.PlayAudioClip ("buttonpress");
		UiEffectsCanvasManager.Instance.AlphaGreenObject = 0;
	}

	private void OnDestroy()
	{
		animationEventListener.onEventTriggered -= OnAnimateEvent;
		PlayerService.Instance.OnPlayerInitialized -= OnPlayerInitialized;
	}
}
