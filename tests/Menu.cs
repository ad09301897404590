using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// the main menu and the widgets scene
public class MenuTests
{
	static GUI.Drawn Drawn(string text) { return GUI.drawn.FirstOrDefault(d => d.text == text); }

	[Fact]
	public void Graphics_quality_is_kept_and_marked_and_single_player_loads_the_level()
	{
		Host host = new Host();
		host.Click("Graphics");
		host.Frames(0.1f);
		Assert.Equal(Color.yellow, Drawn("Simple").color);
		host.Click("Fantastic");
		host.Frames(0.1f);
		Assert.Equal(5, PlayerPrefs.GetInt("quality"));
		Assert.Equal(QualityLevel.Fantastic, QualitySettings.currentLevel);
		Assert.Equal(Color.yellow, Drawn("Fantastic").color);
		Assert.Equal(Color.white, Drawn("Simple").color);
		host.Click("Back");
		host.Frames(0.1f);
		host.Click("Single player");
		host.Frames(0.1f);
		Assert.Equal(0, PlayerPrefs.GetInt("multiplayer"));
		Assert.NotNull(GameObject.Find("MPgame"));
		Assert.Equal(0, Loop.errors);
	}

	[Fact]
	public void The_graphics_level_chosen_is_kept_for_the_next_start()
	{
		PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "prefs_" + Guid.NewGuid());
		try
		{
			Host host = new Host();
			host.Click("Graphics");
			host.Frames(0.1f);
			host.Click("Fantastic");
			host.Frames(0.1f);
			Application.Quit();
			host = new Host();
			host.Click("Graphics");
			host.Frames(0.1f);
			Assert.Equal(Color.yellow, Drawn("Fantastic").color);
		}
		finally
		{
			File.Delete(PlayerPrefs.file);
			PlayerPrefs.file = null;
		}
	}

	[Fact]
	public void Quit_ends_the_program_and_the_menu_camera_sways_within_45_degrees()
	{
		Host host = new Host();
		Transform cam = GameObject.Find("Camera").transform;
		float min = 0, max = 0;
		for (int i = 0; i < 1000; i++)
		{
			host.Frames(0.02f);
			float y = Functions.AngleSingle180(cam.eulerAngles.y);
			min = Mathf.Min(min, y);
			max = Mathf.Max(max, y);
		}
		Assert.InRange(max, 44, 47);
		Assert.InRange(min, -47, -44);
		host.Click("Quit");
		host.Frames(0.1f);
		Assert.True(Application.quit);
	}

	[Fact]
	public void A_click_moves_the_list_highlight_and_sets_the_slider()
	{
		Host host = new Host();
		host.Command("load widgets");
		host.Click("Carol");
		host.Frames(0.1f);
		Assert.Equal(2, GameObject.Find("list").GetComponent<gui_list>().select_num);
		Assert.Equal(Drawn("Carol").rect.y, Drawn("[select]").rect.y);
		host.Click("slider");
		host.Frames(0.1f);
		Assert.Equal(50, GameObject.Find("slider").GetComponent<gui_slider>().value);
		Assert.NotNull(Drawn("50"));
	}
}
