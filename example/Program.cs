// The start: does Unity's part for the scripts. It loads "Menu", then reads commands on standard
// input, one a line, runs frames at a fixed step and prints Debug.Log, LoadLevel, Quit and `show`.
// `mobile` as an argument starts it as a touch build.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.mobile = args.Contains("mobile");
		// where Unity keeps a player's PlayerPrefs on Linux
		PlayerPrefs.file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "unity3d", "shooter", "prefs");
		Host host = new Host();
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null)
			host.Command(line);
		if (!Application.quit)
			Application.Quit();
	}
}

public class Host
{
	public Host()
	{
		Loop.Reset();
		PhotonNetwork.Disconnect();
		Loop.scene_loader = Scenes.Load;
		Loop.Load("Menu");
		Loop.Frame();
	}

	public void Frames(float seconds)
	{
		for (int i = (int)Math.Round(seconds / Loop.step); i > 0 && !Application.quit; i--)
			Loop.Frame();
	}

	public void Command(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		string rest = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "wait": Frames(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "hold": Input.held.Add(Key(rest)); break;
			case "release": Input.held.Remove(Key(rest)); break;
			case "tap":
				Input.held.Add(Key(rest));
				Loop.Frame();
				Input.held.Remove(Key(rest));
				Loop.Frame();
				break;
			case "click": Click(rest); break;
			case "press":
				string[] p = rest.Split(' ');
				float x, y;
				if (p.Length > 2 && float.TryParse(p[p.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(p[p.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
					Press(string.Join(" ", p.Take(p.Length - 2)), x, y);
				else
					Press(rest, 0, 0);
				break;
			case "lift":
				GUI.down = false;
				Loop.Frame();
				break;
			case "mouse":
				float[] d = rest.Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				Input.mouse_delta = new Vector2(d[0], d[1]);
				Loop.Frame();
				break;
			case "scroll":
				Input.scroll = float.Parse(rest, CultureInfo.InvariantCulture);
				Loop.Frame();
				break;
			case "load":
				Application.LoadLevel(rest);
				Loop.Frame();
				Loop.Frame();
				break;
			case "show": Console.Write(Show()); break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name); }

	// what was drawn last frame with that text, or by an object of that name
	static GUI.Drawn Find(string command, string text)
	{
		GUI.Drawn d = GUI.drawn.FirstOrDefault(x => x.text == text) ?? GUI.drawn.FirstOrDefault(x => x.owner && x.owner.name == text);
		if (d == null)
			Console.WriteLine(command + ": nothing drawn as '" + text + "'");
		return d;
	}

	// a click on its middle
	public bool Click(string text)
	{
		GUI.Drawn d = Find("click", text);
		if (d == null)
			return false;
		GUI.mouse = d.rect.center;
		GUI.click = true;
		Loop.Frame();
		return true;
	}

	// the mouse held down on it at x, y (-1..1 from its middle to its edges) until lift
	public bool Press(string text, float x, float y)
	{
		GUI.Drawn d = Find("press", text);
		if (d == null)
			return false;
		GUI.mouse = new Vector2(d.rect.center.x + x * d.rect.width / 2, d.rect.center.y + y * d.rect.height / 2);
		GUI.down = true;
		Loop.Frame();
		return true;
	}

	public string Show()
	{
		StringBuilder s = new StringBuilder("GUI:\n");
		foreach (GUI.Drawn d in GUI.drawn.Where(d => d.text != ""))
			s.AppendLine("  " + (d.owner ? d.owner.name : "-") + ": " + d.text + " @" + (int)d.rect.x + "," + (int)d.rect.y + (d.color == Color.white ? "" : " " + d.color));
		GameObject mp = GameObject.Find("MPgame");
		if (mp)
		{
			mp_game game = mp.GetComponent<mp_game>();
			s.AppendLine("Match: money " + game.player_money + ", " + string.Join(", ", game.team.Select((t, i) => "team " + i + " score " + t.score + " bases " + t.bases.Count)));
		}
		GameObject g = GameObject.Find("Game");
		if (!g)
			return s.ToString();
		sc_game registry = g.GetComponent<sc_game>();
		s.AppendLine("Men:");
		foreach (sc_man m in registry.man.Where(t => t).Select(t => t.GetComponent<sc_man>()))
		{
			ClassWeapon w = m.weapon.Count > m.weapon_index ? m.weapon[m.weapon_index] : null;
			s.AppendLine("  " + m.player_info.name + " (" + m.name + (m.player ? ", player" : "") + ") team " + m.team + " at " + m.transform.position
				+ " health " + m.health + " armor " + m.armor + " " + (m.death ? "dead" : m.doing.ToString()) + (m.gameObject.activeSelf ? "" : " inactive")
				+ " weapons " + string.Join("/", m.weapon.Select(x => x.name)) + (w == null ? "" : " holding " + w.name + " " + w.bullets + "/" + w.clips)
				+ " kills " + m.player_info.kills + " deaths " + m.player_info.death);
		}
		s.AppendLine("Vehicles:");
		foreach (sc_vehicle v in registry.vehicle.Where(t => t).Select(t => t.GetComponent<sc_vehicle>()))
			s.AppendLine("  " + v.name + " at " + v.transform.position + " health " + v.health + (v.gameObject.activeSelf ? "" : " destroyed") + " seats: "
				+ string.Join(", ", v.place.Select((p, i) => i + " " + (p.use && p.man ? p.man.GetComponent<sc_man>().player_info.name + " (" + p.man.name + ")" : "free"))));
		return s.ToString();
	}
}
