/*
 * Swings the object through the angles in Rotations in a loop, either about x or about z with x
 * fixed at -90. It eases from the previous angle to the next, then pauses Wait seconds.
 */
using UnityEngine;

public class StopHurdle : MonoBehaviour
{
	public float[] Rotations;
	float t;
	float PreviousVal;
	public float Wait;
	bool onRepeat;
	public bool isX;
	int i;

	void Start()
	{
		PreviousVal = 0;
		i = 0;
	}

	void Update()
	{
		RotateIt();
	}

	public void RotateIt()
	{
		if (isX) {
			transform.localRotation  = Quaternion.Euler (Mathf.Lerp (PreviousVal, Rotations [i], t), 0, 0);
		}else
			transform.localRotation = Quaternion.Euler (-90, 0, Mathf.Lerp (PreviousVal, Rotations [i], t));
		
		if (t < 1) {
			// Adding 0.3 per second makes each swing take about 3.3 seconds.
			t += 0.3f * Time.deltaTime;
		}
		// The flag allows only one scheduled WaitHere per pause; WaitHere resets t to start the
		// next swing.
		if (t > 1 && !onRepeat) {
			onRepeat = true;
			Invoke ("WaitHere",Wait);
		}
	}


	public int getI()
	{
		// The reached angle becomes the next swing's start, and the index wraps to 0 after the
		// last entry.
		PreviousVal = Rotations [i];
		i++;

		if (i == Rotations.Length) {
			i = 0;
		}

		return i;
	}

	public void WaitHere()
	{
		i = getI ();
		t = 0;
		onRepeat = false;
	}
}
