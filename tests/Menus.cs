using System.Linq;
using UnityEngine;
using Xunit;

// in-game menus: team list and pause
public class MenuInGameTests
{
	[Fact]
	public void Team_list_and_pause_open_and_close_and_Menu_goes_back_to_the_main_menu()
	{
		Host host = Play.Spawned();
		host.Command("click Team list");
		host.Frames(0.1f);
		GUI.Drawn[] rows = GUI.drawn.Where(d => d.owner.name == "teamlist" && d.text != "" && d.text != "[select]").ToArray();
		Assert.Equal(5, rows.Length);
		Assert.All(rows, r => Assert.Matches(@"^\S+ \(kills-\d+\) \(death-\d+\)$", r.text));
		Assert.Equal(new[] { Color.blue, Color.blue, Color.blue, Color.red, Color.red }.Select(c => c.ToString()), rows.Select(r => r.color.ToString()));
		Assert.Equal("3", Play.Drawn("3").text);
		Assert.Equal("list_red_count", Play.Drawn("2").owner.name);
		host.Command("click Close");
		host.Frames(0.1f);
		Assert.Null(Play.Drawn("Close"));
		host.Command("click Pause menu");
		host.Frames(0.1f);
		host.Command("click Continue");
		host.Frames(0.1f);
		Assert.Null(Play.Drawn("Menu"));
		host.Command("click Pause menu");
		host.Frames(0.1f);
		host.Command("click Menu");
		host.Frames(0.1f);
		Assert.NotNull(GameObject.Find("menu"));
		host.Command("click Graphics");
		host.Frames(0.1f);
		Assert.NotNull(Play.Drawn("Fantastic"));
	}

	[Fact]
	public void The_team_list_puts_team_0_first_and_counts_each_team()
	{
		Host host = Play.Spawned();
		sc_man[] men = Play.Men().ToArray();
		for (int i = 0; i < men.Length; i++)
		{
			men[i].player_info.team = i % 3 == 0 ? 1 : i % 3 == 1 ? 0 : 2;
			men[i].player_info.name = "m" + i;
		}
		men[1].player_info.kills = 4;
		GameObject panel = GameObject.Find("gui").transform.FindChild("team_list").gameObject;
		panel.SetActive(true);
		panel.GetComponent<sc_teamlist>().LoadList();
		gui_teamlist list = GameObject.Find("teamlist").GetComponent<gui_teamlist>();
		Assert.Equal(new[] { "m1 (kills-4) (death-0)", "m4 (kills-0) (death-0)", "m0 (kills-0) (death-0)", "m3 (kills-0) (death-0)" }, list.names);
		Assert.Equal(new[] { 0, 0, 1, 1 }, list.color);
		host.Frames(0.1f);
		Assert.Equal("2", GameObject.Find("list_blue_count").GetComponent<gui_label>().text);
		Assert.Equal("2", GameObject.Find("list_red_count").GetComponent<gui_label>().text);
	}
}
