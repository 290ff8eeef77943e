/*
 * Waits half a second on start, then loads the Gameplay scene by name.
 */
using UnityEngine;
using System.Collections;

public class SplashManager : MonoBehaviour 
{

	void Start ()
	{
		StartCoroutine (GoToGameplay ());
	}

	void Update () 
	{
	}

	IEnumerator GoToGameplay()
	{
		yield return new WaitForSeconds (0.5f);
		Application.LoadLevel ("Gameplay");
	}
}
