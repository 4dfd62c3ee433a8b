/*
 * Turns this object to face the object tagged "Ring", searching every frame until one is found;
 * that frame does not rotate.
 */
using UnityEngine;

	public class RotateAround : MonoBehaviour {

	public Transform targetPosition;
	void Update () {
		RotateAroundPlayer();

		}

	void RotateAroundPlayer(){
		if (!targetPosition) {
			GameObject ring = GameObject.FindGameObjectWithTag ("Ring");
			if (ring) {
				targetPosition = ring.transform;
			}
			} else {
			transform.LookAt (targetPosition);
			}
		}
  }
