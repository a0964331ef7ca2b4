/*
 * Handles Facebook login, profile lookup and posting for the puzzle screens through the SPFacebook
 * wrapper, and also offers screenshot sharing and a page-like check. Awake registers event
 * handlers and starts initialisation. After login, OnAuth fills the account UI, but it first
 * fetches the profile name through FB.API when none is stored, and FetchProfileCallback saves that
 * name and calls OnAuth again. The two PostWithAuthCheck methods build localized text from the
 * current puzzle and then log in, fetch the missing name, or post; only the last of these sends a
 * post on that call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using System;
using System.Collections.Generic;
using UnionAssets.FLE;
using System.IO;
using Facebook.Unity;

public class MSP_FacebookShareScript : MonoBehaviour {

    public static MSP_FacebookShareScript Instance;
    public Text quationText;
    public GameObject loginButton;
    public GameObject changeAccountButton;
    public Text UserNameText;
    /// <summary>
    /// Kept in PlayerPrefs so it survives restarts. An empty value means no profile name has been
    /// fetched yet, and OnAuth and both post methods test for exactly that.
    /// </summary>
    public string UserName { get { return PlayerPrefs.GetString("escapedUserName", string.Empty); } set { PlayerPrefs.SetString("escapedUserName", value); } }
    /// <summary>
    /// Holds the SPFacebook user id, stored under the key shown. Only FetchProfileCallback writes
    /// it.
    /// </summary>
    public string UserID { get { return PlayerPrefs.GetString("email", string.Empty); } set { PlayerPrefs.SetString("email", value); } }
	private string pageID = "1435528379999137";
	private string pageURL = "https://www.facebook.com/unionassets";
    /// <summary>
    /// Set to "hint" or "episode" by the post methods. The value "changeAccount" makes OnAuth
    /// refetch the profile, and FetchProfileCallback clears it.
    /// </summary>
    public string postingScreenName = string.Empty;
    public string oldUserID = string.Empty;

	void Awake() {
		// Listeners are added before Init so the init and authentication events it raises reach
		// this object.
		SPFacebook.instance.addEventListener("facebook_inited", OnInit);
		SPFacebook.instance.addEventListener("authentication_succeeded", OnAuth);
		SPFacebook.instance.addEventListener("post_failed", OnPostFailed);
		SPFacebook.instance.addEventListener("post_succeeded", OnPost);

		SPFacebook.instance.Init();
		SA_StatusBar.text = "initializing Facebook";
        Instance = this;
	}

    public void PostNativeScreenshot()
    {
        StartCoroutine(PostFBScreenshot());
    }

    public void PostMSG()
    {
		SPShareUtility.FacebookShare("This is my text to share");
    }

	public void PostWithAuthCheck_Hint()
	{
        postingScreenName = "hint";

        PuzzleMetadata puzzle = PuzzleCatalogService.Instance.GetEpisode(PuzzleStateService.CurrentPuzzleState.puzzleId);
        PuzzleTitle title = PuzzleCatalogService.Instance.GetTitle(puzzle.SubCategoryID);

        string subcategoryName = title.SubCategoryName;

        string episode = puzzle.Sequence;

        PuzzleTitleSeason pts = PuzzleCatalogService.Instance.GetSeason(puzzle.SeasonID);
        // Falls back to an empty string when the season record is missing, so the "{season}"
        // placeholder is replaced with nothing.
        string season = pts != null ? pts.Sequence : string.Empty;

        // Keys include the braces and are swapped into each template by ReplaceValues. For
        // example, with UserName "player1" and title "X", "{player} just crushed this {title}
        // puzzle!" becomes "player1 just crushed this X puzzle!".
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("{player}", UserName);
        dic.Add("{title}", subcategoryName);
        dic.Add("{clue}", quationText.text);
        dic.Add("{season}", season.ToString());
        dic.Add("{episode}", episode.ToString());

        var title_text = Localize.GetWord("facebook_hint_title", "This clue stumped me: \"{clue}\""); 
        title_text = title_text.ReplaceValues(dic);

        var msg_text = Localize.GetWord("facebook_hint_description", "TV Show, similar to: \"{title}\"<comma> Season {season} - Episode {episode} Clue: \"{clue}\"");
        msg_text = msg_text.ReplaceValues(dic);

        var msg_text_2 = Localize.GetWord("facebook_hint_description_2", "What do you think the answer might be???");
        msg_text_2 = msg_text_2.ReplaceValues(dic);

        var footer = Localize.GetWord("facebook_hint_footer", "Think it's easy? Try Geekwords yourself!");
        footer = footer.ReplaceValues(dic);

        // The default image is used unless the season has an image. Only the file name of
        // Season_img is kept: "a/b/s2.png" gives facebook_post_image_path + "s2.png".
        string url = GameConfig.facebook_post_image;
        if (pts != null && !string.IsNullOrEmpty(pts.Season_img))
        {
            string filename = Path.GetFileName(pts.Season_img);
            if (!string.IsNullOrEmpty(filename))
            {
                url = GameConfig.facebook_post_image_path + filename;
            }
        }

        // Not logged in means the method only logs in, and a missing name means it only fetches
        // the profile. Neither branch posts, so the user must call this method again to post.
        if (!SPFacebook.instance.IsLoggedIn)
        {
            SPFacebook.instance.Login("publish_actions");
        }
        else {
            if (UserName == string.Empty)
            {
                FetchFBProfile();
            }
            else
            {
                // For hints, the two description texts are joined with a single space into one
                // message.
                SPFacebook.instance.Post(string.Empty, GameConfig.facebook_post_link, title_text, footer, msg_text + " " + msg_text_2, url);
            }
        }
	}

    /// <summary>
    /// Builds the same kind of post as the hint version, but only the player and title placeholders
    /// are filled in.
    /// </summary>
    public void PostWithAuthCheck_Episode()
    {
        postingScreenName = "episode";

        PuzzleMetadata puzzle = PuzzleCatalogService.Instance.GetEpisode(PuzzleStateService.CurrentPuzzleState.puzzleId);
        PuzzleTitle title = PuzzleCatalogService.Instance.GetTitle(puzzle.SubCategoryID);

        PuzzleTitleSeason pts = PuzzleCatalogService.Instance.GetSeason(puzzle.SeasonID);

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("{player}", UserName);
        dic.Add("{title}", title.SubCategoryName);

        var title_text = Localize.GetWord("facebook_complete_title", "Think it's easy? Try Geekwords yourself.");
        title_text = title_text.ReplaceValues(dic);

        var msg_text = Localize.GetWord("facebook_complete_description", "{player} just crushed this {title} puzzle!");
        msg_text = msg_text.ReplaceValues(dic);

        var footer = Localize.GetWord("facebook_complete_footer", "Think it's easy? Try Geekwords yourself.");
        footer = footer.ReplaceValues(dic);


        string url = GameConfig.facebook_post_image;
        if (pts != null && !string.IsNullOrEmpty(pts.Season_img))
        {
            string filename = Path.GetFileName(pts.Season_img);
            if (!string.IsNullOrEmpty(filename))
            {
                url = GameConfig.facebook_post_image_path + filename;
            }
        }
        
        if (!SPFacebook.instance.IsLoggedIn)
        {
            SPFacebook.instance.Login("publish_actions");
        }
        else {
            if (UserName == string.Empty)
            {
                FetchFBProfile();
            }
            else
            {
                SPFacebook.instance.Post(string.Empty, GameConfig.facebook_post_link, title_text, footer, msg_text, url);
            }
        }
    }

    private void FetchFBProfile()
    {
        // The progress panel stays up until FetchProfileCallback hides it.
        if (!UIManagerScript.Instance.IsEnableProgressPanel)
        {
            UIManagerScript.Instance.IsEnableProgressPanel = true;
        }

        // Only the name field is requested; the account id comes from SPFacebook afterwards.
        FB.API("me?fields=name", HttpMethod.GET, FetchProfileCallback, new Dictionary<string, string>());
    }

    private void FetchProfileCallback(IResult result)
    {
        JSONObject json = new JSONObject(result.RawResult);
        // The panel is hidden before the name check, so it also clears when the reply has no name.
        // In that case UserName stays unchanged and OnAuth is not called.
        UIManagerScript.Instance.IsEnableProgressPanel = false;
        if (json.GetField("name") == null)
        {
            return;
        }
        // ToString on a JSON string keeps its quotes, so "\"A B\"" is trimmed to A B before
        // Unescape is applied.
        UserName = json.GetField("name").ToString().Trim(new char[] { '"' }).Unescape();
        UserID = SPFacebook.instance.UserId;
        if (postingScreenName == "changeAccount")
        {
            // the new account's profile is fetched: OnAuth shows it and fetches no more
            postingScreenName = string.Empty;
        }
        OnAuth();
    }

    /// <summary>
    /// Runs as a coroutine, so it must be started through StartCoroutine as PostNativeScreenshot
    /// does.
    /// </summary>
    IEnumerator PostFBScreenshot() {
        //We should only read the screen buffer after rendering is complete
        yield return new WaitForEndOfFrame();
        
        //Create a texture the size of the screen, RGB24 format
        int width = Screen.width;
        int height = Screen.height;
        // RGB24 drops alpha, and false disables mipmaps for this one-off capture.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        //Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // Apply pushes the pixels read by ReadPixels to the texture's GPU copy.
        tex.Apply();

        SPShareUtility.FacebookShare("This is my text to share", tex);

        Destroy(tex);
    }

	/// <summary>
	/// Reached from the authentication event, from OnInit and from FetchProfileCallback. The UI is
	/// only updated once a name is known and no account change is pending.
	/// </summary>
	public void OnAuth() {
        if (UserName == string.Empty || postingScreenName == "changeAccount")
        {
            FetchFBProfile();
        }
        else
        {
            UserNameText.text = "Login as: " + UserName;
            loginButton.SetActive(false);
            changeAccountButton.SetActive(true);
        }
	}


	void OnInit() {
		// If a session already exists at start, this restores the logged-in UI without a new
		// login.
		if(SPFacebook.instance.IsLoggedIn) {
		 	OnAuth();
		}

	}

	void OnPost() {
        
	}

	void OnPostFailed() {

	}


	public void LikePage() {
		Application.OpenURL(pageURL);
	}


	public void CheckLike() {
		bool doesUserLikeThePage =  SPFacebook.instance.IsUserLikesPage(SPFacebook.instance.UserId, pageID);
		// A cached like answers at once. Otherwise a listener is registered and the likes are
		// loaded, and the result is reported in OnLikesLoaded.
		if(doesUserLikeThePage) {
			SA_StatusBar.text = "Current user Likes union assets";
		} else {
			SPFacebook.instance.addEventListener("likes_list_loaded", OnLikesLoaded);
			SPFacebook.instance.LoadLikes(SPFacebook.instance.UserId, pageID);
		}
	}

	private void OnLikesLoaded() {
		// The handler removes itself, so each CheckLike call leads to at most one report per load.
		SPFacebook.instance.removeEventListener("likes_list_loaded", OnLikesLoaded);
		bool doesUserLikeThePage =  SPFacebook.instance.IsUserLikesPage(SPFacebook.instance.UserId, pageID);

		if(doesUserLikeThePage) {
			SA_StatusBar.text = "Current user Likes union assets";
		} else {
			SA_StatusBar.text = "Current user does not like union assets";
		}
	}
}
