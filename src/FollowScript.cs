/*
 * Copies a target transform's position on every Update, and its rotation too when followObject
 * asked for it; with no target set, it stays where it is.
 */
using UnityEngine;

public class FollowScript : MonoBehaviour
{
	public Transform followTransform;
	bool followRotation;

	public void followObject ( Transform target, bool rotationToo )
	{
		followTransform = target;
		followRotation = rotationToo;
	}

	void Update ()
	{
		if ( followTransform == null )
			return;
		transform.position = followTransform.position;
		if ( followRotation )
			transform.rotation = followTransform.rotation;
	}
}
