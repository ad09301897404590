using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// on foot and combat: move, jump, ladder, weapons, bullets, damage, rag doll, death, kill, bases
public class FootTests
{
	static void Place(sc_man man, Vector3 position)
	{
		man.transform.position = position;
		man.rigidbody.velocity = Vector3.zero;
	}

	[Fact]
	public void Walk_sprint_jump_climb_change_weapon_and_shoot_a_bot_dead()
	{
		Host host = Play.Spawned("Single player", "click M4", "wait 0.1", "click Buy", "wait 0.1");
		Play.Alone();
		sc_man player = Play.Player();
		Place(player, new Vector3(-40, 0, 0));
		host.Command("mouse 30 0");
		Vector3 start = player.transform.position;
		host.Command("hold W");
		host.Frames(1);
		float walked = player.transform.position.x - start.x;
		Assert.True(walked > 1 && Math.Abs(player.transform.position.z - start.z) < 0.3f, "walked " + walked);
		host.Command("hold LeftShift");
		start = player.transform.position;
		host.Frames(1);
		Assert.True(player.transform.position.x - start.x > walked * 1.5f);
		host.Command("release LeftShift");
		host.Command("release W");
		host.Frames(0.5f);
		host.Command("tap Space");
		host.Frames(0.2f);
		Assert.True(player.transform.position.y > 0.2f);
		host.Frames(1);
		Assert.True(player.grounded && player.transform.position.y < 0.05f);

		host.Command("scroll 1");
		host.Frames(0.1f);
		Assert.NotNull(Play.Drawn("Pistol"));
		host.Command("scroll -1");
		host.Frames(0.1f);
		Assert.NotNull(Play.Drawn("M4"));

		sc_man bot = Play.Bots().First(b => b.team == 1);
		bot.gameObject.SetActive(true);
		bot.GetComponent<sc_bot>().enabled = false;
		Place(bot, player.transform.position + new Vector3(12, 0, 0));
		host.Frames(0.5f);
		Assert.NotNull(Play.Drawn("[enemy_cross]"));
		host.Command("hold Mouse1");
		host.Frames(0.1f);
		Assert.Equal(1, GameObject.Find("Camera").GetComponent<sc_camera>().index);
		host.Command("release Mouse1");
		host.Frames(0.1f);
		Assert.Equal(0, GameObject.Find("Camera").GetComponent<sc_camera>().index);
		host.Command("hold Mouse0");
		host.Frames(0.2f);
		Assert.True(player.current_weapon.bullets < 30);
		Assert.True(bot.armor < 100 && bot.health == 100, "armor " + bot.armor + " health " + bot.health);
		host.Frames(4);
		host.Command("release Mouse0");
		Assert.True(bot.death);
		Assert.Equal(1, player.player_info.kills);
		Assert.Equal(1500, Play.Match().player_money);
		Assert.Equal(99, Play.Match().team[1].score);

		Place(player, new Vector3(-40, 0, -9));
		host.Command("mouse 30 0");
		host.Command("hold W");
		float top = 0;
		for (int i = 0; i < 100; i++, host.Frames(0.02f))
			top = Math.Max(top, player.transform.position.y);
		Assert.True(top > 4.9f, "climbed to " + top);
		Assert.Equal(0, Loop.errors);
	}

	[Fact]
	public void Damage_takes_armor_first_then_health_and_death_lowers_the_team_score()
	{
		Play.Spawned();
		sc_man bot = Play.Bots().First(b => b.team == 1 && !b.death);
		bot.DamagePUN(30, Vector3.zero);
		Assert.Equal(70, bot.armor);
		Assert.Equal(100, bot.health);
		bot.DamagePUN(80, Vector3.zero);
		Assert.Equal(0, bot.armor);
		Assert.Equal(90, bot.health);
		int score = Play.Match().team[1].score;
		bot.DamagePUN(95, Vector3.zero);
		Assert.True(bot.death);
		Assert.Equal(score - 1, Play.Match().team[1].score);
		bot.DamagePUN(10, Vector3.zero);
		Assert.Equal(-5, bot.health);
	}

	[Fact]
	public void An_empty_weapon_reloads_from_a_clip_and_not_without_one()
	{
		Host host = Play.Spawned();
		Play.Alone();
		sc_man player = Play.Player();
		player.current_weapon.bullets = 0;
		host.Frames(3);
		Assert.Equal(0, player.current_weapon.bullets);
		host.Frames(1);
		Assert.Equal(player.current_weapon.max_bullets, player.current_weapon.bullets);
		Assert.Equal(player.current_weapon.max_clips - 1, player.current_weapon.clips);
		player.current_weapon.bullets = 0;
		player.current_weapon.clips = 0;
		host.Frames(4);
		Assert.Equal(0, player.current_weapon.bullets);
	}

	[Fact]
	public void A_big_hit_throws_a_man_into_a_rag_doll_and_he_stands_up()
	{
		Host host = Play.Spawned();
		Play.Alone();
		sc_man player = Play.Player();
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			player.DamagePUN(70, Vector3.zero);
			host.Frames(0.1f);
			Assert.NotNull(player.GetComponent<sc_ragdoll>());
			Assert.False(player.enabled);
			host.Frames(5);
			Assert.Equal(sc_man.EnumDoing.stand_up, player.doing);
			host.Frames(2);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Equal(sc_man.EnumDoing.idle, player.doing);
		Assert.True(player.enabled);
		Assert.Null(player.GetComponent<sc_ragdoll>());
		Assert.Contains("stand", log.ToString());
		Assert.Equal(30, player.health);
	}

	[Fact]
	public void Standing_by_a_base_captures_it_and_an_enemy_takes_it_back()
	{
		Host host = Play.Spawned();
		Play.Alone();
		sc_man player = Play.Player();
		mp_base center = Play.Match().bases[2];
		player.transform.position = center.transform.position + new Vector3(3, 0, 0);
		host.Frames(6);
		Assert.Equal(0, center.team);
		Assert.NotNull(GUI.drawn.FirstOrDefault(d => d.owner.name == "label_flag" && d.text.EndsWith("%")));
		host.Frames(11);
		Assert.Equal(100, center.attack_index);
		Assert.True(center.use);
		Assert.Contains(center, Play.Match().team[0].bases);
		for (int i = 0; i < 19; i++)
			center.AttackBase(1);
		Assert.Equal(0, center.team);
		center.AttackBase(1);
		Assert.Equal(1, center.team);
		Assert.False(center.use);
		Assert.DoesNotContain(center, Play.Match().team[0].bases);
	}
}
