/*
 * Each LateUpdate places this object 4 units ahead on x and 0.5 above the object tagged "Follow",
 * keeping its own z.
 */
using UnityEngine;

public class MyFollow : MonoBehaviour
{
public Transform target;

void Start()
{
    FindTarget();   
}

	void LateUpdate(){
	if (target) {
		transform.position = new Vector3 (target.position.x + 4, target.position.y + 0.5f, transform.position.z);
		}
	}

void FindTarget()
{
    target = GameObject.FindGameObjectWithTag("Follow").transform;
}

}
