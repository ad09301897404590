using UnityEngine;

public class mp_create_object : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
	}
	
	public Transform CreateObject(Transform _transform, Vector3 _position, Vector3 _rotation)
	{
		// Photon looks the prefab up by this name, so it must match a prefab in a Resources
		// folder.
		return PhotonNetwork.Instantiate(_transform.name, _position, Quaternion.Euler(_rotation), 0).transform;
	}
	
	public Transform CO(Transform _transform)
	{
		// Spawns at the world origin with no rotation.
		return PhotonNetwork.Instantiate(_transform.name, Vector3.zero, Quaternion.identity, 0).transform;
	}
}
