/*
 * Plays a timed transition each time this object is enabled. After Start_Wait seconds a fade-in
 * overlay shows for two seconds. Then the listed objects are toggled or, when Win is set,
 * GameManager.Level_Complete is raised. Finally the fade-out overlay shows and the object disables
 * itself two seconds later.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class Fade : MonoBehaviour
{
	public GameObject FadeIn;
	public GameObject FadeOut;
	public GameObject[] ObjectsToActivate;
	public GameObject[] ObjectsToDeactivate;
	public float Start_Wait;
	public bool Win;

	void OnEnable()
	{
		// Both overlays are reset here because a previous run leaves FadeOut active.
		FadeIn.SetActive(false);
		FadeOut.SetActive(false);
		StartCoroutine("Activate");
	}

	void Update()
	{
	}

	public IEnumerator Activate()
	{
		yield return new WaitForSeconds(Start_Wait);

		FadeIn.SetActive(true);

		yield return new WaitForSeconds(2f);

		FadeIn.SetActive(false);

		if(!Win)
		{
			for(int i = 0; i < ObjectsToActivate.Length; i++)
			{
				ObjectsToActivate[i].SetActive(true);
			}

			for(int i = 0; i < ObjectsToDeactivate.Length; i++)
			{
				ObjectsToDeactivate[i].SetActive(false);
			}
		}
		else
		{
			GameManager.Level_Complete = true;
		}

		FadeOut.SetActive(true);

		yield return new WaitForSeconds(2f);

		gameObject.SetActive(false);
	}
}
