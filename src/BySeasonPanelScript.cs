/*
 * Fills the season panel's title and button labels each time it is shown and handles its buttons.
 * OnEnable reads the current subcategory and season keys from PuzzleCategoryManager, turns them
 * into display titles and joins them with a space, so titles "Crime" and "Season 2" give "Crime
 * Season 2" on both labels. The three subscription buttons only write a log line.
 */
using UnityEngine;
using UnityEngine.UI;

public class BySeasonPanelScript : MonoBehaviour {

    public Text seasionPanelTitle;
    public Text seasionButtonTitle;

	
	void OnEnable () {
        string currentSubCategoryName = PuzzleCategoryManager.Instance.SubCategory;
        string currentSeason = PuzzleCategoryManager.Instance.Season;
        // An unknown key yields an empty title, leaving a stray leading or trailing space in the
        // label.
        string currentSubCategoryTitle = PuzzleCategoryManager.Instance.GetSubCategoryTitle(currentSubCategoryName);
        string currentSeasonTitle = PuzzleCategoryManager.Instance.GetSeasonTitle(currentSeason);
  
        seasionPanelTitle.text = currentSubCategoryTitle  + " " + currentSeasonTitle;
        seasionButtonTitle.text = currentSubCategoryTitle + " " + currentSeasonTitle;
    }

    public void OnCloseButtonClick()
    {
        UIManagerScript.Instance.IsEnableBySeasonPanel = false;
		AudioManager.Instance.PlayAudioClip ("buttonpress" , 1f);
    }

    public void OnMonthToMonthSubscriptionButtonClick()
    {
        Debug.Log("one months");
    }

    public void OnBySeasonButtonClick()
    {
        Debug.Log("six months");
    }

    public void OnOneYearSubscriptionButtonClick()
    {
        Debug.Log("One Year");
    }
	
}//
