/*
 * Drives the animator's MovZ value and fires Jump or Slide triggers from vertical swipes.
 * moveForward and moveBackward set isPressing and pull the value toward 1 or -1. After StopPlayer
 * clears isPressing, each frame eases the value back toward 0.
 */
using UnityEngine;

public class RunnerController : MonoBehaviour {

Animator anim;
Vector3 movement;
float startTouchPosition,endTouchPosition;
Rigidbody rb;


public bool isPressing;

void Start()
	{
    anim = GetComponent<Animator>();
    rb = GetComponent<Rigidbody>();
    movement = Vector3.zero;
	}

void Update()
	{
	if (!isPressing){
		Stop();
		}
	checkTouch();
	}
public void moveForward(){
    isPressing= true;
    // Lerp at 0.8 covers 80% of the gap per call: from 0, one call gives 0.8 and a second gives
    // 0.96.
    movement.z = Mathf.Lerp(movement.z, 1, 0.8f);
    setAnimator();
	}

public void moveBackward(){
    isPressing= true;
    movement.z = Mathf.Lerp(movement.z, -1, 0.8f);
    setAnimator();
	}

public void StopPlayer(){
	isPressing = false;
	}

public void Stop(){
	// Each frame covers 6% of the gap to 0, so a value of 1 drops to 0.94 after one frame and
	// decays gradually.
	movement.z = Mathf.Lerp(movement.z, 0, 0.06f);
	setAnimator();
	}

public void Jump(){
	anim.SetTrigger("Jump");
	}

public void Slide(){
	anim.SetTrigger("Slide");
	}

public void setAnimator(){
	anim.SetFloat("MovZ", movement.z);
	}

void checkTouch(){
	for (int i = 0; i < Input.touchCount; ++i){
		Touch touch = Input.GetTouch(i);
		if(touch.phase == TouchPhase.Began){
			startTouchPosition = touch.position.y;
			}
		else if(touch.phase == TouchPhase.Ended){
			endTouchPosition = touch.position.y;
				
			// A swipe must end more than 70 pixels above or below its start; shorter moves trigger
			// nothing.
			if(endTouchPosition > startTouchPosition + 70){
				Jump();
				}
			else if(endTouchPosition < startTouchPosition - 70){
				Slide();
				}
			}
		}
	}
}
