using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's waypoints on the object "Paths"; each point lists its neighbours by index.
/// </summary>
public class sc_path : MonoBehaviour {
	public List<ClassPathPoint> path;
}
