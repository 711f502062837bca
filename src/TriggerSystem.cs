/*
 * Reacts when a collider tagged with Tag enters this trigger, in one of three exclusive modes:
 * win, loss, or toggling the listed objects.
 */
using UnityEngine;

public class TriggerSystem : MonoBehaviour {

	public GameObject[] ObjectsToActivate;
	public GameObject[] ObjectsToDeactivate;
	public string Tag;
	public bool ToDestroy;

	public bool WinTrigger;
	public bool LooseTrigger;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == Tag) 
		{
			// Checked first, so with both flags set only the win is raised; this path deactivates
			// objects but activates none.
			if(WinTrigger)
			{
				GameManager.Level_Complete = true;
				for (int i = 0; i < ObjectsToDeactivate.Length; i++) 
				{
					ObjectsToDeactivate [i].SetActive (false);
				}
			}
			else if(LooseTrigger)
			{
			    GameManager.Level_Failed = true;
			}
			else
			{
				for (int i = 0; i < ObjectsToActivate.Length; i++) 
				{
					ObjectsToActivate [i].SetActive (true);
				}
				for (int i = 0; i < ObjectsToDeactivate.Length; i++) 
				{
					ObjectsToDeactivate [i].SetActive (false);
				}
			}
			// Applies in every mode, making the trigger fire only once.
			if(ToDestroy)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
