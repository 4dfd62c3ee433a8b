/*
 * Runs the main menu. On load it resets the time scale, hides the exit dialog and shows the saved
 * star and coin totals. It then reveals the menu buttons one at a time, from the last array entry
 * down to the first, 0.7 seconds apart. Play loads the character selection scene in the background
 * behind a loading panel, and the scene opens only once the fill bar is full. Exit hides all
 * buttons and opens a confirmation dialog; cancelling it starts the staggered reveal again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuHandler : MonoBehaviour
{

	public GameObject ExitDialogue;
	public GameObject[] UIButtons;

	public GameObject Loading;
	public GameObject slider;
	public GameObject removeadd;

	public AudioClip buttonSound;
	int buttonCounter;
	public static bool isAgain = false;

	public Text StarText;
	public Text CoinText;

	//===========================================
	void Awake()
	{
		Time.timeScale = 1f;
		ExitDialogue.SetActive(false);
		SetStars();
		SetCoins();
	}

	void Start()
	{
		// Counting down from the last index means the first button appears last; the chain ends
		// when the counter drops below zero.
		buttonCounter = UIButtons.Length-1;
		ShowButton(buttonCounter);
	}

	public void ShowButton(int buttonNo)
	{
		if(buttonNo>=0)
		{
			UIButtons[buttonNo].SetActive(true);
			// Each wait decrements the counter and calls ShowButton again, so the coroutine chains
			// itself until the counter drops below zero.
			StartCoroutine("WaitForSecond");
		}
	}

IEnumerator WaitForSecond()
{
	yield return new WaitForSeconds(.7f);
	buttonCounter--;
	ShowButton(buttonCounter);
}

public void OnPlayPress()
{
	Camera.main.GetComponent<AudioSource>().PlayOneShot(buttonSound);
	StartCoroutine("wait_for_loading");
}

IEnumerator wait_for_loading(){
	yield return null;

	Loading.SetActive(true);							
	AsyncOperation ao = SceneManager.LoadSceneAsync("CharacterSelection");
	ao.allowSceneActivation = false;

	while(!ao.isDone){				
		// While activation is held back, Unity stops async progress at 0.9, so dividing by 0.9
		// maps the loaded state to 1.
		float progress = Mathf.Clamp01(ao.progress / .9f);				

		if (progress == 1) {		
			// Once loading is done, the bar grows by 0.025 per frame, so it fills from empty in
			// about 40 frames; Image clamps fillAmount to the range 0 to 1.
			slider.GetComponent<Image> ().fillAmount += 0.025f;
		}

		if (slider.GetComponent<Image> ().fillAmount == 1) {
			ao.allowSceneActivation = true;
		}				
		yield return null;
	}
}

public void onExitPress()
{
	Camera.main.GetComponent<AudioSource>().PlayOneShot(buttonSound);
	foreach (GameObject item in UIButtons){
		item.SetActive(false);
	}
	ExitDialogue.SetActive(true);
}

public void onRateUsPress()
{
	Camera.main.GetComponent<AudioSource>().PlayOneShot(buttonSound);
	Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.runnergame");
}

public void onMoreAppsPress()
{
	Camera.main.GetComponent<AudioSource>().PlayOneShot(buttonSound);
	Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
}

public void ExitGame()
{
	Camera.main.GetComponent<AudioSource>().PlayOneShot(buttonSound);
	Application.Quit();
}

public void DoNotExitGame()
{
	Camera.main.GetComponent<AudioSource>().PlayOneShot(buttonSound);
	ExitDialogue.SetActive(false);
	// Resetting the counter makes the reveal run again over every button.
	buttonCounter = UIButtons.Length-1;
	ShowButton(buttonCounter);
}

public void SetStars()
{
	StarText.text = PlayerPrefs.GetInt("Stars").ToString();
}

public void SetCoins()
{
	CoinText.text = PlayerPrefs.GetInt("coins").ToString();
}

}
