/*
 * On the first trigger entry it tells the game manager the game has finished, slows time to 0.4
 * and swaps to the finish camera. After CoroutineWait it restores normal time and the main camera,
 * then reports the win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowFinishCameras : MonoBehaviour
{
public GameObject MainCam,FinishCam,FinishCam1,FadeImage;
public float CoroutineWait;
bool isOnRepeat;
public GameManager gm;

void Start()
{
    isOnRepeat = false;
}

void OnTriggerEnter(Collider other){
// Later trigger entries are ignored once the flag is set.
if (!isOnRepeat) {
    isOnRepeat = true;

	gm.FinishGame();
	Time.timeScale = 0.4f;
	MainCam.SetActive(false);
	FinishCam.SetActive(true);

	StartCoroutine("ShowSecondCam");
	StartCoroutine("AfterFinish");
	}
}

IEnumerator ShowSecondCam()
	{
    yield return new WaitForSeconds(CoroutineWait/2f);

	}

IEnumerator AfterFinish()
{
    // WaitForSeconds uses scaled time, so at 0.4 a wait of 2 lasts 5 real seconds.
    yield return new WaitForSeconds(CoroutineWait);
	Time.timeScale = 1f;
	FinishCam.SetActive(false);
	MainCam.SetActive(true);
	gm.GameWin();
}

}
