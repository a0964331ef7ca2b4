using UnityEngine;
using UnityEngine.UI;

public static class ImageExt
{
	/// <summary>
	/// Frees the downloaded sprite that the image shows over its own.
	/// </summary>
	public static void DestroyOverrideSprite(Image image)
	{
		if (image.overrideSprite != null)
		{
			Object.Destroy(image.overrideSprite);
			image.overrideSprite = null;
		}
	}//
}//
