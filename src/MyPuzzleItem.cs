/*
 * References to one puzzle entry's loading marker, button and thumbnail image.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyPuzzleItem : MonoBehaviour
{
	public GameObject LoadingObject;
	public Button Button;
	public Image ThumbnailImage;
}//
