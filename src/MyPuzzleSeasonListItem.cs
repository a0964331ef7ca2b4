/*
 * References to a season entry's title background, name, loading marker, image and button.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyPuzzleSeasonListItem : MonoBehaviour
{
	public GameObject seasonTitleBg;
	public Text SeasonNameText;
	public GameObject LoadingObject;
	public Image SeasonImage;
	public Button Button;
}//
