using UnityEngine;

public class sc_pause : MonoBehaviour {
	[SerializeField]
	gui_button2 but_continue;
	[SerializeField]
	gui_button2 but_menu;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (but_continue.down_pressed) {
			// Continue only hides this panel.
			this.gameObject.SetActive(false);
		}
		if (but_menu.down_pressed) {
			// This needs a scene named "Menu" in the build.
			Application.LoadLevel("Menu");
				}
		}
}
