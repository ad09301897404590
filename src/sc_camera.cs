using UnityEngine;

/// <summary>
/// The camera rig on the object "Camera": it follows target, the mouse turns its yaw (the look
/// direction that sc_player reads) and rotate_y (the pitch), and its child "camera_child", which
/// holds the Camera, sits at the offset of the current view: on foot 0 normal and 1 aim, in a
/// vehicle the views of offset_vehicle. mobile marks a touch build, for sc_player.
/// </summary>
public class sc_camera : MonoBehaviour {
	public Transform target;
	public bool mobile;
	[HideInInspector] public int index;
	[HideInInspector] public float rotate_y;
	[SerializeField] Vector3[] offset;
	[SerializeField] Vector3[] offset_vehicle;
	[SerializeField] float height = 1.6f;
	[SerializeField] float sensitivity = 3;
	[SerializeField] Vector2 limit_y = new Vector2(-60, 60);
	bool vehicle;
	bool smooth;
	Transform camera_child;

	void Awake() {
		camera_child = transform.FindChild("camera_child");
	}

	void LateUpdate() {
		if(!target) {
			return;
		}
		// the mouse, or a drag on a touch screen, turns the view
		float yaw = transform.eulerAngles.y + Input.GetAxis("Mouse X") * sensitivity;
		rotate_y = Mathf.Clamp(Functions.AngleSingle180(rotate_y) - Input.GetAxis("Mouse Y") * sensitivity, limit_y.x, limit_y.y);
		transform.position = target.position + new Vector3(0, height, 0);
		transform.eulerAngles = new Vector3(rotate_y, yaw, 0);
		Vector3 view = vehicle ? offset_vehicle[index] : offset[index];
		camera_child.localPosition = smooth ? Vector3.Lerp(camera_child.localPosition, view, 10 * Time.deltaTime) : view;
	}

	public void NextCamera(bool _smooth, int _index) {
		vehicle = false;
		smooth = _smooth;
		index = _index;
	}

	// _turn: the view turns to where the target faces, as when getting in
	public void NextCameraVehicle(bool _smooth, int _index, bool _turn) {
		vehicle = true;
		smooth = _smooth;
		index = _index;
		if(_turn && target) {
			transform.eulerAngles = new Vector3(rotate_y, target.eulerAngles.y, 0);
		}
	}
}
