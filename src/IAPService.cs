using System;
using System.Collections;
using UnityEngine.Purchasing;

public class IAPService : CSharpSingleton<IAPService>
{
	public Product GetProduct(string productId)
	{
		return AppStore.GetProduct(productId);
	}//

	/// <summary>
	/// Buys the product from the app store; the game server then credits the player with what was sold.
	/// </summary>
	public void BuyProduct(string productId, Action<BaseAPI> callback)
	{
		AppStore.Purchase(GetProduct(productId),
			product => UIManagerScript.Instance.StartCoroutine(Credit(product, callback)),
			error => callback(new BaseAPI { Error = error }));
	}//

	IEnumerator Credit(Product product, Action<BaseAPI> callback)
	{
		BaseAPI api = new BaseAPI();
		yield return PlayerService.Instance.Send(api, "credit", "product_id", product.definitionId);
		callback(api);
	}//
}//
