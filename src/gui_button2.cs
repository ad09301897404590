using UnityEngine;

/// <summary>
/// A gui_button tinted with normalColor; pressed is true while it is held, down_pressed on the
/// frame it is first held.
/// </summary>
public class gui_button2 : gui_button {
	public Color normalColor = Color.white;
	[HideInInspector] public bool pressed;

	protected override void OnGUI() {
		GUI.color = normalColor;
		bool held = GUI.RepeatButton(Functions.ScreenRect(transform), text, gui_style);
		GUI.color = Color.white;
		down_pressed = held && !pressed;
		pressed = held;
	}

	protected override void OnDisable() {
		down_pressed = false;
		pressed = false;
	}
}
