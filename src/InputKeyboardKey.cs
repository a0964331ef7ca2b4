/*
 * A click hands the key to InputKeyboard.PlaceKey, which writes its keyValue into the selected
 * cell.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputKeyboardKey : MonoBehaviour, IPointerClickHandler
{
	public bool isDisable;
	public string keyValue;

	public void OnPointerClick(PointerEventData eventData)
	{
		InputKeyboard.Instance.PlaceKey(this);
	}//
}//
