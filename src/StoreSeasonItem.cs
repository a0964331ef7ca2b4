/*
 * Fields point at a store season entry's widgets, among them the owned and not-owned markers; any
 * pointer click on the entry runs its Button listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoreSeasonItem : MonoBehaviour, IPointerClickHandler
{
	public GameObject LoadingObject;
	public Text SeasonInfoText;
	public GameObject AlreadyOwnedObject;
	public GameObject NonOwnedObject;
	public GameObject NewestImageObject;
	public Image SeasonImage;
	public UnityEvent Button = new UnityEvent();

	public void OnPointerClick(PointerEventData eventData)
	{
		Button.Invoke();
	}
}//
