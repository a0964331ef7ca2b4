using System;
using System.Collections;
using System.Collections.Generic;
using Galrerex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header bar actions: back, bug report by mail, a single-cell hint and settings.
/// </summary>
public class HeaderPanelScript : MonoBehaviour
{
    private HintScript hintScript;
	
    // Update is called once per frame
    private void Update()
    {
        // Back is polled every frame for the Escape key.
        Back();
    }

    //function to go back whrn the back button is pressed 
    private void Back()
    {
        // Escape acts only on the panel named as the current back panel, and only when isOpenPopUp
        // returns true.
        if ((Input.GetKeyDown(KeyCode.Escape)) && (gameObject.name == UIManagerScript.Instance.backPanelName) && UIManagerScript.Instance.isOpenPopUp())
        {
            OnBackClick();
        }
    }

	//function when just before the back button is clicked
    public void OnBackClick()
    {
	    // Runs as a coroutine so the progress panel can be hidden a frame later.
	    StartCoroutine(BackButton());
    }
	
    //function when the back button is clicked
    private IEnumerator BackButton()
    {
	    //check wether the progess is still on
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            // The progress panel covers the switch back to the startup panel.
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }
      //disable game screen
        OrientationManager.Instance.isPlayAreaOn = false;
        AudioManager.Instance.PlayAudioClip("buttonpress");
        //resuming back the question complte states
        PuzzleCategoryManager.Instance.ResumePuzzleStatus();

        //enable the startup panel of the puzzle
        UIManagerScript.Instance.IsEnableStartUpPanel = true;
        //setting back button active because it was turned of during loading screen for optimation purpose
        if (GameManagerScript.Instance.backPanel != null)
        {
            GameManagerScript.Instance.backPanel.SetActive(true);
        }
        //wait till the panel is disable
        yield return null;
        // Runs one frame after the panels were switched.
        UIManagerScript.Instance.IsEnableProgressPanel = false;
    }

    //when report button called
    public void OnReportButtonClicked()
    {
        string strEmailReceiver = "bugreports@puzzle-support.example";

        // Get puzzle id string
        string puzzleId = PuzzleStateService.CurrentPuzzleState.puzzleId;
        // The puzzle id goes into the subject so reports can be sorted by level.
        string strSubject = "Level Bug Report " + puzzleId;

        // Get the state string
        string stateString = ("Please Enter your message here" +
                              "\n\n\n\n________\n\nPlease Do Not Modify This" +
                              "\n\nModel: " + SystemInfo.deviceModel +
                              "\n\nOS: " + SystemInfo.operatingSystem +
                              "\n\nPlayerID: " + CSharpSingleton<PlayerService>.Instance.Player.player.player_id +
                              "\n\nSavedPuzzleState: " + PuzzleStateService.GetStateString(puzzleId) +
                              "\n\n________\n");


        // Encode the subject and the state of the puzzle for the URL.
        strSubject = WWW.EscapeURL(strSubject).Replace("+", "%20");
        // EscapeURL encodes spaces as "+", which mail clients show literally in mailto links, so
        // they are turned into %20.
        stateString = WWW.EscapeURL(stateString).Replace("+", "%20");

        // Opens the device's default mail client with the subject and body filled in.
        Application.OpenURL("mailto:" + strEmailReceiver + "?subject=" +
                            strSubject + "&body=" + stateString);

    }

    public void OnCheatButtonClicked()
    {
        // The FindObjectOfType search runs only until a HintScript is found. If there is none, the
        // button does nothing.
        if (hintScript == null)
        {
            hintScript = FindObjectOfType<HintScript>();
        }
        if (hintScript != null)
        {
            hintScript.PlaceSingleCellWithinWord();
        }
    }

    /// <summary>
    /// The puzzle status is also saved when the app quits, not only on back.
    /// </summary>
    void OnApplicationQuit()
    {
        // Update queue
        PuzzleCategoryManager.Instance.ResumePuzzleStatus();
    }

    //shows the setting pannel
    public void OnSettingButtonClick()
    {
        UIManagerScript.Instance.IsEnableSettingPanel = true;
        AudioManager.Instance.PlayAudioClip("buttonpress");
    }
}
