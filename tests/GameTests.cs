using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine is one static scene, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job of the game, run through the stand-in's frames on objects placed by the example's builders.</summary>
public class GameTests
{
	/// <summary>
	/// 0.125 is exact in binary, so frame sums land exactly on whole and half seconds; eight frames
	/// make one second.
	/// </summary>
	private const float Dt = 0.125f;

	public GameTests()
	{
		Levels.Register();
		Engine.objects.Clear();
		PlayerPrefs.DeleteAll();
	}

	private static void Run(float seconds)
	{
		// Runs ceil(seconds / Dt) frames: Run(1) is 8 frames, Run(0.625) is 5 and Run(2.125) is
		// 17.
		for (int i = 0; i < seconds / Dt; i++)
			Engine.Frame(Dt);
	}

	private static void Keys(string keys)
	{
		// Each character is typed in a frame of its own, so "start" takes five frames.
		foreach (var key in keys)
			Engine.Frame(Dt, key.ToString());
	}

	/// <summary>
	/// Destroy takes effect only at the end of the frame, so Has still sees a destroyed object
	/// until that frame ends.
	/// </summary>
	private static bool Has<T>() where T : Component => Engine.objects.Any(o => o.GetComponent<T>() != null);

	/// <summary>
	/// Reads only the textures drawn by the last frame's OnGUI.
	/// </summary>
	private static bool GaugeFilling() => Engine.textures.Any(drawn => drawn.image == Levels.filledGauge);

	private static Avatar Walker(params string[] directions)
	{
		var avatar = Levels.PlaceAvatar(new Vector3(0, 0, 0));
		avatar.availableDirections = directions;
		return avatar;
	}

	/// <summary>An avatar that takes no decision of its own.</summary>
	private static Avatar Idle(Vector3 position)
	{
		var avatar = Levels.PlaceAvatar(position);
		avatar.delayBetweenDecision = 1e6f;
		return avatar;
	}

	[Fact]
	public void TitleLoadsLevel1OnlyWhenStartIsTypedWithoutSlipOrPause()
	{
		Engine.Load("Title");
		Engine.Frame(Dt);
		// The constructor cleared the scene and Title builds the StartGame object first, so it is
		// objects[0].
		Assert.EndsWith("Type \"start\"", Engine.objects[0].GetComponent<GUIText>().text);
		PlayerPrefs.SetInt("score", 30);
		// Three tries leave the title: a doubled "s", a five-frame pause inside the word, and a
		// second try after that. Only the clean "start" then loads Level1, and it resets the score
		// set here to 0.
		Keys("sstart");
		Run(1);
		Keys("sta");
		Run(0.625f);
		Keys("rt");
		Run(1);
		Assert.Equal("Title", Application.loadedLevelName);
		Keys("start");
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("score", 0));
	}

	[Theory]
	[InlineData("left", -1, 0)]
	[InlineData("right", 1, 0)]
	[InlineData("up", 0, 1)]
	[InlineData("down", 0, -1)]
	public void AvatarStepsOneUnitInItsOnlyDirectionAfterTheMoveDelay(string direction, float x, float z)
	{
		var avatar = Walker(direction);
		// Eight frames leave the avatar in place; the ninth moves it one whole unit.
		Run(1);
		Assert.Equal(new Vector3(0, 0, 0), avatar.transform.position);
		Engine.Frame(Dt);
		Assert.Equal(new Vector3(x, 0, z), avatar.transform.position);
		Assert.Contains("SCORE: 0", Engine.texts);
		Assert.Contains(Engine.texts, text => text.StartsWith("TIME:"));
	}

	[Fact]
	public void NoDuringAMoveAsksWhichDirectionAndTheTypedOneEndsTheMove()
	{
		var avatar = Walker("up");
		Engine.Frame(Dt);
		Keys("no");
		Run(0.25f);
		Assert.Contains("WHICH DIRECTION?", Engine.texts);
		Keys("left");
		Run(0.375f);
		Assert.Equal(new Vector3(0, 0, 0), avatar.transform.position);
		Engine.Frame(Dt);
		Assert.Equal(new Vector3(-1, 0, 0), avatar.transform.position);
	}

	[Fact]
	public void NoWithoutADirectionResumesTheSameMoveAfterItsStance()
	{
		var avatar = Walker("up");
		Engine.Frame(Dt);
		Keys("no");
		Run(2.125f);
		Assert.Equal(new Vector3(0, 0, 0), avatar.transform.position);
		Assert.DoesNotContain("WHICH DIRECTION?", Engine.texts);
		Engine.Frame(Dt);
		Assert.Equal(new Vector3(0, 0, 1), avatar.transform.position);
		// The next move starts at 2.875; "no" in its last 0.2 seconds finds it done and stops nothing.
		Run(0.875f);
		Keys("no");
		Run(0.25f);
		Assert.DoesNotContain("WHICH DIRECTION?", Engine.texts);
		Run(1);
		Assert.Equal(new Vector3(0, 0, 2), avatar.transform.position);
	}

	[Fact]
	public void NoOnTheResumedMoveStopsItAgainAndItStillStepsAfterOneSecondOfMoving()
	{
		var avatar = Walker("up");
		// The move starts at 0.125 and stops at 0.5 for 1.5 seconds, then 0.375 more from 2.
		Keys("no");
		Run(1.625f);
		Keys("no");
		Run(0.25f);
		Assert.Contains("WHICH DIRECTION?", Engine.texts);
		Run(1.625f);
		Assert.Equal(new Vector3(0, 0, 0), avatar.transform.position);
		Engine.Frame(Dt);
		Assert.Equal(new Vector3(0, 0, 1), avatar.transform.position);
	}

	[Fact]
	public void WaitDuringAMoveHoldsTheAvatarOnItsSpotAndBetweenMovesNothingAnswers()
	{
		var avatar = Walker("up");
		Engine.Frame(Dt);
		Keys("wait");
		Run(5.125f);
		// While waiting, the avatar may drift slightly, but it stays within 0.03 of its spot.
		Assert.InRange(avatar.transform.position.z, -0.03f, 0.03f);
		Engine.Frame(Dt);
		Assert.Equal(new Vector3(0, 0, 0), avatar.transform.position);
		Engine.Frame(Dt);
		avatar.delayBetweenDecision = 1e6f;
		Run(1.125f);
		Assert.Equal(new Vector3(0, 0, 1), avatar.transform.position);
		Keys("no");
		Keys("wait");
		Run(1);
		Assert.Equal(new Vector3(0, 0, 1), avatar.transform.position);
		Assert.False(GaugeFilling());
		// A wait whose charge ends in the frame the move's tail ends still holds: no move starts.
		avatar.delayBetweenDecision = 0;
		Engine.Frame(Dt);
		Run(0.375f);
		Keys("wait");
		Run(1);
		Assert.DoesNotContain(Engine.textures, drawn => drawn.image == Levels.filledGauge && drawn.position.x == 90);
	}

	[Fact]
	public void PlayerStartsTheWaitStanceWhenWaitIsTypedWithinItsWindow()
	{
		var avatar = Idle(new Vector3(0, 0, 0));
		avatar.gameObject.AddComponent<Player>();
		foreach (var key in "wait")
		{
			Keys(key.ToString());
			// Each letter is followed by two idle frames; typed that slowly, the word starts
			// nothing.
			Run(0.25f);
		}
		Assert.False(GaugeFilling());
		Keys("wait");
		Assert.True(GaugeFilling());
	}

	[Fact]
	public void AttractionZonesAddTheirCopiesOnceAndGiveThemBackOnLeaving()
	{
		var avatar = Idle(new Vector3(0, 0, 0));
		// A second box on the avatar: every enter and exit comes twice.
		avatar.gameObject.AddComponent<Collider>();
		var coin = Levels.PlaceCoin(new Vector3(2, 0, 0));
		Levels.PlaceZone(coin.transform, new Vector3(1, 0, 1), "up");
		string[] StandAt(float z)
		{
			avatar.transform.position = new Vector3(1, 0, z);
			Engine.Frame(Dt);
			return avatar.availableDirections;
		}
		// At z -0.5 the avatar overlaps the right zone at (1,0,0) (0.5*2 < 2). It is clear of the
		// up zone at (1,0,1) (1.5*2 = 3) and of the coin at x 2 (1*2 = 2, not below 2). Each entry
		// comes twice because of the two boxes.
		Assert.Equal(new[] { "left", "up", "right", "down", "right", "right" }, StandAt(-0.5f));
		Assert.Equal(new[] { "left", "up", "right", "down", "right", "right", "up", "up" }, StandAt(0.5f));
		// At z 1.5 the avatar is 1.5 from the right zone, so it leaves it and both "right" copies
		// are taken back, while it is 0.5 from the up zone and still inside it.
		Assert.Equal(new[] { "left", "up", "right", "down", "up", "up" }, StandAt(1.5f));
		Assert.Equal(new[] { "left", "up", "right", "down" }, StandAt(3));
	}

	[Fact]
	public void CoinGivesTenPointsAndGoesWithItsZonesLeavingAnEffectForASecondAndAHalf()
	{
		var avatar = Idle(new Vector3(1, 0, 0));
		Levels.PlaceCoin(new Vector3(2, 0, 0));
		Engine.Frame(Dt);
		// Still inside the zone when it reaches the coin, so the coin gives the zone's copies back.
		avatar.transform.position = new Vector3(1.5f, 0, 0);
		Engine.Frame(Dt);
		Assert.Equal(10, avatar.score);
		Assert.Equal(new[] { "left", "up", "right", "down" }, avatar.availableDirections);
		Assert.False(Has<CollectCoin>() || Has<Attraction>());
		// The effect is still live after eleven frames and gone after the twelfth: 1.5 seconds.
		Run(1.375f);
		Assert.True(Has<AutoDestroy>());
		Engine.Frame(Dt);
		Assert.False(Has<AutoDestroy>());
	}

	[Fact]
	public void DeadlyFloorKillsTheAvatarOnlyWhileDeadlyThenLoadsTheResults()
	{
		var avatar = Idle(new Vector3(0, 0, -1));
		Levels.PlaceFloor(new Vector3(0, 0, -1));
		Engine.Frame(Dt);
		avatar.score = 30;
		avatar.timer = 100;
		// The avatar survives forty frames on the floor and dies in the forty-first.
		Run(5);
		Assert.True(Has<Avatar>());
		Engine.Frame(Dt);
		Assert.False(Has<Avatar>());
		Assert.Equal(30, PlayerPrefs.GetInt("score", 0));
		// Both sides read the same Time.timeSinceLevelLoad, since no frame runs between the save
		// and this check.
		Assert.Equal(100 + Time.timeSinceLevelLoad, PlayerPrefs.GetFloat("timer", 0));
		Run(1.375f);
		Assert.False(Has<EndGame>());
		Engine.Frame(Dt);
		Assert.True(Has<EndGame>());
	}

	[Fact]
	public void ExitSavesTheRunFadesTheAvatarAndLoadsTheNextLevelAfterItsClip()
	{
		var avatar = Idle(new Vector3(0, 0, 0));
		var body = avatar.gameObject;
		Levels.PlaceExit(new Vector3(0, 0, 2));
		Engine.Frame(Dt);
		Assert.Equal("1st", PlayerPrefs.GetString("level", ""));
		avatar.score = 20;
		avatar.timer = 100;
		avatar.transform.position = new Vector3(0, 0, 2);
		Engine.Frame(Dt);
		Assert.Equal(20, PlayerPrefs.GetInt("score", 0));
		Assert.Equal(100 + Time.timeSinceLevelLoad, PlayerPrefs.GetFloat("timer", 0));
		Assert.Null(body.GetComponent<Avatar>());
		Run(0.875f);
		// After the avatar reaches the exit, the alpha is expected at 0.125 following seven more
		// frames.
		Assert.Equal(0.125f, body.GetComponent<Renderer>().material.color.a);
		Assert.False(Has<EndGame>());
		Engine.Frame(Dt);
		Assert.True(Has<EndGame>());
	}

	[Fact]
	public void ResultsShowTheSavedRunOrItsDefaultsAndStartBeginsLevel1Afresh()
	{
		Engine.Load("GameOver");
		Engine.Frame(Dt);
		// With no saved prefs, the results show 0 points, 0 seconds and the "1st" level.
		Assert.Contains("You did 0 points in 0 seconds.\nYou reached the 1st level", Engine.texts);
		PlayerPrefs.SetInt("score", 40);
		PlayerPrefs.SetFloat("timer", 12);
		PlayerPrefs.SetString("level", "2nd");
		Engine.Load("GameOver");
		Engine.Frame(Dt);
		Assert.Contains("You did 40 points in 12 seconds.\nYou reached the 2nd level", Engine.texts);
		Keys("start");
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.Equal(0, PlayerPrefs.GetInt("score", 0));
	}

	[Fact]
	public void MusicSurvivesALevelLoadAndTheRestDoesNot()
	{
		Engine.Load("Title");
		Engine.Frame(Dt);
		Engine.Load("GameOver");
		// Engine.Load removes the objects that are not kept right away, so no frame is needed
		// before these checks.
		Assert.True(Has<Music>());
		Assert.False(Has<StartGame>());
	}

	[Fact]
	public void AvatarOfANewLevelStartsWithTheSavedScoreAndTime()
	{
		PlayerPrefs.SetInt("score", 50);
		PlayerPrefs.SetFloat("timer", 7);
		Engine.Load("Level1");
		Engine.Frame(Dt);
		// Level1's builder set Levels.avatar through PlaceAvatar.
		var avatar = Levels.avatar.GetComponent<Avatar>();
		Assert.Equal(50, avatar.score);
		Assert.Equal(7, avatar.timer);
	}
}
