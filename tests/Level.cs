using System.Linq;
using UnityEngine;
using Xunit;

// the level and the menus before spawning: team, skin, shop, spawn and respawn
public class LevelTests
{
	[Fact]
	public void Menus_before_spawning_then_death_countdown_shop_and_respawn()
	{
		Host host = new Host();
		host.Command("click Single player");
		host.Frames(0.5f);
		sc_game game = Play.Game().GetComponent<sc_game>();
		Assert.True(game.pause);
		Assert.NotNull(Play.Drawn("Blue team"));
		Assert.Equal(2, GUI.drawn.Count(d => d.owner.name.EndsWith("_count")));
		host.Command("click Blue team");
		host.Frames(0.1f);
		host.Command("click <");
		host.Frames(0.1f);
		Assert.NotNull(Play.Drawn("[skin_blue_2]"));
		// the red team has two skins: its menu starts from the first
		host.Command("click Back");
		host.Frames(0.1f);
		host.Command("click Red team");
		host.Frames(0.1f);
		Assert.NotNull(Play.Drawn("[skin_red_0]"));
		host.Command("click Back");
		host.Frames(0.1f);
		host.Command("click Blue team");
		host.Frames(0.1f);
		host.Command("click <");
		host.Frames(0.1f);
		host.Command("click >");
		host.Frames(0.1f);
		Assert.NotNull(Play.Drawn("[skin_blue_0]"));
		host.Command("click Continue");
		host.Frames(0.1f);
		host.Command("click Shotgun");
		host.Frames(0.1f);
		host.Command("click Buy");
		host.Frames(0.1f);
		Assert.Equal(500, Play.Match().player_money);
		Assert.NotNull(Play.Drawn("owned"));
		host.Command("click Sniper rifle");
		host.Frames(0.1f);
		Assert.NotNull(Play.Drawn("Not enough money"));
		host.Command("click OK");
		host.Frames(0.1f);
		host.Command("click Continue");
		host.Frames(2);
		Assert.False(game.pause);
		sc_man player = Play.Player();
		Assert.Equal(new[] { "Shotgun", "Pistol" }, player.weapon.Select(w => w.name));
		Assert.Contains(Play.Match().team[0].bases[0].spawn_player, p => Vector3.Distance(p.position, player.transform.position) < 1);

		Debug.isDebugBuild = false;
		host.Command("tap K");
		Assert.Equal(100, player.health);
		Debug.isDebugBuild = true;
		host.Command("tap K");
		host.Frames(6);
		host.Command("tap K");
		Assert.True(player.death);
		Assert.Equal(99, Play.Match().team[0].score);
		host.Frames(6);
		Assert.NotNull(GUI.drawn.FirstOrDefault(d => d.owner.name == "spawn_player"));
		host.Frames(3);
		Assert.True(Play.Match().open_shop);
		host.Command("click Continue");
		host.Frames(3);
		Assert.False(player.death);
		Assert.True(player.gameObject.activeSelf);
		Assert.Equal(100, player.health);
		Assert.Equal(0, Loop.errors);
	}

	[Fact]
	public void The_shop_checks_money_again_on_Buy_and_equipment_sets_armor_or_health()
	{
		Host host = new Host();
		host.Command("click Single player");
		host.Frames(0.5f);
		foreach (string line in Play.menus)
			host.Command(line);
		mp_game match = Play.Match();
		host.Command("click M4");
		host.Frames(0.1f);
		match.player_money = 900;
		host.Command("click Buy");
		host.Frames(0.1f);
		Assert.Equal(900, match.player_money);
		Assert.Equal(0, match.player_weapon_0);
		host.Command("click Cancel");
		match.player_money = 2000;
		host.Command("click Armor");
		host.Frames(0.1f);
		host.Command("click Buy");
		host.Frames(0.1f);
		host.Command("click Medkit");
		host.Frames(0.1f);
		host.Command("click Buy");
		host.Frames(0.1f);
		Assert.Equal(100, match.player_armor);
		Assert.Equal(200, match.player_health);
		Assert.Equal(700, match.player_money);
		Assert.Equal(2, GUI.drawn.Count(d => d.text == "owned"));
		Assert.Equal(14, match.player_weapon_1);
	}
}
