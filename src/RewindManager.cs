using System;
using System.Collections.Generic;
using UnityEngine;

// Records every Rigidbody of the scene each frame, and plays the records back newest first while
// rewinding.
public class RewindManager : MonoBehaviour
{
	struct Record
	{
		public Rigidbody body;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 velocity;
	}

	static RewindManager instance;
	bool isRewinding = false;
	List<Record[]> history = new List<Record[]> ();

	void Awake ()
	{
		instance = this;
	}

	public static void StartRewind ()
	{
		instance.isRewinding = true;
	}

	public static void StopRewind ()
	{
		instance.isRewinding = false;
	}

	void Update ()
	{
		if ( !isRewinding )
		{
			history.Add ( Array.ConvertAll ( FindObjectsOfType<Rigidbody> (), body => new Record { body = body, position = body.transform.position, rotation = body.transform.rotation, velocity = body.velocity } ) );
			return;
		}
		if ( history.Count == 0 )
			return;
		// One record a frame; the oldest stays once the others are played.
		foreach ( Record record in history [ history.Count - 1 ] )
		{
			record.body.transform.position = record.position;
			record.body.transform.rotation = record.rotation;
			record.body.velocity = record.velocity;
		}
		if ( history.Count > 1 )
			history.RemoveAt ( history.Count - 1 );
	}
}
