/*
 * Sends a named custom event, with optional parameters, to Unity Analytics and ignores the result
 * it returns.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public class UnityAnalyticManagerScript : CSharpSingleton<UnityAnalyticManagerScript>
{
	public void SetAnalyticCustomEvent(string eventName, Dictionary<string, object> eventData = null)
	{
		Analytics.CustomEvent(eventName, eventData);
	}//
}//
