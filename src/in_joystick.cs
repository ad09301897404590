using UnityEngine;

/// <summary>
/// An on-screen stick for touch input, laid out as gui_label: while held, GetDirection is the
/// offset of the touch from the middle, -1..1 on each axis (y down, as on the screen).
/// </summary>
public class in_joystick : MonoBehaviour {
	[SerializeField] GUIStyle gui_style;
	Vector2 direction;

	public Vector2 GetDirection() {
		return direction;
	}

	void OnGUI() {
		Rect rect = Functions.ScreenRect(transform);
		direction = Vector2.zero;
		if(GUI.RepeatButton(rect, string.Empty, gui_style)) {
			Vector2 touch = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			direction = new Vector2(Mathf.Clamp((touch.x - rect.center.x) / (rect.width / 2), -1, 1), Mathf.Clamp((touch.y - rect.center.y) / (rect.height / 2), -1, 1));
		}
	}
}
