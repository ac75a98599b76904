/*
 * Holds the static GPSLoginCancelled flag, which Start resets to false.
 */
using UnityEngine;

public class Globals : MonoBehaviour 
{
	public static bool GPSLoginCancelled=false;

	
	
	
	void Start()
	{
		GPSLoginCancelled=false;
	}
}
