/*
 * Runs one gameplay scene. On load it activates the chosen player model and the level stored in
 * PlayerPrefs. It then works out the lives left from the level's limit and the saved ChancesUsed
 * count, and shows them as life icons. A hurdle hit calls DecreaseHealth, which either saves the
 * new count and reloads the scene or, once the limit is reached, opens the revive dialog. A win
 * saves the level's star score, totals stars over levels 1–15, raises the unlock mark and reveals
 * the stars one at a time; the buttons pause, restart, advance or go home behind a fill-bar
 * loading screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class GameManager : MonoBehaviour {
    public GameObject Player;
    public GameObject[] Players;
    public GameObject stars;
    public GameObject Controls;
    public GameObject Levels;
    public GameObject Loading;
    public GameObject slider;
    public GameObject RateUsDialogue;
    public GameObject DeathDialogue;
    public GameObject WinDialogue;
    public GameObject reviveDialogue;
    public GameObject[] Life;
    public GameObject [] LevelsImage;
    public AudioSource AudioHandler;
    public AudioClip buttonSound;
    public int LevelNo;
    int chance;
    int chancesUsed;
    int chanceLimit;
    int starsShown;
    int chancesForRevive;

    void Awake (){
        // This runs in Awake so the selected model is active before Start looks the player up by
        // tag, because tag lookup finds only active objects.
        Players[PlayerPrefs.GetInt("PlayerSelected")].SetActive(true);
    }

	void Start () {      
		chancesUsed = PlayerPrefs.GetInt("ChancesUsed");	
        chancesForRevive = chancesUsed;
		LevelNo = PlayerPrefs.GetInt("LevelNo");
		// LevelNo counts from 1, so level 1 uses child 0 and image 0; LevelNo must be at least 1.
		Levels.transform.GetChild(LevelNo - 1).gameObject.SetActive(true);
        LevelsImage[LevelNo - 1].SetActive(true);
        // This must follow the loading of chancesUsed and LevelNo, because it reads both.
        ChanceManager();   
        Player = GameObject.FindGameObjectWithTag("Player");
        SpawnPlayer();	
	}

	
	void ChanceManager () {

        // Levels 1–6 allow three chances, levels 7–11 allow two, and level 12 and above allow one.
        // Example: level 8 with one chance used gives chance = 2 - 1 = 1 life shown.
        if (LevelNo <= 6)
        {
            chanceLimit = 3;
        }
        else if (LevelNo >= 12)
        {
            chanceLimit = 1;
        }
        else
        {
            chanceLimit = 2;
        }
        chance = chanceLimit-chancesUsed; 
        print("chance: " +chance +" chnacelimit: " + chanceLimit + " chanceUsed: " + chancesUsed);
     	
        HandleHealth(chance);
    }

    public void FinishGame () {
        Player.GetComponent<Animator>().SetTrigger("Win");
        Player.GetComponent<CharacterControl>().Win();
        Destroy(Player.GetComponent<Rigidbody>());
        Controls.SetActive(false);
    }

    public void FinishBehaviour () {
        Player.GetComponent<CharacterControl>().canSlide = false;
        Player.GetComponent<CharacterControl>().canJump = false;
    }


    public void revive () {
       
        // Clearing the saved count makes the reloaded scene start with the level's full limit.
        chancesUsed = 0;
        PlayerPrefs.SetInt("ChancesUsed", chancesUsed);
        SceneManager.LoadScene("GamePlay");
        reviveDialogue.SetActive(false);
    }

	public void SpawnPlayer () {
		Player.transform.position = new Vector3 (49f, -2.408f, 26.75f);

	}

	public void HandleHealth (int val) {
		
		// The first val icons are shown and the rest hidden; a val of zero or less hides them all,
		// and a val above Life.Length shows them all.
		for (var i = 0; i < Life.Length; i++) {
			if (i < val) {
				Life[i].SetActive(true);
			}
			else {
				Life[i].SetActive(false);
			}
		}
	}

	public void DecreaseHealth () {
        
        // This adds one to chancesUsed bit by bit: set low bits are cleared as a carry until a
        // clear bit is found, and that bit is set. Example: 1 (binary 01) clears bit 0 and sets
        // bit 1, giving 2.
        int n = 1;
        while ((chancesUsed & n) != 0 ) {
            chancesUsed &= ~n;
            n <<= 1;
        }
        chancesUsed |= n;
        // Reaching the limit drops the last life icon and opens the revive dialog after 1.3 s
        // without saving the count. Otherwise the count is saved, so the reloaded scene shows one
        // life fewer.
        if (chancesUsed == chanceLimit) {
            chance--;
            HandleHealth(chance);
            Invoke("GameLoss", 1.3f);
        }
        else {
          PlayerPrefs.SetInt("ChancesUsed",chancesUsed);
		  Invoke("RestartLevel", 1.3f);
        }
		
	}

	public void RestartLevel () {
		SceneManager.LoadScene("GamePlay");
	}



	public void GameLoss () {
        Controls.SetActive(false);
        reviveDialogue.SetActive(true);
	}


    public void GameWin () {
        // Every third level (3, 6, 9, ...) also shows the rate dialog.
        if (LevelNo % 3 == 0) {
            RateUsDialogue.SetActive(true);
        }
        WinDialogue.SetActive(true);
        starsShown = 0;
        // Reveals one star every 0.72 s after 0.2 s. starsShown counts them and is reset just
        // above.
        InvokeRepeating("ActiveStars", 0.2f, 0.72f);
        // Stars earned are 3 minus chances used, so a win after one loss earns 2; on level 12 and
        // above any win has 0 used and earns 3.
        PlayerPrefs.SetInt("S"+LevelNo, 3- chancesUsed);
        SetStars();
        UnlockNext();
    }

    public void ActiveStars () {
        print("123");
        // Once as many stars as were earned are shown, CancelInvoke ends the repeat; it cancels
        // every pending Invoke on this component.
        if (starsShown  < (3-chancesUsed)) {
            stars.transform.GetChild(starsShown).gameObject.SetActive(true);
            starsShown++;
        }
        else {
            CancelInvoke();
        }
    }


     public void SetStars () {
        int totalStars =0;
        // This sums the saved scores of levels 1–15; unplayed levels read as 0.
        for (int i = 0 ; i <15 ; i++)
        {
            int star = PlayerPrefs.GetInt("S"+(i+1));
            totalStars = totalStars + star;
        }
        PlayerPrefs.SetInt("Stars", totalStars);
    }

    public void UnlockNext ()
    {
        int ul = PlayerPrefs.GetInt("UnlockLevels");

        // The unlock mark only ever rises, so replaying an earlier level never lowers it.
        if (ul < LevelNo + 1) {
            PlayerPrefs.SetInt("UnlockLevels", LevelNo + 1);
        }
    }


	public void showRateUsDialogue () {
        if (LevelNo % 3 == 0) {
            RateUsDialogue.SetActive(true);
        }
	}

    public void onRateUsPress () {
        AudioHandler.PlayOneShot(buttonSound);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.ridinggame");
    }



    public void Pause () {
        AudioHandler.PlayOneShot(buttonSound);
        // Setting timeScale to 0 halts physics and scaled-time Invokes; it stays at 0 until
        // another call sets it back.
        Time.timeScale = 0;
    }

    public void Resume () {
        AudioHandler.PlayOneShot(buttonSound);
        Time.timeScale = 1;
    }

    public void Next () {
        // Deleting the key makes the next scene start with all its chances.
        PlayerPrefs.DeleteKey("ChancesUsed");
        AudioHandler.PlayOneShot(buttonSound);
        // Level 15 is the last one; after it the player goes to the main menu.
        if (LevelNo < 15) {
            PlayerPrefs.SetInt("LevelNo", LevelNo+1);
            StartCoroutine(wait_for_GamePlay());
        }
        else {
            StartCoroutine(wait_for_Home());
        }
        
    }

	IEnumerator wait_for_GamePlay ()
	{
        // Waits one frame before the loading screen is shown.
        yield return null;
		Loading.SetActive(true);
        stars.SetActive(false);
		AsyncOperation ao = SceneManager.LoadSceneAsync("GamePlay");
		// While activation is held back, the load's progress stops at 0.9. Dividing by 0.9 maps it
		// to 0–1, so 1 means fully loaded.
		ao.allowSceneActivation = false;
		while (!ao.isDone)
		{
			float progress = Mathf.Clamp01(ao.progress / 0.9f);

			if (progress == 1f) {
				// Once the scene is loaded, the bar fills by 0.025 per frame, about 40 frames.
				// Image clamps fillAmount at 1, so the equality test below is reached and the
				// scene then activates.
				slider.GetComponent<Image>().fillAmount += 0.025f;
			}
			if (slider.GetComponent<Image>().fillAmount == 1)
			{
				ao.allowSceneActivation = true;
			}
			yield return null;
		}
	}

    public void Restart () {
        PlayerPrefs.DeleteKey("ChancesUsed");
        // timeScale survives scene loads, so restarting from a paused state needs it set back to
        // 1.
        Time.timeScale = 1;
        AudioHandler.PlayOneShot(buttonSound);
        StartCoroutine(wait_for_Restart());
    }

	/// <summary>
	/// This is the same held-activation, fill-bar sequence as wait_for_GamePlay.
	/// </summary>
	IEnumerator wait_for_Restart ()
	{
        yield return null;
		Loading.SetActive(true);
        stars.SetActive(false);
		AsyncOperation ao = SceneManager.LoadSceneAsync("GamePlay");
		ao.allowSceneActivation = false;
		while (!ao.isDone)
		{
			float progress = Mathf.Clamp01(ao.progress / 0.9f);

			if (progress == 1f) {
				slider.GetComponent<Image>().fillAmount += 0.025f;
			}
			if (slider.GetComponent<Image>().fillAmount == 1)
			{
				ao.allowSceneActivation = true;
			}
			yield return null;
		}
	}

	public void Home () {
        // Clearing the lives count makes the next level played start full.
        PlayerPrefs.DeleteKey("ChancesUsed");
        AudioHandler.PlayOneShot(buttonSound);
		StartCoroutine(wait_for_Home());
	}

	IEnumerator wait_for_Home ()
	{
        yield return null;
		Loading.SetActive(true);
        stars.SetActive(false);

		AsyncOperation ao = SceneManager.LoadSceneAsync("MainMenu");
		ao.allowSceneActivation = false;
		while (!ao.isDone)
		{
			float progress = Mathf.Clamp01(ao.progress / 0.9f);

			if (progress == 1f) {
				slider.GetComponent<Image>().fillAmount += 0.025f;
			}
			if (slider.GetComponent<Image>().fillAmount == 1)
			{
				ao.allowSceneActivation = true;
			}
			yield return null;
		}
	}


}
