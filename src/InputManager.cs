/*
 * Turns button and swipe input into the player's movement value and moves. Forward and Backward
 * set flags that HandleLerp reads each physics step to push cc.Val toward 1 or -1, and Stop lets
 * it drift back to 0. Swipes count only from ValidTouch until 0.8 s after InValidTouch: an upward
 * swipe jumps and a downward one slides.
 */
using UnityEngine;
using DG.Tweening;

public class InputManager : MonoBehaviour {
	public GameObject Player;
	public CharacterControl cc;
	bool fp;
	bool bp;
	float t;
	float startTouchPosition;
	float endTouchPosition;
	bool validTouch;


	void Start () {
		Player = GameObject.FindGameObjectWithTag("Player");
		cc = Player.GetComponent<CharacterControl>();
		fp = false;
		bp = false;
		cc.Val = 0;
	}

	void FixedUpdate () {
		HandleLerp();
		checkTouch();
	}

	void HandleLerp () {
		if (!cc.finished) {
			// t both counts the ramp, growing by 0.04 per step, and serves as the lerp fraction
			// toward 1.
			if (fp && t < 1) {
				t = t + 0.04f;
				cc.Val = Mathf.Lerp (cc.Val, 1, t);
			}
			if (bp) {
				if (t > -1) {
					t = t - 0.04f;
					cc.Val = t;
				}
			}
			else if (!fp) {
				// With no button held, t moves back toward 0 by 0.01 per step from either side and
				// is clamped at 0, so Val settles at rest.
				if (t > 0) {
					t = t - 0.01f;
					if (t < 0) {
						t = 0;
					}
					cc.Val = t;
				}
				else {
					if (t < 0) {
						t = t + 0.01f;
						if (t > 0) {
							t = 0;
						}
						cc.Val = t;

					}
				}
			}
		}
	}

	public void Forward ()
	{
		fp = true;
	}
	public	void Backward ()
	{
		bp = true;
	}

	public void Stop () {
		fp = false;
		bp = false;
	}


	void checkTouch () {
		for (int j = 0; j < Input.touchCount ; j++) {
			if (validTouch) {
				Touch touch = Input.GetTouch(j);
				// The swipe direction comes from where the touch began to where it is released.
				// Equal heights do nothing.
				if (touch.phase == TouchPhase.Began) {
					
					startTouchPosition = touch.position.y;
				}
				else if (touch.phase == TouchPhase.Ended) {
					
					endTouchPosition = touch.position.y;
					if (endTouchPosition > startTouchPosition ) {
						cc.Jump();
					}
					else if (endTouchPosition < startTouchPosition) {
						cc.Slide();
					}
				}
			}
		}
	}

	

	public void ValidTouch () {
		validTouch = true;
	}


	public void InValidTouch () {
		Invoke("Invalid", 0.8f);
	}

	public void Invalid () {
		validTouch = false;
	}
}
