/*
 * Draws an integer slider with a numeric label, positioned and sized from the transform as screen
 * fractions. LateUpdate converts those fractions into a pixel rect and a label offset each frame,
 * and OnGUI reads that cached rect, so layout changes show up only after a LateUpdate. The slider
 * writes back into the public value field.
 */
using UnityEngine;

[ExecuteInEditMode]
public class gui_slider : MonoBehaviour {

	//position & scale 
	[SerializeField]
	int min = 0;
	[SerializeField]
	int max = 100;
	[SerializeField]
	float shadow_size = 0.3f;
	[SerializeField]
	float alpha = 1;
	[SerializeField]
	Vector2 thumb_size = new Vector2(1, 1);
	public string text;
	[SerializeField]
	public int value = 0;
	[SerializeField]
	bool proporce;
	[SerializeField]
	bool center;

	//other
	[SerializeField]
	bool Shadow;
	[SerializeField]
	bool shadow_slider;

	//_text
	[SerializeField]
	float font_size;
	[SerializeField]
	int depth;
	[SerializeField]
	Vector2 font_position;

	//gui
	[SerializeField]
	GUIStyle gui_style_text;

	[SerializeField]
	GUISkin skin;

	//local
	Vector2 position, size;
	Vector2 center_pos;
	Vector2 font_pos;
	float scale;
	Rect rect;

	void LateUpdate ()
	{
		// The label takes value as it stands in LateUpdate, before this frame's OnGUI can change
		// it.
		text = value.ToString ();
		// The sum is divided as integers before it becomes a float, so 1920+1080 gives 1000.
		scale = (Screen.width + Screen.height) / 3;
		position = new Vector2 (Screen.width * transform.localPosition.x, Screen.height * transform.localPosition.y);

		// With proporce both axes use the same factor, so the slider keeps its shape: localScale
		// (0.3, 0.05) becomes 300x50 at a factor of 1000.
		if (proporce) {
			size = new Vector2 (scale * transform.localScale.x, scale * transform.localScale.y);
		} else {
			size = new Vector2 (Screen.width * transform.localScale.x, Screen.height * transform.localScale.y);
		}

		// Centering shifts the rect by half its size, so the transform position marks its middle.
		if (center) {
            center_pos = -(size / 2);
		} else {
            center_pos = Vector2.zero;
		}
        rect = new Rect(position.x + center_pos.x, position.y + center_pos.y, size.x, size.y);
        font_pos = new Vector2(size.x * font_position.x, size.y * font_position.y);
	}

	void OnGUI ()
	{		
		//set style
		GUI.depth = depth;
		GUI.skin = skin;
		// The shared skin is resized every pass: the track is as tall as the rect, and the thumb
		// is 30% of the rect width times thumb_size.x.
		GUI.skin.horizontalSlider.fixedHeight = rect.height;
		GUI.skin.horizontalSliderThumb.fixedHeight = rect.height * thumb_size.y;
		GUI.skin.horizontalSliderThumb.fixedWidth = (rect.width * 0.3f) * thumb_size.x;

		//shadow
		float sc_dep = (Screen.width + Screen.height) * 0.0005f * shadow_size;
		// The cast truncates the clamped float, so the stored value is a whole number between min
		// and max.
		value = (int)GUI.HorizontalSlider (new Rect (rect.position.x + sc_dep, rect.position.y + sc_dep, rect.width, rect.height), value, min, max);

		//text_draw
		GUI.color = Color.white;
		if (gui_style_text != null) {
			// At a factor of 1000 with font_size 0 this gives 10 * 1 = 10.
			gui_style_text.fontSize = (int)((scale / 100) * (1 + font_size));
			if (Shadow) {
				GUI.color = Color.black;
				GUI.Label (new Rect (rect.position.x + font_pos.x + sc_dep, rect.position.y + font_pos.y + sc_dep, rect.width, rect.height), text, gui_style_text);
			}
			GUI.color = Color.white;
			GUI.Label (new Rect (rect.position.x + font_pos.x, rect.position.y + font_pos.y, rect.width, rect.height), text, gui_style_text);
		}
	}
}
