using UnityEngine;

/// <summary>
/// Draws its texture and its text in gui_style; the rect is the transform's localPosition and
/// localScale as fractions of the screen, as gui_slider lays out.
/// </summary>
public class gui_label : MonoBehaviour {
	public string text;
	public Texture2D texture;
	public GUIStyle gui_style;

	void OnGUI() {
		Rect rect = Functions.ScreenRect(transform);
		if(texture) {
			GUI.DrawTexture(rect, texture);
		}
		GUI.Label(rect, text, gui_style);
	}
}
