/*
 * Singleton set in Awake; isPlayAreaOn reads and sets the play area's own active flag.
 */
using UnityEngine;

public class OrientationManager : MonoBehaviour
{
	public static OrientationManager Instance;
	public GameObject playArea;

	void Awake()
	{
		Instance = this;
	}

	public bool isPlayAreaOn
	{
		get { return playArea.activeSelf; }
		set { playArea.SetActive(value); }
	}
}//
