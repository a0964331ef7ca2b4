/*
 * Drives a pressable button that darkens its child texts and images while held, turns them white
 * and plays a press sound on release, and, when aname holds a season key, shows the owned or
 * not-owned object and starts a season purchase on click. Start caches the child graphics and the
 * Button, so the pointer handlers rely on Start having run. A click on an unowned season either
 * requests a purchase from PlayerStoreService when the season_pass balance is above zero, or opens
 * the subscription panel on its season-pass view. The purchase callback toggles the same two
 * objects that OnEnable sets.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AdvanceButtonFunctions : MonoBehaviour,IPointerDownHandler,IPointerUpHandler , IPointerClickHandler {

    public string aname;
    /// <summary>
    /// Filled in Start by GetComponentsInChildren, which also returns components on this object
    /// itself.
    /// </summary>
    Text[] changeColorTexts;
    Image[] changeColorImages;
    public bool isAdvanceButton = true;
    Button btn;
    public GameObject youhaveSeasonObject;
    public GameObject youDontHaveSeasonObject;
    
    void Start()
    {
        changeColorTexts = GetComponentsInChildren<Text>();
        changeColorImages = GetComponentsInChildren<Image>();

        btn = GetComponent<Button>();

    }

    //shows whether the player owns the season
    void OnEnable()
    {
        // An empty aname means the button is not tied to a season, so the two ownership objects
        // are left as they are.
        if (aname != string.Empty)
        {
            bool owned = CSharpSingleton<PlayerStoreService>.Instance.IsSeasonPurchased(aname);
            youhaveSeasonObject.SetActive(owned);
            youDontHaveSeasonObject.SetActive(!owned);
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if(btn.interactable==false)
            return;

        if (isAdvanceButton)
        {
            
            for (int i = 0; i < changeColorTexts.Length; i++)
            {
                // Graphics whose object name equals this button's own name keep their colour;
                // every other child turns black while pressed.
                if (changeColorTexts[i].name != name)
                {
                    changeColorTexts[i].color = Color.black;
                }
            }

            for (int i = 0; i < changeColorImages.Length; i++)
            {
                if (changeColorImages[i].name != name)
                {
                    changeColorImages[i].color = Color.black;
                }
            }
            
        }


    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (btn.interactable == false)
            return;

        if (isAdvanceButton)
        {
            // Release whitens every cached graphic, including those skipped on press.
            for (int i = 0; i < changeColorTexts.Length; i++)
            {
                changeColorTexts[i].color = Color.white;
            }

            for (int i = 0; i < changeColorImages.Length; i++)
            {
                changeColorImages[i].color = Color.white;
            }
        }
        // The sound plays on every interactable release, even when isAdvanceButton is false.
        AudioManager.Instance.PlayAudioClip("buttonpress", 1);

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (aname != string.Empty)
        {
            OnSeasonPurchaseClick();
        }
    }

    public void OnSeasonPurchaseClick()
    {
        if (!CSharpSingleton < PlayerStoreService >.Instance.IsSeasonPurchased(aname))
        {
            if (CSharpSingleton<PlayerService>.Instance.Player.player.balance.season_pass > 0)
            {
                // If the catalog has no entry for aname, a season carrying only the ID is sent, so
                // the purchase request still goes ahead.
                PuzzleTitleSeason season = CSharpSingleton<PuzzleCatalogService>.Instance.GetSeason(aname) ?? new PuzzleTitleSeason { SeasonID = aname };
                CSharpSingleton<PlayerStoreService>.Instance.PurchaseSeason(PuzzleCategoryManager.Instance.Category, season, OnSeasonPurchased);
            }
            else
            {
                // No pass left: the subscription panel opens on its season-pass view instead of
                // purchasing.
                UIManagerScript.Instance.subscriptionPanel.SetCurrentState(SubscriptionPanel.State.SeasonPasses);
                UIManagerScript.Instance.IsEnableSubscriptionPanel = true;
            }
        }
    }

    void OnSeasonPurchased(BaseAPI result)
    {
        // A failed purchase leaves the not-owned object showing and raises an alert.
        youhaveSeasonObject.SetActive(result.Success);
        youDontHaveSeasonObject.SetActive(!result.Success);
        if (!result.Success)
        {
            UIManagerScript.Instance.ShowAlert(Localize.GetWord("purchase_season_complete_error", "Something went wrong =("));
        }
    }
}//
