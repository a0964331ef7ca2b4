/*
 * Handles the prompt shown after a purchase. Facebook login and Not now both close the panel, then
 * run and clear the static callback that another screen left pending. Closing with the close
 * button hides the panel without running or clearing the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PurchaseCompletePanelScript : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances and set before the panel is shown, for example to open the episodes
	/// of a season that was just bought.
	/// </summary>
	public static Action callback;

	public void OnFacebookLoginButtonClick ()
	{
		if (!UIManagerScript.Instance.IsEnableProgressPanel)
		{
			UIManagerScript.Instance.IsEnableProgressPanel = true;
		}
		MSP_FacebookShareScript.Instance.postingScreenName = "purchaseComplete";
		
		SA_Singleton<SPFacebook>.instance.Login();
		
		UIManagerScript.Instance.IsEnablePurchaseCompletePanel = false;

		if (callback != null)
		{
			callback();
		}
		callback = null;
	}

	public void OnNotNowButtonClick ()
	{
		if (!UIManagerScript.Instance.IsEnableProgressPanel)
		{
			UIManagerScript.Instance.IsEnableProgressPanel = true;
		}
		UIManagerScript.Instance.IsEnablePurchaseCompletePanel = false;

		if (callback != null)
		{
			callback();
		}
		callback = null;
	}

	public void OnCloseButtonClick ()
	{
		UIManagerScript.Instance.IsEnablePurchaseCompletePanel = false;
		AudioManager.Instance.PlayAudioClip ("buttonpress");
	}
}
