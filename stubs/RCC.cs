// Stand-in for the car-controller asset: the members that the project calls, with the engine start
// that StartEngineDelayed runs.
using System.Collections;
using UnityEngine;

public class RCC_Settings
{
	public bool useAccelerometerForSteering;
	public bool useSteeringWheelForSteering;
}

public class RCC_CarControllerV3 : MonoBehaviour
{
	static RCC_Settings sharedSettings = new RCC_Settings ();

	public bool canControl = true;
	public bool repairNow = false;
	public bool engineRunning = false;

	// One settings object shared by every car.
	public RCC_Settings RCCSettingsInstance { get { return sharedSettings; } }

	public IEnumerator StartEngineDelayed ()
	{
		yield return new WaitForSeconds ( 1f );
		engineRunning = true;
		print ( gameObject.name + ": engine running" );
	}

	void Update ()
	{
		if ( repairNow )
		{
			print ( gameObject.name + ": repaired" );
			repairNow = false;
		}
	}
}

public class RCC_Camera : MonoBehaviour
{
	public Transform playerCar;
}
