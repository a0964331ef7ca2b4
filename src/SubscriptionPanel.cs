/*
 * Offers two in-app products, a subscription and a pack of season passes, whose ids are set in the
 * inspector; SetCurrentState shows one of the two offers. A buy button plays the click sound and,
 * unless the player is signed in to Facebook, passes through the purchase warning panel first. The
 * purchase then goes through IAPService, which buys from the store and has the game server credit
 * the player, and the callback shows either an error or a result.
 */
using UnityEngine;

public class SubscriptionPanel : MonoBehaviour
{
	public enum State
	{
		Subscription,
		SeasonPasses
	}

	[SerializeField]
	private GameObject subscriptionObject;
	[SerializeField]
	private GameObject seasonPassesObject;
	[SerializeField]
	private string subscriptionProductId;
	[SerializeField]
	private string seasonPassesProductId;

	public void SetCurrentState(State state)
	{
		subscriptionObject.SetActive(state == State.Subscription);
		seasonPassesObject.SetActive(state == State.SeasonPasses);
	}//

	public void OnSubscribeButtonClick()
	{
		BuyProduct(subscriptionProductId);
	}//

	public void OnBuySeasonPassesButtonClick()
	{
		BuyProduct(seasonPassesProductId);
	}//

	public void OnCloseButtonClick()
	{
		UIManagerScript.Instance.IsEnableSubscriptionPanel = false;
		AudioManager.Instance.PlayAudioClip("buttonpress");
	}//

	/// <summary>
	/// Not signed in to Facebook: the purchase warning first; its No button goes on with the purchase.
	/// </summary>
	private void BuyProduct(string productId)
	{
		AudioManager.Instance.PlayAudioClip("buttonpress");
		if (SA_Singleton<SPFacebook>.instance.IsLoggedIn)
		{
			Purchase(productId);
			return;
		}
		PurchaseWarningPanel warningPanel = UIManagerScript.Instance.purchaseWarningPanel.GetComponent<PurchaseWarningPanel>();
		// The warning panel is shared, so old listeners are cleared first; otherwise each earlier
		// click would add one more purchase to a single No tap.
		warningPanel.NoButton.onClick.RemoveAllListeners();
		warningPanel.NoButton.onClick.AddListener(() =>
		{
			UIManagerScript.Instance.IsEnablePurchaseWarningPanel = false;
			Purchase(productId);
		});
		UIManagerScript.Instance.IsEnablePurchaseWarningPanel = true;
	}//

	private void Purchase(string productId)
	{
		// Read before buying because the callback runs only after PlayerService has replaced the
		// player with the credited one, so the balance from before is gone by then.
		int oldAmount = PlayerService.Instance.Player.player.balance.season_pass;
		UIManagerScript.Instance.ShowAlertProcessing();
		IAPService.Instance.BuyProduct(productId, result =>
		{
			if (!result.Success)
			{
				// The processing alert stays open and becomes this error text, with its close
				// button shown again by ShowAlert.
				UIManagerScript.Instance.ShowAlert(Localize.GetWord("purchase_failed", "Purchase failed: ") + result.Error);
				return;
			}
			UIManagerScript.Instance.CloseAlertPanel();
			if (productId == seasonPassesProductId)
			{
				PurchasePassesCompletePanel completePanel = UIManagerScript.Instance.purchasePassesCompletePanel.GetComponent<PurchasePassesCompletePanel>();
				completePanel.SetOldAmount(oldAmount);
				completePanel.SetPurchasedProductIcon(productId);
				UIManagerScript.Instance.IsEnablePurchasePassesCompletePanel = true;
			}
			else
			{
				UIManagerScript.Instance.IsEnableSubscriptionPanel = false;
			}
		});
	}//
}//
