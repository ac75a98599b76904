// Stand-in for the car-controller asset's two behaviours (RCCCarControllerV2, RCCCarCamera). Its
// physics is not rebuilt: the controller only keeps the handbrake and engine state the game sets.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public bool mobileHandbrake;
	public bool engineRunning;

	/// <summary>
	/// 1 starts the engine, 0 stops it.
	/// </summary>
	public void KillOrStartEngine(int state)
	{
		engineRunning = state == 1;
	}
}

public class RCCCarCamera : MonoBehaviour
{
}
