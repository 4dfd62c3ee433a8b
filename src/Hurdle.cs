/*
 * When an object tagged Collider enters this trigger, the hurdle plays a crash sound, triggers
 * death handling and takes one chance, only once per hurdle.
 */
using UnityEngine;

public class Hurdle : MonoBehaviour {
	public DeathManger dm;
	public GameManager gm;
	public AudioSource AudioHandler;
    public AudioClip crashSound;
    bool onRepeat;
	
	
	void Start () {
		dm = FindObjectOfType(typeof(DeathManger)) as DeathManger;
		gm = FindObjectOfType(typeof(GameManager)) as GameManager;
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Collider" && !onRepeat) {
            onRepeat = true;
            AudioHandler.PlayOneShot(crashSound);
            dm.Death();
			gm.DecreaseHealth();
		}
			
	}
}
