/*
 * Exposes its No button to other code; the Facebook button starts SPFacebook login and hides this
 * warning panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseWarningPanel : MonoBehaviour
{
	[SerializeField]
	private Button noButton;

	public Button NoButton
	{
		get { return noButton; }
	}
	
	public void OnFacebookLoginButtonClick ()
	{	
        SA_Singleton<SPFacebook>.instance.Login();

		UIManagerScript.Instance.IsEnablePurchaseWarningPanel = false;
	}
}
