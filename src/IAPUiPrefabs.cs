using UnityEngine;

/// <summary>
/// The icons of the store's products.
/// </summary>
public class IAPUiPrefabs : MonoBehaviour
{
	public string[] productIds;
	public Sprite[] icons;

	public Sprite GetIconImage(string productId)
	{
		int index = System.Array.IndexOf(productIds, productId);
		return index < 0 ? null : icons[index];
	}//
}//
