using UnityEngine;

/// <summary>
/// A clickable GUI button laid out as gui_label; down_pressed is true for the frame after the click.
/// </summary>
public class gui_button : MonoBehaviour {
	public string text;
	public GUIStyle gui_style;
	[HideInInspector] public bool down_pressed;

	protected virtual void OnGUI() {
		down_pressed = GUI.Button(Functions.ScreenRect(transform), text, gui_style);
	}

	// a hidden button keeps no click for when it shows again
	protected virtual void OnDisable() {
		down_pressed = false;
	}
}
