/*
 * Tracks lap and waypoint progress from trigger contacts and writes it into static GameManager
 * state. The first crossing of the start collider begins lap 1. A later crossing ends a lap only
 * if waypoint "11" was the most recent waypoint hit. Waypoints are counted in name order, and
 * skipped ones add time to a penalty.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {
    public float currentWaypoint;
    public float nextWaypoint;

    // Use this for initialization
    void Start(){
        currentWaypoint = 0;
        nextWaypoint = 1;
    }
	
	// Update is called once per frame
	void Update () {
	}

    void OnTriggerEnter(Collider col) {
        Debug.Log("Hit: " + col);
        // A tagged start collider on the first lap starts lap 1 and resets the waypoints rather
        // than ending a lap.
        if (col.transform.tag == "StartCollider" && GameManager.firstLap == true) {
            GameManager.firstLap = false;
            GameManager.lapCount = 1;
            GameManager.ResetWayPoints();
        } else if (col.transform.tag == "StartCollider" && GameManager.firstLap == false && GameManager.lastWaypointHit == true) {
            GameManager.lapEnd = true;
            // Ending a lap while lapCount is 3 also marks the race finished, and the count still
            // rises to 4.
            if (GameManager.lapCount == 3) {
                GameManager.raceFinish = true;
                GameManager.lapCount++;
            } else {
                GameManager.lapCount++;
            }
        }
        if (col.transform.tag == "Waypoint") {
            Debug.Log("Waypoint");
            if (col.transform.name == "11") {
                GameManager.lastWaypointHit = true;
            } else {
                GameManager.lastWaypointHit = false;
            }
            GameManager.waypointCount++;
            // Waypoint object names must parse as numbers, or float.Parse throws. Example: count
            // 3, hit waypoint "6": count becomes 4, offset is 2, 20 is added to cornerCutTime, and
            // count is set to 6.
            float waypointNum = float.Parse(col.name);
            if (GameManager.waypointCount == waypointNum) {
                Debug.Log("Good");
            } else {
                float wayptOffset = waypointNum - GameManager.waypointCount;
                Debug.Log("Bad");
                GameManager.cornerCutTime += 10 * wayptOffset;
                GameManager.waypointCount = waypointNum;
            }
            // Deactivating the waypoint keeps it from triggering again.
            col.gameObject.SetActive(false);
        }
    }

    void OnTriggerExit(Collider col) {
        if(col.transform.tag == "StartCollider"){
            // Leaving the start collider is what sets lapStart, not entering it.
            GameManager.lapStart = true;
        }
    }
}
