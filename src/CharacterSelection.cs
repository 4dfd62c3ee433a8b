using UnityEngine;

public class CharacterSelection : MonoBehaviour {

	/// <summary>
	/// GameManager.Awake reads the saved index into its Players.
	/// </summary>
	public void SelectPlayer (int player) {
		PlayerPrefs.SetInt("PlayerSelected", player);
	}
}
