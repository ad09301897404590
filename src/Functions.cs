using UnityEngine;

/// <summary>
/// Angle and layout helpers shared by the scripts.
/// </summary>
public static class Functions {
	// an angle of 0..360 as -180..180, as sc_menu_cam does
	public static float AngleSingle180(float _rot) {
		float rot = _rot;
		if(rot > 180) rot -= 360;
		else if(rot < -180) rot += 360;
		return rot;
	}
	public static float AngleSingle180Abs(float _rot) {
		return Mathf.Abs(AngleSingle180(_rot));
	}
	// each axis of a difference of euler angles
	public static Vector3 Angle180Abs(Vector3 _rot) {
		return new Vector3(AngleSingle180Abs(_rot.x), AngleSingle180Abs(_rot.y), AngleSingle180Abs(_rot.z));
	}
	// a GUI object's rect: its localPosition and localScale as fractions of the screen
	public static Rect ScreenRect(Transform transform) {
		return new Rect(Screen.width * transform.localPosition.x, Screen.height * transform.localPosition.y, Screen.width * transform.localScale.x, Screen.height * transform.localScale.y);
	}
}
