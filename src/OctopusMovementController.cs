/*
 * Moves this object toward the target at speed units per second without overshooting it.
 */
using UnityEngine;

public class OctopusMovementController : MonoBehaviour {

public Transform target;
public float speed;

void Update () {

	float step = speed * Time.deltaTime;
	transform.position = Vector3.MoveTowards(transform.position, target.position, step);
	}
}
