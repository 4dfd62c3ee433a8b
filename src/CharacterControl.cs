/*
 * Moves the rider along x by Val times speed each frame until finished, and fires Jump or Slide
 * triggers only while allowed.
 */
using UnityEngine;

public class CharacterControl : MonoBehaviour {
	// The speed that the controls set, from -1 to 1.
	public float Val;
	public float speed;
	public bool finished;
	public bool canJump = true;
	public bool canSlide = true;

	void Update () {
		if (!finished) {
			// Val 0.5 at speed 10 over a 0.02 s frame moves it 0.1.
			transform.position = transform.position + new Vector3(Val * speed * Time.deltaTime, 0, 0);
		}
	}

	public void Jump () {
		if (canJump) {
			GetComponent<Animator>().SetTrigger("Jump");
		}
	}

	public void Slide () {
		if (canSlide) {
			GetComponent<Animator>().SetTrigger("Slide");
		}
	}

	public void Win () {
		finished = true;
	}
}
