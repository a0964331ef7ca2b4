using System;
using UnityEngine;

/// <summary>
/// Hands an animation clip's event on to the scripts that listen for it.
/// </summary>
public class AnimatioEventListener : MonoBehaviour
{
	public event Action onEventTriggered;

	// called by the animation event
	public void TriggerEvent()
	{
		if (onEventTriggered != null)
		{
			onEventTriggered();
		}
	}//
}//
