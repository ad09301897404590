using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// bots: walk the paths, fight, take vehicles
public class BotTests
{
	static void Call(object o, string method) { o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, null); }

	[Fact]
	public void Bots_walk_the_path_fight_and_drive_and_gun_the_vehicle()
	{
		Host host = Play.Spawned();
		sc_vehicle vehicle = Play.Vehicle();
		sc_turret turret = vehicle.GetComponent<sc_turret>();
		Vector3 vehicle_start = vehicle.transform.position;
		float driven = 0;
		bool walked = false, gunned = false, driver = false;
		for (int i = 0; i < 1500; i++)
		{
			host.Frames(0.02f);
			walked |= Play.Bots().Any(b => !b.sit_vehicle && Math.Abs(b.transform.position.x) < 20);
			driven = Math.Max(driven, Vector3.Distance(vehicle_start, vehicle.transform.position));
			driver |= vehicle.GetComponent<sc_vehicle_bot>().enabled;
			gunned |= turret.fire && vehicle.place[1].man && !vehicle.place[1].man.GetComponent<sc_man>().player;
		}
		Assert.True(walked);
		Assert.Contains(Play.Men(), m => m.death || m.health < 100 || m.armor < 100);
		Assert.True(driver && driven > 10, "driven " + driven);
		Assert.True(gunned);
		Assert.Equal(0, Loop.errors);
	}

	[Fact]
	public void The_next_point_is_the_neighbour_nearest_the_target_and_far_points_are_not_taken()
	{
		Host host = Play.Spawned();
		Play.Alone();
		sc_bot bot = Play.Bots()[0].GetComponent<sc_bot>();
		sc_path path = GameObject.Find("Paths").GetComponent<sc_path>();
		bot.transform.position = path.path[0]._position;
		Call(bot, "FindNearPoint");
		Assert.Same(path.path[0], bot.point);
		bot.target_position = new Vector3(0, 0, 0);
		Call(bot, "NextPoint");
		Assert.Equal(8, bot.point.index);
		bot.target_position = new Vector3(-20, 0, 30);
		Call(bot, "NextPoint");
		Assert.Equal(2, bot.point.index);
		Assert.Equal(8, bot.old_point);
		bot.point = null;
		bot.transform.position = new Vector3(0, 0, 150);
		Call(bot, "FindNearPoint");
		Assert.Null(bot.point);
	}

	[Fact]
	public void A_bot_keeps_a_visible_enemy_and_drops_a_dead_one()
	{
		Host host = Play.Spawned();
		Play.Alone();
		sc_man[] blue = Play.Bots().Where(b => b.team == 0).ToArray(), red = Play.Bots().Where(b => b.team == 1).ToArray();
		foreach (sc_man m in blue.Concat(red))
		{
			m.gameObject.SetActive(true);
			m.GetComponent<sc_bot>().enabled = false;
		}
		sc_bot bot = blue[0].GetComponent<sc_bot>();
		blue[0].transform.position = new Vector3(0, 0, 30);
		red[0].transform.position = new Vector3(0, 0, 50);
		red[1].transform.position = new Vector3(10, 0, 30);
		blue[1].transform.position = new Vector3(0, 0, 70);
		host.Frames(0.1f);
		bot.enemy = red[0].transform;
		bot.script_man_enemy = red[0];
		Call(bot, "FindEnemy");
		Assert.Same(red[0].transform, bot.enemy);
		red[0].health = 0;
		Call(bot, "FindEnemy");
		Assert.Same(red[1].transform, bot.enemy);
		red[1].transform.position = new Vector3(200, 0, 30);
		host.Frames(0.1f);
		blue[0].fire = true;
		Call(bot, "FindEnemy");
		Assert.Null(bot.enemy);
		Assert.False(blue[0].fire);
	}
}
