/*
 * xUnit tests that drive the game's helper components through Player. Each test builds a small
 * scene with HelperScene, sets public fields, runs frames or player commands, and then checks
 * positions, active flags, recorded messages or printed text. Objects are made inside the load
 * callback and handed out through closures. Player.Out is replaced before a load or command, so
 * the captured text belongs to that step alone. Checks such as `bare == null` rely on
 * UnityEngine.Object's == overload, under which a destroyed object equals null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using UnityEngine;
using Xunit;

// A scene of a camera and what build makes; a prefab; a child object.
static class HelperScene
{
	/// <summary>
	/// The objects are built inside the LoadScene callback, so build's result can only leave
	/// through the captured local made. The camera is added first, and tests such as SimplePing's
	/// then read it back as Camera.mainCamera.
	/// </summary>
	public static T Load<T>(Func<T> build)
	{
		T made = default(T);
		Player.Out = new StringWriter();
		Player.LoadScene(() => { new GameObject("Main Camera").AddComponent<Camera>(); made = build(); });
		return made;
	}

	public static GameObject Prefab(string path, params Type[] components)
	{
		GameObject go = new GameObject(path);
		foreach(Type t in components) { go.AddComponent(t); }
		Player.RegisterPrefab(path, go);
		return go;
	}

	/// <summary>
	/// The parent setter keeps the world position, so the new object stays where it was made (the
	/// origin) rather than moving to the parent's place; in these tests the parents sit at the
	/// origin, so both are the same.
	/// </summary>
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}

// Keeps the messages the helpers send it.
public class MessageRecorder : MonoBehaviour
{
	/// <summary>
	/// Public, so it counts as serialized; because it already holds a list, nothing replaces it.
	/// </summary>
	public List<string> Calls = new List<string>();
	void Hit(int n) { Calls.Add("Hit " + n); }
	void Hit() { Calls.Add("Hit"); }
	void Down() { Calls.Add("Down"); }
}

public class FileDataLibraryTests
{
	/// <summary>
	/// Files written without a folder land directly in this folder; files written with a folder
	/// land in a sub-folder of the same name.
	/// </summary>
	static readonly string Folder = Path.GetDirectoryName(Application.dataPath);

	[Fact]
	public void StringsAndStringListsAreWrittenAndReadBackWithAndWithoutAFolder()
	{
		FileDataLibrary.writeStringToFile("top", "h5.txt");
		FileDataLibrary.writeStringToFile("in dir", "h5.txt", "h5dir");
		// A null folder is expected to act like no folder, so the list is read back from the top
		// level at 544.
		FileDataLibrary.writeStringListToFile(new[] { "a", "b" }, "h5list.txt", null);
		FileDataLibrary.writeStringListToFile(new[] { "c" }, "h5list.txt", "h5dir");

		Assert.Equal("top", FileDataLibrary.readStringFromFile("h5.txt"));
		Assert.Equal("in dir", File.ReadAllLines(Path.Combine(Folder, "h5dir", "h5.txt")).Single());
		Assert.Equal(new[] { "a", "b" }, FileDataLibrary.readStringListFromFile("h5list.txt", null));
		Assert.Equal(new[] { "c" }, FileDataLibrary.readStringListFromFile("h5list.txt", "h5dir"));
	}

	[Fact]
	public void FilesForExistsAndSizeSeeTheWrittenFile()
	{
		FileDataLibrary.writeStringToFile("12345", "h5size.txt", "h5dir");
		Assert.True(FileDataLibrary.FilesForExists("h5size.txt", "h5dir"));
		// Only the copy inside h5dir was ever written, so the same name at the top level must not
		// exist.
		Assert.False(FileDataLibrary.FilesForExists("h5size.txt"));
		// Five characters plus a line break: the test expects writeStringToFile to end the text
		// with Environment.NewLine.
		Assert.Equal(5 + Environment.NewLine.Length, FileDataLibrary.FilesForSize("h5size.txt", "h5dir"));
	}

	[Fact]
	public void AStringListIsWrittenForBinaryFormatter()
	{
		FileDataLibrary.writeStringInByteListToFile(new List<string> { "x", "y" }, "h5.bin", "h5dir");
		using(FileStream s = File.OpenRead(Path.Combine(Folder, "h5dir", "h5.bin"))) {
			Assert.Equal(new[] { "x", "y" }, (List<string>)new BinaryFormatter().Deserialize(s));
		}
	}

	[Fact]
	public void LoadingCSVPrintsTheRowsWithIDUnderTen()
	{
		Player.Out = new StringWriter();
		FileDataLibrary.LoadingCSV();
		// The expected lines are derived from the same CSV, keeping rows whose first column parses
		// to a number below 10. For a row "3,Foo,2" that gives "{ ID=3 NAME=Foo TYPE=2 }".
		string[] expected = File.ReadAllLines(Path.Combine(Folder, "Resources", "csv", "test.csv"))
			.Select(line => line.Split(',')).Where(c => int.Parse(c[0]) < 10)
			.Select(c => "{ ID=" + c[0] + " NAME=" + c[1] + " TYPE=" + c[2] + " }").ToArray();
		// Guards against a CSV with no such rows, where two empty sequences would match and the
		// test would pass without checking anything.
		Assert.NotEmpty(expected);
		Assert.Equal(expected, Player.Out.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
	}

	[Fact]
	public void EncryptedTextComesBackOnlyWithItsPassword()
	{
		string secret = "secret 42", sealedText = FileDataLibrary.Encrypt(secret, "pass");
		Assert.NotEqual(secret, sealedText);
		Assert.Equal(secret, FileDataLibrary.DecryptString(sealedText, "pass"));
		// The one-argument Encrypt and DecryptString must agree on the same built-in password.
		Assert.Equal(secret, FileDataLibrary.DecryptString(FileDataLibrary.Encrypt(secret)));
		string wrong = null;
		// A wrong password may either throw or return other text; both outcomes pass, as long as
		// the secret does not come back.
		try { wrong = FileDataLibrary.DecryptString(sealedText, "other"); } catch(CryptographicException) { }
		Assert.NotEqual(secret, wrong);
	}
}

public class MotionTests
{
	[Theory]
	[InlineData(SimplePing.PING_MODE.UPDOWN, SimplePing.DIRECTION.PLUS, false, 0, 3, 0)]
	[InlineData(SimplePing.PING_MODE.UPDOWN, SimplePing.DIRECTION.MINUS, false, 0, -3, 0)]
	[InlineData(SimplePing.PING_MODE.LEFTRIGHT, SimplePing.DIRECTION.PLUS, false, 3, 0, 0)]
	[InlineData(SimplePing.PING_MODE.LEFTRIGHT, SimplePing.DIRECTION.MINUS, false, -3, 0, 0)]
	[InlineData(SimplePing.PING_MODE.FRONTBACK, SimplePing.DIRECTION.PLUS, false, 0, 0, 3)]
	[InlineData(SimplePing.PING_MODE.FRONTBACK, SimplePing.DIRECTION.MINUS, false, 0, 0, -3)]
	[InlineData(SimplePing.PING_MODE.UPDOWN, SimplePing.DIRECTION.MINUS, true, 0, -3, 0)]
	[InlineData(SimplePing.PING_MODE.LEFTRIGHT, SimplePing.DIRECTION.PLUS, true, 3, 0, 0)]
	[InlineData(SimplePing.PING_MODE.FRONTBACK, SimplePing.DIRECTION.MINUS, true, 0, 0, -3)]
	public void SimplePingSwingsOneWayFromTheRestPositionAndBack(SimplePing.PING_MODE mode, SimplePing.DIRECTION dir, bool screen, float x, float y, float z)
	{
		SimplePing ping = HelperScene.Load(() => {
			GameObject go = new GameObject("Ping");
			go.transform.localPosition = new Vector3(100, 200, 5);
			return go.AddComponent<SimplePing>();
		});
		ping.PingMode = mode;
		ping.PingDirection = dir;
		// The three screen cases expect the same local motion as their non-screen twins.
		ping.f_3D = screen;
		ping.MainUICamera = Camera.mainCamera;
		ping.Speed = 30;			// one unit a frame at 30 frames a second
		ping.PingMoveLength = 4;
		Player.Frames(3);
		// With one unit a frame and PingMoveLength 4, the expected offsets after frames one to six
		// run 1, 2, 3, 4, 3, 2. So after three frames the object is 3 units out along the mode's
		// axis in the chosen sign, and after six it is 2 units out, which is x / 3 * 2.
		Assert.Equal(new Vector3(100 + x, 200 + y, 5 + z), ping.transform.localPosition);
		Player.Frames(3);
		Assert.Equal(new Vector3(100 + x / 3 * 2, 200 + y / 3 * 2, 5 + z / 3 * 2), ping.transform.localPosition);
	}

	[Fact]
	public void SimpleRollTurnsAboutZEachFrame()
	{
		SimpleRoll roll = HelperScene.Load(() => new GameObject("Roll").AddComponent<SimpleRoll>());
		roll.Speed = 10;
		Player.Frames(3);
		// Three frames at Speed 10 are expected to turn the object by -30 degrees (-π/6) about Z,
		// so Vector3.right ends at (cos, sin) of that angle.
		double a = -Math.PI / 6;
		Assert.Equal(new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0), roll.transform.rotation * Vector3.right);
	}

	[Fact]
	public void InfoCharMoveBobsBySwingLengthAroundWhereItWasPlaced()
	{
		InfoCharMove info = HelperScene.Load(() => {
			GameObject go = new GameObject("Info");
			go.transform.position = new Vector3(50, 100, 0);
			return go.AddComponent<InfoCharMove>();
		});
		info.Speed = 30;
		info.SwingLength = 4;
		Player.Frames(4);
		// From the placed y of 100, the test expects 2 units up after four frames and 2 units
		// below it after eight; only y changes.
		Assert.Equal(new Vector3(50, 102, 0), info.transform.position);
		Player.Frames(4);
		Assert.Equal(new Vector3(50, 98, 0), info.transform.position);
	}

	[Fact]
	public void ParticleAutoDestroryRemovesItsObjectWhenNoParticlesAreLeftOrAtOnceWithoutAParticleSystem()
	{
		ParticleSystem ps = null;
		GameObject bare = HelperScene.Load(() => {
			GameObject go = new GameObject("Particles");
			ps = go.AddComponent<ParticleSystem>();
			ps.particleCount = 5;
			go.AddComponent<ParticleAutoDestrory>();
			go = new GameObject("Bare");
			go.AddComponent<ParticleAutoDestrory>();
			return go;
		});
		// The object without a ParticleSystem must be gone after one frame. The other object stays
		// while particleCount is 5 and goes in the frame after the count reaches 0.
		Player.Frame();
		Assert.True(bare == null);
		Assert.True(ps.gameObject != null);
		ps.particleCount = 0;
		Player.Frame();
		Assert.True(ps.gameObject == null);
	}
}

public class Tk2dHelperTests
{
	[Theory]
	[InlineData(typeof(tk2dAnimatedSprite), true)]
	[InlineData(typeof(tk2dSpriteAnimator), false)]
	public void AnimationPlayedOnceCreatesChildObjUnderTheSameParentAndRemovesParentObjOrItself(Type animator, bool withParentObj)
	{
		GameObject holder = null, owner = null;
		tk2dAnimationManager anim = HelperScene.Load(() => {
			holder = new GameObject("Holder");
			owner = new GameObject("Owner");
			GameObject go = HelperScene.Child(holder, "Anim");
			go.AddComponent(animator);
			return go.AddComponent<tk2dAnimationManager>();
		});
		anim.transform.position = new Vector3(10, 20, 0);
		anim.ChildObj = HelperScene.Prefab("Smoke");
		anim.ParentObj = withParentObj ? owner : null;
		anim.SetOnceDead(true);
		anim.Play("Burst");
		Assert.Contains("clip Burst", Describe(anim.gameObject));
		Player.Frames(25);
		// After 25 frames, ChildObj has not been made yet: Holder still has only its Anim child.
		Assert.True(anim != null && holder.transform.childCount == 1);
		Player.Frames(10);
		// The newest child is the last in Holder's list. It must be the Smoke copy, placed at the
		// animation's world position of (10, 20, 0).
		Assert.Equal("Smoke(Clone)", holder.transform.GetChild(holder.transform.childCount - 1).name);
		Assert.Equal(new Vector3(10, 20, 0), holder.transform.GetChild(holder.transform.childCount - 1).position);
		Assert.True(withParentObj ? owner == null && anim != null : anim == null);
	}

	// With ParentObj this object's own parent, ChildObj is made beside that parent, so it outlives it.
	[Fact]
	public void AnimationPlayedOnceWithItsParentAsParentObjLeavesChildObjAlive()
	{
		GameObject holder = null;
		tk2dAnimationManager anim = HelperScene.Load(() => {
			holder = new GameObject("Holder");
			GameObject go = HelperScene.Child(holder, "Anim");
			go.AddComponent<tk2dSpriteAnimator>();
			return go.AddComponent<tk2dAnimationManager>();
		});
		anim.ChildObj = HelperScene.Prefab("Smoke", typeof(MessageRecorder));
		anim.ParentObj = holder;
		anim.SetOnceDead(true);
		anim.Play("Burst");
		Player.Frames(35);
		Assert.True(holder == null);
		// FindObjectOfType looks only at objects that are neither destroyed nor inactive, so a
		// result here means the Smoke copy survived Holder's destruction.
		Assert.NotNull(UnityEngine.Object.FindObjectOfType(typeof(MessageRecorder)));
	}

	/// <summary>
	/// Returns what the player's show command prints for the object, with Player.Out replaced first
	/// so earlier output is left out.
	/// </summary>
	static string Describe(GameObject go)
	{
		Player.Out = new StringWriter();
		Player.Execute("show " + go.name);
		return Player.Out.ToString();
	}

	[Fact]
	public void BtnManagerExSendsFunctionNameForCheckedEventsAndTheirOwnInAdvancedMode()
	{
		MessageRecorder rec = null;
		tk2dBtnManagerEx ex = HelperScene.Load(() => {
			rec = new GameObject("Receiver").AddComponent<MessageRecorder>();
			GameObject go = new GameObject("Btn");
			go.transform.position = new Vector3(100, 100, 0);
			go.AddComponent<BoxCollider>().size = new Vector3(50, 50, 1);
			tk2dBtnManagerEx m = go.AddComponent<tk2dBtnManagerEx>();
			m.ButtonObj = go.AddComponent<tk2dButton>();
			return m;
		});
		ex.CallObject = rec.gameObject;
		ex.FunctionName = "Hit";
		ex.ScriptSwitchNum = "7";
		ex.Check_Down = ex.Check_Pressed = ex.Advanced_Mode = true;
		ex.OnDown_FunctionName = "Down";
		ex.OnDown_NoArgument = true;
		ex.OnPressed_FunctionName = "Hit";
		ex.OnPressed_ScriptSwitchNum = "9";
		ex.OnUp_FunctionName = "Up";
		ex.Check_AuteFire = true;
		ex.OnAuteFire_FunctionName = "Hit";
		ex.OnAuteFire_ScriptSwitchNum = "3";
		Player.Execute("drag 100 100 110 100");		// down, held a frame (auto-fire), up
		// Expected order: on down, FunctionName with 7, then Down with no argument; on the held
		// frame, FunctionName again, then auto-fire with 3; on up, FunctionName, then the pressed
		// event with 9. The entries "Hit 7" can only come from Hit(int), so the switch numbers
		// must arrive as ints, not strings. Up leaves no entry, since MessageRecorder has no Up
		// method.
		Assert.Equal(new[] { "Hit 7", "Down", "Hit 7", "Hit 3", "Hit 7", "Hit 9" }, rec.Calls);
	}

	[Fact]
	public void PanelControlPressSwapsPanelAndSceneObj()
	{
		tk2dPanelControl pc = HelperScene.Load(() => {
			GameObject go = new GameObject("Btn");
			go.AddComponent<BoxCollider>().size = new Vector3(50, 50, 1);
			tk2dPanelControl c = go.AddComponent<tk2dPanelControl>();
			c.ButtonObj = go.AddComponent<tk2dButton>();
			c.SceneObj = new GameObject("Scene");
			c.Panel = new GameObject("Panel");
			c.Panel.active = false;
			return c;
		});
		Player.Execute("press Btn");
		// Each press swaps the two active flags. The panel starts off and the scene on, so two
		// presses restore that start.
		Assert.True(pc.Panel.active && !pc.SceneObj.active);
		Player.Execute("press Btn");
		Assert.True(!pc.Panel.active && pc.SceneObj.active);
	}

	[Fact]
	public void CollectionManagerReturnsTheCollectionAtAnIndex()
	{
		tk2dCollectionManager cm = HelperScene.Load(() => new GameObject("Collections").AddComponent<tk2dCollectionManager>());
		cm.CollectionList = new[] { new GameObject("A").AddComponent<tk2dSpriteCollection>(), new GameObject("B").AddComponent<tk2dSpriteCollection>() };
		Assert.Same(cm.CollectionList[1], cm.GetSpriteColliction(1));
	}

	[Fact]
	public void ChildColliderForwardsFuncNameToParentObjForTheCheckedCollisions()
	{
		MessageRecorder rec = null;
		ChildColliderManager ccm = HelperScene.Load(() => {
			rec = new GameObject("Parent").AddComponent<MessageRecorder>();
			ChildColliderManager c = HelperScene.Child(rec.gameObject, "Child").AddComponent<ChildColliderManager>();
			c.ParentObj = rec.gameObject;
			c.FuncName = "Hit";
			c.Check_Enter = c.Check_Stay = true;
			return c;
		});
		foreach(string message in new[] { "OnCollisionEnter", "OnCollisionExit", "OnCollisionStay" }) {
			ccm.gameObject.SendMessage(message, new Collision());
		}
		// Exit is not checked, so only Enter and Stay are forwarded. Each gives plain "Hit",
		// because Hit(int) cannot take a Collision or no argument.
		Assert.Equal(new[] { "Hit", "Hit" }, rec.Calls);
	}
}

public class TransitionEffectTests
{
	static tk2dTransitionEffect Load(out Transform grid)
	{
		Transform parent = null;
		tk2dTransitionEffect te = HelperScene.Load(() => {
			parent = new GameObject("Grid").transform;
			tk2dTransitionEffect t = new GameObject("Transition").AddComponent<tk2dTransitionEffect>();
			t.TrsParent = parent;
			t.BlockObj = HelperScene.Prefab("Block", typeof(tk2dSprite), typeof(tk2dSlicedSprite));
			return t;
		});
		// One frame lets the effect's Start run, which builds the block grid that the tests
		// inspect.
		Player.Frame();
		grid = parent;
		return te;
	}

	static IEnumerable<GameObject> Blocks(Transform grid)
	{
		return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject);
	}

	static void Run(tk2dTransitionEffect te, tk2dTransitionEffect.TRANSITION_TYPE type)
	{
		te.SetTransitionType(type);
		te.Play();
		// The 1000-frame cap makes a transition that never stops fail the assertion below instead
		// of hanging the run.
		for(int i = 0; i < 1000 && te.GetPlaying(); i++) { Player.Frame(); }
		Assert.False(te.GetPlaying());
	}

	[Fact]
	public void BuildsAGridOfBlocksFromBlockObjAllOff()
	{
		Transform grid;
		Load(out grid);
		Assert.Equal(29 * 19, grid.childCount);
		Assert.Equal(new Vector3(-96, 96, 0), grid.GetChild(0).localPosition);
		// The grid is 19 columns by 29 rows, 32 units apart. Block 0 is at (-96, 96), and the last
		// block (550) is in column 18 and row 28: (480, -800).
		Assert.Equal(new Vector3(-96 + 32 * 18, 96 - 32 * 28, 0), grid.GetChild(29 * 19 - 1).localPosition);
		Assert.All(Blocks(grid), b => Assert.False(b.active));
	}

	[Theory]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.ON, true)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.OFF, false)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.Grid_TOP_BUTTOM_IN, true)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.Grid_TOP_BUTTOM_OUT, false)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.Grid_BUTTOM_TOP_IN, true)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.Grid_BUTTOM_TOP_OUT, false)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.Grid_RIGHT_LEFT_IN, true)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.Grid_RIGHT_LEFT_OUT, false)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.Grid_LEFT_RIGHT_IN, true)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.Grid_LEFT_RIGHT_OUT, false)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.RAND_TOP_BUTTOM_IN, true)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.RAND_TOP_BUTTOM_OUT, false)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.RAND_BUTTOM_TOP_IN, true)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.RAND_BUTTOM_TOP_OUT, false)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.RAND_RIGHT_LEFT_IN, true)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.RAND_RIGHT_LEFT_OUT, false)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.RAND_LEFT_RIGHT_IN, true)]
	[InlineData(tk2dTransitionEffect.TRANSITION_TYPE.RAND_LEFT_RIGHT_OUT, false)]
	public void ATransitionRunsToItsEndLeavingTheGridAllOnOrAllOff(tk2dTransitionEffect.TRANSITION_TYPE type, bool on)
	{
		Transform grid;
		tk2dTransitionEffect te = Load(out grid);
		// The first run puts every block in the opposite state, so the tested transition must
		// change all 551 blocks to pass.
		te.SetCountTimer(0);
		Run(te, on ? tk2dTransitionEffect.TRANSITION_TYPE.OFF : tk2dTransitionEffect.TRANSITION_TYPE.ON);
		Run(te, type);
		Assert.Equal(tk2dTransitionEffect.TRANSITION_TYPE.NONE, te.GetPlayingType());
		Assert.All(Blocks(grid), b => Assert.Equal(on, b.active));
	}

	[Fact]
	public void SetColorTintsEveryBlock()
	{
		Transform grid;
		tk2dTransitionEffect te = Load(out grid);
		te.SetColor(tk2dTransitionEffect.TRANSITION_COLOR.RED);
		// Both sprite kinds on every block take the colour.
		Assert.All(Blocks(grid), b => Assert.True(b.GetComponent<tk2dSprite>().color == Color.red && b.GetComponent<tk2dSlicedSprite>().color == Color.red));
	}
}

public class StatusParamTests
{
	[Fact]
	public void DebugToStringListsACardFileLevelByLevel()
	{
		STATUSPARAM_DB db = new STATUSPARAM_DB();
		db.LoadData("Param/M_1");
		string[] labels = { "LV:", " MONEY:", " HP:", " ATK:", " ATKInt:", " Rec:", " RecInt:" };
		string[] rows = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(Application.dataPath), "Resources", "Param", "M_1.txt"))
			.Where(line => !line.Contains("// ") && line.Trim() != string.Empty).ToArray();
		// The expected text is derived from the card file itself. Comment and blank lines are
		// dropped; the first row is the max level, the second the type. Each later row's values
		// are prefixed with the labels in order, so "1,100,5" gives "LV:1 MONEY:100 HP:5". A row
		// with more than seven values would overrun labels.
		string[] expected = new[] { "MAX LV:" + rows[0], "TYPE:" + rows[1] }
			.Concat(rows.Skip(2).Select(row => string.Concat(row.Split(',').Select((v, i) => labels[i] + v)))).ToArray();
		Assert.Equal(string.Join(Environment.NewLine, expected), db.DebugToString());
	}
}

public class SystemEngineTests
{
	[Fact]
	public void UnixTimeHelpersConvertBothWaysAndFormatTheTime()
	{
		GameRun.Start();
		SystemEngine se = SystemEngine.Instance;
		DateTime at = new DateTime(2001, 9, 9, 1, 46, 40, DateTimeKind.Utc);
		// The timestamp of ten to the ninth seconds is checked both ways. The reverse result is
		// compared after ToUniversalTime, so it may be given in local time.
		Assert.Equal(1000000000u, se.ConvertDateTimeToUnixTime(at));
		Assert.Equal(at, se.ConvertUnixTimeToDateTime(1000000000).ToUniversalTime());
		// The tolerances allow for the clock ticking over between the two calls.
		Assert.InRange((long)se.GetCurrentUnixTimestampSeconds() - se.ConvertDateTimeToUnixTime(DateTime.Now), -1, 1);
		Assert.InRange((long)(se.GetCurrentUnixTimestampMillis() / 1000) - se.GetCurrentUnixTimestampSeconds(), -1, 1);
		Assert.Equal("2001-09-09 01:46:40", se.DateTimeToString(at));
		Assert.InRange((DateTime.Now - DateTime.ParseExact(se.GetNowDateToString(), "yyyy-MM-dd HH:mm:ss", null)).TotalSeconds, 0, 2);
	}

	[Fact]
	public void TheInstanceIsNullWithoutASystemEngineInTheScene()
	{
		// The scene holds only the camera, so no SystemEngine exists to set the instance.
		HelperScene.Load(() => 0);
		Assert.Null(SystemEngine.Instance);
	}

	// A fade-in started while the fade-out still runs takes over and ends clear.
	[Fact]
	public void AFadeInStartedDuringAFadeOutEndsClear()
	{
		GameRun.Start();
		GameRun.Do("key Escape", "wait 3");
		tk2dEffectManager fade = SystemEngine.Instance.FadeObj;
		fade.FadeOutShow();
		GameRun.Do("wait 0.5");
		fade.FadeInShow();
		GameRun.Do("wait 3");
		// None of the fade flags may remain set, and the sprite must end fully transparent.
		Assert.False(fade.GetFadeInFlag() || fade.GetFadeOutFlag() || fade.isFadeOutEvent());
		Assert.Equal(0f, fade.FadeSprite.color.a);
	}

	[Fact]
	public void GamePauseChangeCallTogglesOrSetsThePauseAndTheTimeScale()
	{
		GameRun.Start();
		SystemEngine se = SystemEngine.Instance;
		// With no argument, each call toggles the pause, returns the new state and sets timeScale
		// to 0 or 1. With an argument, it sets that state.
		Assert.True(se.GamePauseChangeCall());
		Assert.Equal(0f, Time.timeScale);
		Assert.False(se.GamePauseChangeCall());
		Assert.Equal(1f, Time.timeScale);
		Assert.True(se.GamePauseChangeCall(true));
		Assert.Equal(0f, Time.timeScale);
		Assert.False(se.GamePauseChangeCall(false));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PluginInitSetCreatesTheNendBannerThatAdBannerShowAndHideShowAndHide()
	{
		GameRun.Start();
		SystemEngine se = SystemEngine.Instance;
		se.AdBannerType = SystemEngine.AdBannerTag.Nend;
		// The banner prefab is registered so that PluginInitSet can make its copy, named with
		// "(Clone)", which the show command then describes.
		se.NendBannerObjct = HelperScene.Prefab("NendBanner", typeof(NendAdBanner));
		se.PluginInitSet();
		se.AdBannerShow();
		Assert.Contains("ad banner shown", GameRun.Show("NendBanner(Clone)"));
		se.AdBannerHide();
		Assert.Contains("ad banner hidden", GameRun.Show("NendBanner(Clone)"));
	}
}
