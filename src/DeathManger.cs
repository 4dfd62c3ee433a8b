using UnityEngine;

public class DeathManger : MonoBehaviour {

	/// <summary>
	/// The crash: the rider falls and stays finished until GameManager reloads the level.
	/// </summary>
	public void Death () {
		GameObject Player = GameObject.FindGameObjectWithTag("Player");
		Player.GetComponent<Animator>().SetTrigger("Death");
		Player.GetComponent<CharacterControl>().finished = true;
	}
}
