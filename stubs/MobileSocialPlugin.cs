// Stand-in for the Mobile Social Plugin (SPFacebook, SA_Singleton, SA_StatusBar, SPShareUtility), which
// cannot be had here. Sign-in is a plain stand-in: logging in signs in this machine's user at once, and the
// device keeps the sign-in (in PlayerPrefs) as the SDK keeps its token; posts and shares are printed; the
// user likes no page.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> where T : new()
{
    static T current;

    public static T instance
    {
        get
        {
            if (current == null)
            {
                current = new T();
            }
            return current;
        }
    }
}

public class SPFacebook : SA_Singleton<SPFacebook>
{
    Dictionary<string, List<Action>> listeners = new Dictionary<string, List<Action>>();
    List<string> likedPages = new List<string>();

    public bool IsLoggedIn
    {
        get { return UserId != string.Empty; }
    }

    public string UserId
    {
        get { return PlayerPrefs.GetString("facebook_user_id"); }
    }

    public void addEventListener(string eventName, Action handler)
    {
        if (!listeners.ContainsKey(eventName))
        {
            listeners[eventName] = new List<Action>();
        }
        listeners[eventName].Add(handler);
    }

    public void removeEventListener(string eventName, Action handler)
    {
        if (listeners.ContainsKey(eventName))
        {
            listeners[eventName].Remove(handler);
        }
    }

    void Dispatch(string eventName)
    {
        if (listeners.ContainsKey(eventName))
        {
            Array.ForEach(listeners[eventName].ToArray(), handler => handler());
        }
    }

    public void Init()
    {
        Dispatch("facebook_inited");
    }

    public void Login(params string[] scopes)
    {
        PlayerPrefs.SetString("facebook_user_id", Environment.UserName);
        Dispatch("authentication_succeeded");
    }

    public void Post(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture)
    {
        Console.WriteLine("Facebook post: " + string.Join(" | ", linkName, linkCaption, linkDescription, link, picture));
        Dispatch(IsLoggedIn ? "post_succeeded" : "post_failed");
    }

    public bool IsUserLikesPage(string userId, string pageId)
    {
        return likedPages.Contains(pageId);
    }

    public void LoadLikes(string userId, string pageId)
    {
        Dispatch("likes_list_loaded");
    }
}

public static class SPShareUtility
{
    public static void FacebookShare(string text, Texture2D texture = null)
    {
        Console.WriteLine("Facebook share: " + text + (texture == null ? "" : " [image " + texture.width + "x" + texture.height + "]"));
    }
}

namespace UnionAssets.FLE
{
    public static class SA_StatusBar
    {
        static string current = "";

        public static string text
        {
            get { return current; }
            set
            {
                current = value;
                Console.WriteLine("Status: " + value);
            }
        }
    }
}
