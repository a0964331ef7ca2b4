/*
 * Plays the pass effect on this canvas. MoveIconPass clones the pass icon at a point, and a
 * coroutine slides it onto the balance text. The coroutine then writes the new balance and makes
 * the green overlay fully opaque.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UiEffectsCanvasManager : MonoBehaviour
{
	public static UiEffectsCanvasManager Instance;
	public GameObject iconPass;
	public Text passesBalanceText;
	public Image greenObject;

	void Awake()
	{
		Instance = this;
	}

	public float AlphaGreenObject
	{
		get { return greenObject.color.a; }
		set { greenObject.color = new Color(0, 1, 0, value); }
	}

	/// <summary>
	/// A pass icon flies from the position to the passes balance, which then shows the new balance.
	/// </summary>
	public void MoveIconPass(Vector3 position, int balance)
	{
		GameObject icon = Instantiate(iconPass);
		icon.transform.SetParent(transform, false);
		icon.transform.position = position;
		icon.SetActive(true);
		StartCoroutine(MoveIconPassCoroutine(icon, balance));
	}//

	IEnumerator MoveIconPassCoroutine(GameObject icon, int balance)
	{
		Vector3 start = icon.transform.position;
		// t grows by frame time over 0.5, so the flight lasts about half a second at any frame
		// rate. The last frame may leave t short of 1, which is why the icon snaps to the target
		// after the loop.
		for (float t = 0; t < 1; t += Time.deltaTime / 0.5f)
		{
			icon.transform.position = Vector3.Lerp(start, passesBalanceText.transform.position, t);
			yield return null;
		}
		icon.transform.position = passesBalanceText.transform.position;
		passesBalanceText.text = balance.ToString();
		AlphaGreenObject = 1;
		Destroy(icon);
	}//
}//
