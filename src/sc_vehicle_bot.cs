using UnityEngine;

/// <summary>
/// A bot driver: from the nearest point of sc_path (FindNearPoint) it steers the vehicle with
/// SetControl from point to point, never straight back. It stops when seat 0 is left.
/// </summary>
public class sc_vehicle_bot : MonoBehaviour {
	[SerializeField] float point_distance = 4;
	sc_vehicle script_vehicle;
	sc_path script_path;
	ClassPathPoint point;
	int old_point = -1;

	void Awake() {
		script_vehicle = GetComponent<sc_vehicle>();
		script_path = GameObject.Find("Paths").GetComponent<sc_path>();
	}

	public void FindNearPoint() {
		float min = float.MaxValue;
		foreach(ClassPathPoint p in script_path.path) {
			float dist = Vector3.Distance(transform.position, p._position);
			if(dist < min) {
				min = dist;
				point = p;
			}
		}
		old_point = -1;
	}

	void Update() {
		if(!script_vehicle.place[0].use) {
			script_vehicle.SetControl(0, 0);
			point = null;
			enabled = false;
			return;
		}
		if(point == null) {
			return;
		}
		Vector3 to = point._position - transform.position;
		to.y = 0;
		if(to.magnitude < point_distance) {
			NextPoint();
			return;
		}
		float angle = Functions.AngleSingle180(Quaternion.LookRotation(to).eulerAngles.y - transform.eulerAngles.y);
		script_vehicle.SetControl(1, Mathf.Clamp(angle / 30, -1, 1));
	}

	void NextPoint() {
		int next = point.near_point[Random.Range(0, point.near_point.Count)];
		if(next == old_point && point.near_point.Count > 1) {
			next = point.near_point.Find(n => n != old_point);
		}
		old_point = point.index;
		point = script_path.path[next];
	}
}
