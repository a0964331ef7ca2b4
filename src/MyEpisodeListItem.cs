/*
 * Fields point at one episode entry's widgets; a pointer click anywhere on the entry runs the
 * listeners added to its Button event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MyEpisodeListItem : MonoBehaviour, IPointerClickHandler
{
	public Text Title;
	public GameObject CompleteObject;
	public GameObject LockObject;
	public GameObject ResumeObject;
	public Text ProgressText;
	public Text EpisodeNumberText;
	public Image Image;
	public GameObject PuzzleGridObject;
	public bool busy;
	public UnityEvent Button = new UnityEvent();

	public void OnPointerClick(PointerEventData eventData)
	{
		Button.Invoke();
	}
}//
