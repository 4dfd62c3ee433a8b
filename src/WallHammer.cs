/*
 * Every 2.1 seconds fires "Play" on one random hammer's Animator; the upper bound is excluded, so
 * the index stays in range.
 */
using UnityEngine;

public class WallHammer : MonoBehaviour
{
	public GameObject[] Hammers;
	bool OnRepeat;

	void Update()
	{
		if (!OnRepeat) {
			OnRepeat = true;
			Invoke ("PlayHammer", 2.1f);
		}
	}

	void PlayHammer()
	{
		int f = Random.Range (0, Hammers.Length);

		if (Hammers[f]) {
			Hammers [f].GetComponent<Animator>().SetTrigger ("Play");
		}

		OnRepeat = false;
	}


}
