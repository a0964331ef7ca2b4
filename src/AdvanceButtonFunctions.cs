using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AdvanceButtonFunctions : MonoBehaviour,IPointerDownHandler,IPointerUpHandler , IPointerClickHandler {

    public string aname;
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
    public void OnPointerDown(PointerEventData eventData)
    {
        if(btn.interactable==false)
            return;

        if (isAdvanceButton)
        {
            
            for (int i = 0; i < changeColorTexts.Length; i++)
            {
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
            for (int i = 0; i < changeColorTexts.Length; i++)
            {
                changeColorTexts[i].color = Color.white;
            }

            for (int i = 0; i < changeColorImages.Length; i++)
            {
                changeColorImages[i].color = Color.white;
            }
        }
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
            PuzzleTitleSeason season = CSharpSingleton<PuzzleCatalogService>.Instance.GetSeason(aname) ?? new PuzzleTitleSeason { SeasonID = aname };
            CSharpSingleton<PlayerStoreService>.Instance.PurchaseSeason(PuzzleCategoryManager.Instance.Category, season, OnSeasonPurchased);
        }
    }

    void OnSeasonPurchased(BaseAPI result)
    {
        youhaveSeasonObject.SetActive(result.Success);
        youDontHaveSeasonObject.SetActive(!result.Success);
    }
}//
