using UnityEngine;
using UnityEngine.UI;

public static class ImageExt
{
	/// <summary>
	/// Frees the downloaded sprite that the image shows over its own, and the sprite's texture.
	/// </summary>
	public static void DestroyOverrideSprite(Image image)
	{
		if (image.overrideSprite != null)
		{
			// The texture is destroyed too, because destroying a sprite leaves its texture alive.
			// Use this only on sprites that own their texture.
			Object.Destroy(image.overrideSprite.texture);
			Object.Destroy(image.overrideSprite);
			image.overrideSprite = null;
		}
	}//
}//
