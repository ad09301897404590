using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A scrolling shop list like gui_list: each row shows an image, a name, a price and, when owned,
/// a mark. A click selects its row and sets down_pressed, which the shop clears.
/// </summary>
public class gui_inventory : MonoBehaviour {
	[SerializeField] Vector2 slot_size = new Vector2(0.3f, 0.08f);
	[SerializeField] string have_mark = "owned";
	[SerializeField] Texture2D texture_select;
	[SerializeField] GUIStyle gui_style_text;
	[SerializeField] Vector2 scrollPosition;

	[HideInInspector] public bool down_pressed;
	[HideInInspector] public int select_num;
	public List<Texture2D> objects = new List<Texture2D>();
	public new List<string> name = new List<string>();
	public List<string> price = new List<string>();
	public List<bool> have = new List<bool>();

	public void Reset() {
		objects.Clear();
		name.Clear();
		price.Clear();
		have.Clear();
		select_num = 0;
		scrollPosition = Vector2.zero;
	}

	public void ResetHave() {
		for(int i = 0; i < have.Count; i++) {
			have[i] = false;
		}
	}

	void OnGUI() {
		Vector2 slot = new Vector2(Screen.width * slot_size.x, Screen.height * slot_size.y);
		scrollPosition = GUI.BeginScrollView(Functions.ScreenRect(transform), scrollPosition, new Rect(0, 0, slot.x, slot.y * name.Count));
		for(int i = 0; i < name.Count; i++) {
			Rect row = new Rect(0, slot.y * i, slot.x, slot.y);
			if(GUI.Button(row, string.Empty)) {
				select_num = i;
				down_pressed = true;
			}
			if(i == select_num && texture_select) {
				GUI.DrawTexture(row, texture_select);
			}
			if(i < objects.Count && objects[i]) {
				GUI.DrawTexture(new Rect(row.x, row.y, slot.y, slot.y), objects[i]);
			}
			GUI.Label(new Rect(row.x + slot.y, row.y, slot.x * 0.5f, slot.y), name[i], gui_style_text);
			if(i < price.Count) {
				GUI.Label(new Rect(row.x + slot.x * 0.6f, row.y, slot.x * 0.2f, slot.y), price[i] + "$", gui_style_text);
			}
			if(i < have.Count && have[i]) {
				GUI.Label(new Rect(row.x + slot.x * 0.8f, row.y, slot.x * 0.2f, slot.y), have_mark, gui_style_text);
			}
		}
		GUI.EndScrollView();
	}
}
