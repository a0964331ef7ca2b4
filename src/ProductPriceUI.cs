/*
 * Shows the localized price of the IAP product named by productId in label. It refreshes on Start
 * and on every enable, and blanks the label when IAPService has no such product.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Represents UI text box with product price
/// </summary>
public class ProductPriceUI : MonoBehaviour
{
    [SerializeField]
    private string productId;
    [SerializeField]
    private Text label;

    private void Start()
    {
        UpdatePriceTag();
    }

    private void OnEnable()
    {
        UpdatePriceTag();
    }

    private void UpdatePriceTag()
    {
        var product = IAPService.Instance.GetProduct(productId);
        
        if (product != null)
        {
            label.text = product.metadata.localizedPriceString;
        }
        else
        {
            label.text = string.Empty;
        }
    }
}
