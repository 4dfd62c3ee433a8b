/*
 * Shows a one-time tutorial hint when the player enters this trigger: an object named Jump or
 * Slide freezes time and shows its image. Touch is polled in Update, which still runs at timeScale
 * 0. A swipe in the shown direction hides the image, restores time and makes the character jump or
 * slide; objects with any other name do nothing.
 */
using UnityEngine;


public class JumpTutorial : MonoBehaviour {
	public GameObject JumpImage;
	public GameObject SlideImage;
	public GameObject hideObj;
	bool onRepeat;
	bool onShow;
	float startTouchPosition;
	float endTouchPosition;
	CharacterControl cc;


	// Use this for initialization
	void Start () {
		cc = FindObjectOfType(typeof(CharacterControl)) as CharacterControl;
	}

	// Update is called once per frame
	void Update () {
		checkTouch();
	}



	void OnTriggerEnter(Collider other) {
		// onRepeat limits each trigger to one showing, and it is never cleared.
		if (!onRepeat) {
			if (gameObject.name == "Jump") {
				onRepeat = true;
				ShowJump();
			}
			else if (gameObject.name == "Slide") {
				onRepeat = true;
				ShowSlide();
			}
		}
	}

	void ShowJump () {
        Time.timeScale = 0;
		onShow = true;
		if (JumpImage) {
			JumpImage.SetActive(true);
		}
	}
	void HideJump () {
		Time.timeScale = 1;
		onShow = false;
		if (JumpImage) {
			JumpImage.SetActive(false);
		}
		cc.Jump();
	}


	void ShowSlide () {
		print("coming");
        Time.timeScale = 0;
		onShow = true;
		if (SlideImage) {
			SlideImage.SetActive(true);
		}
	}
	void HideSlide () {
        Time.timeScale = 1;
		onShow = false;
		if (SlideImage) {
			SlideImage.SetActive(false);
		}
		cc.Slide();
	}

	void checkTouch () {
		for (int j = 0; j < Input.touchCount ; j++) {
			Touch t = Input.GetTouch(j);
			if (t.phase == TouchPhase.Began) {
				
				startTouchPosition = t.position.y;
			}
			else if (t.phase == TouchPhase.Ended ) {
				
				endTouchPosition = t.position.y;
				// While its hint shows, a swipe of more than 15 pixels the shown way restores time
				// and performs the move.
				if (onShow && gameObject.name == "Jump" && endTouchPosition > startTouchPosition + 15) {
                    HideJump();
					
				}
				else if (onShow && gameObject.name == "Slide" && endTouchPosition < startTouchPosition - 15) {
                    HideSlide();
				}

			}
		}
	}
}
