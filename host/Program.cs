// The start: builds StartScene, runs the player loop at a fixed frame time and answers commands read from standard input.
//
// Commands, one a line (each is answered with a line "ok" or "error: ..."):
//   frames N                 run N frames (PlayerLoop.FrameTime each)
//   send OBJECT METHOD [ARG] SendMessage to the active object of that name (ARG is converted to the method's parameter type)
//   click X Y                a mouse click at the world point (X, Y), then one frame
//   drag X1 Y1 X2 Y2         the mouse pressed at (X1, Y1), held while it moves to (X2, Y2), then released (PlayerLoop.Drag's frames)
//   pinch X Y K              two fingers about (X, Y) spread to K times their distance (below 1: pinched together), then lift
//   key NAME                 the key (a KeyCode name, e.g. Escape: the back key) pressed for one frame
//   show                     the active objects, indented by hierarchy, with their position, components, sprite names and texts
//   quit                     ends (so does the end of the input, or the game calling Application.Quit)
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

class Program
{
	static void Main()
	{
		// The tournament server stand-in listens on 127.0.0.1 and sets TOURNAMENT_SERVER, where the game sends its requests.
		TournamentServer.Start();
		PlayerLoop.SceneBuilder = Scenes.Build;
		PlayerLoop.LoadFirstScene("StartScene");
		string line;
		while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			if (words[0] == "quit")
			{
				break;
			}
			try
			{
				Console.WriteLine(Run(words));
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		PlayerLoop.Quit();
	}

	static string Run(string[] words)
	{
		switch (words[0])
		{
			case "frames":
				if (words.Length != 2)
				{
					return "error: usage: frames N";
				}
				PlayerLoop.RunFrames(int.Parse(words[1], CultureInfo.InvariantCulture));
				return "ok";
			case "send":
				if (words.Length < 3 || words.Length > 4)
				{
					return "error: usage: send OBJECT METHOD [ARG]";
				}
				GameObject target = PlayerLoop.FindActive(words[1]);
				if (target == null)
				{
					return "error: no active object named " + words[1];
				}
				PlayerLoop.Send(target, words[2], words.Length == 4 ? words[3] : null);
				return "ok";
			case "click":
				if (words.Length != 3)
				{
					return "error: usage: click X Y";
				}
				PlayerLoop.Click(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
				return "ok";
			case "drag":
				if (words.Length != 5)
				{
					return "error: usage: drag X1 Y1 X2 Y2";
				}
				PlayerLoop.Drag(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture), float.Parse(words[4], CultureInfo.InvariantCulture));
				return "ok";
			case "pinch":
				if (words.Length != 4)
				{
					return "error: usage: pinch X Y K";
				}
				PlayerLoop.Pinch(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
				return "ok";
			case "key":
				if (words.Length != 2)
				{
					return "error: usage: key NAME";
				}
				PlayerLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				return "ok";
			case "show":
				foreach (GameObject root in PlayerLoop.RootObjects())
				{
					Show(root.transform, 0);
				}
				return "ok";
			default:
				return "error: unknown command " + words[0];
		}
	}

	static void Show(Transform t, int depth)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		StringBuilder sb = new StringBuilder();
		sb.Append(' ', depth * 2);
		Vector3 p = t.position;
		sb.Append(t.name).Append(" (").Append(Number(p.x)).Append(", ").Append(Number(p.y)).Append(")");
		string separator = ": ";
		foreach (Component c in PlayerLoop.Components(t.gameObject))
		{
			if (c is Transform)
			{
				continue;
			}
			sb.Append(separator).Append(c.GetType().Name);
			separator = ", ";
			string sprite = SpriteName(c);
			if (sprite != null)
			{
				sb.Append(" sprite=\"").Append(sprite).Append('"');
			}
			PropertyInfo text = c.GetType().GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
			if (text != null && text.PropertyType == typeof(string))
			{
				sb.Append(" text=\"").Append(Escape((string)text.GetValue(c))).Append('"');
			}
		}
		Console.WriteLine(sb.ToString());
		for (int i = 0; i < t.childCount; i++)
		{
			Show(t.GetChild(i), depth + 1);
		}
	}

	// The name of the sprite a tk2d sprite shows (its CurrentSprite's name), found by reflection.
	static string SpriteName(Component c)
	{
		PropertyInfo current = c.GetType().GetProperty("CurrentSprite", BindingFlags.Instance | BindingFlags.Public);
		if (current == null)
		{
			return null;
		}
		try
		{
			object definition = current.GetValue(c);
			if (definition == null)
			{
				return null;
			}
			FieldInfo name = definition.GetType().GetField("name");
			return name == null ? null : (string)name.GetValue(definition);
		}
		catch (TargetInvocationException)
		{
			return null;
		}
	}

	static string Escape(string s)
	{
		return s == null ? "" : s.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\"", "\\\"");
	}

	static string Number(float f)
	{
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}
}
