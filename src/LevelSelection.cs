using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelection : MonoBehaviour {
	public GameObject[] Locks;
	public GameObject[] WatchVideo;
	int watchVideoIndex;

	void Start () {
		// Level 1 is always open.
		if (PlayerPrefs.GetInt("UnlockLevels") < 1) {
			PlayerPrefs.SetInt("UnlockLevels", 1);
		}
		UnlockLevels();
		SetWatchVideoIndex();
		SetWatchVideoArray();
	}

	/// <summary>
	/// UnlockLevels is the highest open level, so each level past it shows its lock.
	/// </summary>
	public void UnlockLevels () {
		for (int i = 0; i < Locks.Length; i++) {
			Locks[i].SetActive(i >= PlayerPrefs.GetInt("UnlockLevels"));
		}
	}

	/// <summary>
	/// The first locked level is the one that a video unlocks; past the last level there is none.
	/// </summary>
	public void SetWatchVideoIndex () {
		watchVideoIndex = PlayerPrefs.GetInt("UnlockLevels");
	}

	public void SetWatchVideoArray () {
		for (int i = 0; i < WatchVideo.Length; i++) {
			WatchVideo[i].SetActive(i == watchVideoIndex);
		}
	}

	/// <summary>
	/// Starts an open level; GameManager reads LevelNo 1-based. A locked level does nothing.
	/// </summary>
	public void PlayLevel (int level) {
		if (level <= PlayerPrefs.GetInt("UnlockLevels")) {
			PlayerPrefs.SetInt("LevelNo", level);
			SceneManager.LoadScene("GamePlay");
		}
	}
}
