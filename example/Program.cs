// Plays the game in a terminal. It does the host's part that Unity's scenes and player would do:
// it places each level's objects on the stand-in engine (stubs/UnityEngine) and runs frames in
// real time on the keys typed. Art and sound are blank placeholders. Escape ends it.
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>What the scenes would hold, one builder a level.</summary>
public static class Levels
{
	/// <summary>
	/// Every avatar draws these same two instances, so the host and the tests can pick out a drawn
	/// filled gauge by comparing it to filledGauge by reference.
	/// </summary>
	public static readonly Texture2D gauge = new Texture2D(), filledGauge = new Texture2D();
	public static readonly Font font = new Font();
	/// <summary>
	/// Holds the object of the last avatar placed and keeps it after it is destroyed, which is why
	/// the host checks Engine.objects before printing its position.
	/// </summary>
	public static GameObject avatar;

	/// <summary>
	/// Must run before Engine.Load, which looks the name up in Engine.levels and throws for a name
	/// that was never registered; running it again just overwrites the same three entries.
	/// </summary>
	public static void Register()
	{
		Engine.levels["Title"] = Title;
		Engine.levels["Level1"] = Level1;
		// The results level is a single object; the assignment sets the font on the EndGame that
		// AddComponent returns.
		Engine.levels["GameOver"] = () => new GameObject().AddComponent<EndGame>().font = font;
	}

	public static void Title()
	{
		var title = new GameObject().AddComponent<StartGame>();
		// The host prints the text of every live GUIText, so the title's intro text reaches the
		// screen through this component.
		title.intro = title.gameObject.AddComponent<GUIText>();
		title.font = font;
		var music = new GameObject();
		music.AddComponent<Music>();
		var source = music.AddComponent<AudioSource>();
		source.clip = new AudioClip("music");
		source.loop = true;
		source.Play();
	}

	public static void Level1()
	{
		// Colliders are unit boxes, and two boxes overlap only when twice the gap on each axis is
		// below the sum of their sizes. Here the avatar and the floor are 1 apart in z, and 1*2 <
		// 2 fails, so they do not touch until the avatar moves.
		PlaceAvatar(new Vector3(0, 0, 0));
		PlaceCoin(new Vector3(2, 0, 0));
		PlaceFloor(new Vector3(0, 0, -1));
		PlaceExit(new Vector3(0, 0, 2));
	}

	/// <summary>
	/// Gives every placed object a unit trigger box at its position, so any two placed objects meet
	/// when they are less than one unit apart on every axis.
	/// </summary>
	private static GameObject Place(Vector3 position)
	{
		var tile = new GameObject();
		tile.transform.position = position;
		tile.AddComponent<Collider>();
		return tile;
	}

	private static GameObject Effect()
	{
		// A prefab stays out of Engine.objects, so it runs nothing until Instantiate copies it;
		// Instantiate copies every component after the Transform, including AutoDestroy.
		var effect = new GameObject(true);
		effect.AddComponent<AutoDestroy>();
		return effect;
	}

	public static Avatar PlaceAvatar(Vector3 position)
	{
		avatar = Place(position);
		avatar.tag = "Player";
		avatar.AddComponent<Renderer>();
		// Component.audio returns the first AudioSource on the object, which is this one.
		// moveSound and otherSound get the second and third.
		avatar.AddComponent<AudioSource>();
		var body = avatar.AddComponent<Avatar>();
		body.moveSound = avatar.AddComponent<AudioSource>();
		body.otherSound = avatar.AddComponent<AudioSource>();
		body.footsteps = new[] { new AudioClip("step 1"), new AudioClip("step 2") };
		body.waitStanceSound = new AudioClip("wait");
		body.noStanceSound = new AudioClip("no");
		body.gaugeTexture = gauge;
		body.filledGaugeTexture = filledGauge;
		body.font = font;
		return body;
	}

	/// <summary>A coin with its attraction zone on the tile to its left, pulling right.</summary>
	public static CollectCoin PlaceCoin(Vector3 position)
	{
		var coin = Place(position).AddComponent<CollectCoin>();
		coin.collectEffect = Effect();
		coin.collected = new AudioClip("coin");
		// The zone is placed one unit left of the coin, at (1,0,0) for Level1's coin at (2,0,0).
		PlaceZone(coin.transform, position - new Vector3(1, 0, 0), "right");
		return coin;
	}

	public static Attraction PlaceZone(Transform coin, Vector3 position, string direction)
	{
		var zone = Place(position).AddComponent<Attraction>();
		// As a child, the zone moves with the coin's Transform and is removed together with it.
		zone.transform.parent = coin;
		zone.attractionDirection = direction;
		return zone;
	}

	public static DeadlyFloor PlaceFloor(Vector3 position)
	{
		var tile = Place(position);
		tile.AddComponent<Renderer>();
		tile.AddComponent<AudioSource>();
		var floor = tile.AddComponent<DeadlyFloor>();
		floor.deathEffect = Effect();
		floor.deadlyTexture = new Texture2D();
		floor.cleanTexture = new Texture2D();
		floor.deathSound = new AudioClip("death");
		floor.switchFloor = new AudioClip("floor switch");
		return floor;
	}

	public static Exit PlaceExit(Vector3 position)
	{
		var tile = Place(position);
		// The clip is one second long; the exit test expects the next level eight 0.125-second
		// frames after the avatar reaches the exit.
		tile.AddComponent<AudioSource>().clip = new AudioClip("exit", 1);
		var exit = tile.AddComponent<Exit>();
		// The exit test reads this through PlayerPrefs "level" as "1st" after the first frame.
		exit.nextLevel = "GameOver";
		exit.deadInLevel = "1st";
		return exit;
	}
}

public static class Program
{
	public static void Main()
	{
		Levels.Register();
		Engine.Load("Title");
		var clock = Stopwatch.StartNew();
		// The clock starts after the title is built, so the first frame's delta covers only the
		// sleep and the key check.
		double last = 0;
		// shown starts as null, so the first screen is always written. sounds keeps the last
		// non-empty list, so it stays visible across frames in which nothing plays.
		string shown = null, sounds = "";
		while (true)
		{
			// Frames come at most about every 20 ms. Deltas are measured on the clock, so game
			// time still follows real time when a frame runs late.
			Thread.Sleep(20);
			string key = null;
			// Only one key is taken per frame; faster typing waits in the console buffer for later
			// frames.
			if (Console.KeyAvailable)
			{
				var typed = Console.ReadKey(true);
				if (typed.Key == ConsoleKey.Escape)
					return;
				// Lowercased to match Input.GetKeyDown. A key with no character, such as an arrow,
				// gives a "\0" string, which is not null, so Input.anyKeyDown counts it.
				key = char.ToLowerInvariant(typed.KeyChar).ToString();
			}
			double now = clock.Elapsed.TotalSeconds;
			Engine.Frame((float)(now - last), key);
			last = now;

			if (Engine.played.Count > 0)
				sounds = string.Join(", ", Engine.played.Select(clip => clip.name));
			// The list is cleared every frame, so each frame shows only what that frame played, or
			// keeps the previous list when nothing played.
			Engine.played.Clear();
			var screen = new StringBuilder($"[{Application.loadedLevelName}]\n");
			foreach (var text in Engine.texts.Where(text => text != ""))
				screen.AppendLine(text);
			foreach (var guiText in Engine.objects.Select(o => o.GetComponent<GUIText>()).Where(g => g != null))
				screen.AppendLine(guiText.text);
			foreach (var (position, _) in Engine.textures.Where(drawn => drawn.image == Levels.filledGauge))
				screen.AppendLine($"gauge at ({position.x}, {position.y}) filled {position.width:0}/100");
			screen.AppendLine("last sounds: " + sounds);
			if (Engine.objects.Contains(Levels.avatar))
				screen.AppendLine("avatar at " + Levels.avatar.transform.position);
			// The screen is rewritten only when it changes: cursor home, each line cleared to its
			// end, then everything below the last line cleared.
			if (screen.ToString() != shown)
			{
				shown = screen.ToString();
				Console.Write("\x1b[H" + shown.Replace("\n", "\x1b[K\n") + "\x1b[J");
			}
		}
	}
}
