/*
 * Draws the same scrollable, clickable grid of names as a plain list, but can tint each name. For
 * that entry, the color list holds an index into the colors palette. Each OnGUI pass converts
 * screen fractions from the transform into pixel sizes, draws the backdrop, and resizes the skin's
 * scrollbars. It then fills scale.x by scale.y cells row by row, one per name. Clicking a cell
 * plays a sound and stores its index in select_num, which is marked with texture_select.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class gui_teamlist : MonoBehaviour {

	//position&scale
	[SerializeField]
	int index = 0;

	//scale
	[SerializeField]
	float font_size = 1;
	[SerializeField]
	float shadow_size = 0.3f;
	[SerializeField]
	Vector2 slot_size = new Vector2 (0.1f, 0.1f);
	[SerializeField]
	Vector2 scroll_size = new Vector2 (0.1f, 0.1f);
	[SerializeField]
	Vector2 back_round_size = new Vector2 (0.01f, 0.01f);
	[SerializeField]
	Vector2 scale = new Vector2 (1, 1);

	[SerializeField]
	Vector2 scrollPosition;

	[SerializeField]
	bool shadow = false;
	[SerializeField]
	Texture2D texture;

	[SerializeField]
	Texture2D texture_select;
	
	[SerializeField]
	AudioClip sound;
	
	[SerializeField]
	GUISkin skin_0;

	//script
	[SerializeField]
	GUIStyle gui_style_text;

	public Color32[] colors;
	public List<string> names = new List<string>();
	public List<int> color = new List<int>();
	public int select_num = 0;
	public void Reset(){
		names = new List<string>();
		select_num = 0;
		scrollPosition = Vector2.zero;
	}
	void OnGUI () {
		// At 1920x1080 with shadow_size 0.3 the shadow is offset 3000 * 0.0005 * 0.3 = 0.45
		// pixels.
		float sc_dep = (Screen.width + Screen.height) * 0.0005f * shadow_size;
		Vector2 position = new Vector2 (Screen.width * transform.localPosition.x, Screen.height * transform.localPosition.y);
		Vector2 scale_slot = new Vector2 (Screen.width * slot_size.x, Screen.height * slot_size.y);
		Vector2 scale_scroll = new Vector2 (Screen.width * scroll_size.x, Screen.height * scroll_size.y);
		Vector2 scale_round = new Vector2 (Screen.width * back_round_size.x, Screen.height * back_round_size.y);
		Vector2 size = new Vector2 (Screen.width * transform.localScale.x, Screen.height * transform.localScale.y);
		// Content size is columns by rows of slots: 2 by 5 slots of 192x108 give 384x540.
		Vector2 size_all = new Vector2 (scale.x * scale_slot.x, scale.y * scale_slot.y);

		if(texture){
			// The backdrop extends back_round_size past the view on every side and covers the
			// scrollbar strip.
			GUI.DrawTexture (new Rect (position.x - scale_round.x, position.y - scale_round.y, size.x + scale_scroll.x + scale_round.x * 2, size.y + scale_scroll.y + scale_round.y * 2), texture);
		}
		if (skin_0) {
			GUI.skin = skin_0;
			skin_0.verticalScrollbar.fixedWidth = scale_scroll.x;
			skin_0.verticalScrollbarThumb.fixedWidth = scale_scroll.x;
			skin_0.horizontalScrollbar.fixedHeight = scale_scroll.y;
			skin_0.horizontalScrollbarThumb.fixedHeight = scale_scroll.y;
		}

		// Storing the result keeps the scroll offset between OnGUI calls; the view is widened by
		// the scrollbar size.
		scrollPosition = GUI.BeginScrollView (new Rect (position.x, position.y, size.x + scale_scroll.x, size.y + scale_scroll.y), scrollPosition, new Rect (0, 0, size_all.x, size_all.y));
		int num = 0;
		GUI.color = Color.white;
		for (int y = 0; y < scale.y; y ++) {
			for (int x = 0; x < scale.x; x ++) {
				// Cells beyond the last name are skipped, but num still counts them so positions
				// stay row-major.
				if(names.Count > 0 && num < names.Count){
					//input
					bool press_b =GUI.Button (new Rect (scale_slot.x * x, scale_slot.y * y, scale_slot.x, scale_slot.y), string.Empty);
					// This keeps the selection on an existing entry after the list shrinks.
					if(select_num >= names.Count){
						select_num = names.Count -1;
					}

					//draw
					if (gui_style_text != null) {
						// This uses integer division: 3000 / 3 / 100 = 10, times 1 + font_size.
						gui_style_text.fontSize = (int)(((Screen.width + Screen.height)/3/100)*(1+font_size));
						if(shadow){
							GUI.color = Color.black;
							// The black shadow copy is drawn first and offset, so the coloured
							// text covers it.
							GUI.Label (new Rect (scale_slot.x * x + sc_dep, scale_slot.y * y + sc_dep, scale_slot.x, scale_slot.y), names[num], gui_style_text);
						}
						GUI.color = Color.white;
							// A tint applies only when the color list has an index for this entry;
							// with color [0, 1], the second name uses colors[1]. The shadow stays
							// black.
							if(color.Count > num){
							GUI.color = colors[color[num]];
							}
							GUI.Label (new Rect (scale_slot.x * x, scale_slot.y * y, scale_slot.x, scale_slot.y), names[num], gui_style_text);
					}
					// White is restored so the selection texture is not tinted by the last name's
					// colour.
					GUI.color = Color.white;
					if(num == select_num){
						GUI.DrawTexture(new Rect (scale_slot.x * x, scale_slot.y * y, scale_slot.x, scale_slot.y), texture_select);
					}
				
					if(press_b){
						// An attached AudioSource is preferred; otherwise the clip plays once at
						// the object's world position.
						if(transform.audio){
							transform.audio.Play();
						}else if(sound){
							AudioSource.PlayClipAtPoint(sound, transform.position, 1);
						}
						
						select_num = num;
					}
				}
				num ++;
			}
		}
		GUI.EndScrollView ();
	}
}
