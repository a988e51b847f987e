/*
 * Checks profile storage and its recovery from corrupt files, along with the parts the settings
 * drive: music and sound volumes, the check box, the exit prompt, screen fitting and focus
 * handling. Fresh rebuilds the scene and points HOME at a new GUID-named folder, so no test reads
 * another test's save files. Restart rebuilds the scene over the same folder to stand for the next
 * launch of the game. Input, screen and focus are driven through EngineHost, and each test ends by
 * asserting that no engine errors were logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SettingsTests {
	/// <summary>
	/// Records every OnCheckBoxSwitch argument in arrival order, so the check box test can compare
	/// the whole sequence, here [true, false].
	/// </summary>
	class Switches : MonoBehaviour {
		public List<bool> got = new List<bool>();
		void OnCheckBoxSwitch(bool state) { got.Add(state); }
	}

	// A new engine whose profiles live in a folder of their own.
	static DataStorage Fresh() {
		Scene.New();
		Environment.SetEnvironmentVariable("HOME", Path.Combine(Scene.Home, Guid.NewGuid().ToString("N")));
		// Both flags are static and are only ever asserted true, so they are cleared here; a value
		// left over from an earlier test would let the corruption test pass without cause.
		UINotifier.ShowProfileCorrupted = UINotifier.ShowConfigCorrupted = false;
		return DataStorage.GetInstance();
	}

	// The next run of the game over the same folder.
	static DataStorage Restart() {
		Scene.New();
		return DataStorage.GetInstance();
	}

	static string SaveFile(string name) {
		// Returns the first match of a recursive search under the current HOME; with no match the
		// [0] index throws, so it must be called only after the file exists.
		return Directory.GetFiles(Environment.GetEnvironmentVariable("HOME"), name, SearchOption.AllDirectories)[0];
	}

	/// <summary>
	/// Clicks a world point through the main camera, with button down and button up in separate
	/// Steps so each lands in its own frame.
	/// </summary>
	static void ClickAt(Vector3 world) {
		EngineHost.SetMouse(Camera.main.WorldToScreenPoint(world));
		EngineHost.SetMouseButton(0, true);
		EngineHost.Step();
		EngineHost.SetMouseButton(0, false);
		EngineHost.Step();
	}

	static GameObject Clickable(string name, Vector3 pos, Transform parent) {
		GameObject go = LevelKit.Sprite<tk2dSprite>(new GameObject(name), "blank").gameObject;
		go.transform.position = pos;
		go.transform.parent = parent;
		return go;
	}

	[Fact]
	public void ProfileValuesSurviveANewRun() {
		DataStorage ds = Fresh();
		Assert.True(ds.AddProfile("Ann"));
		ds.ChooseProfile("Ann");
		ds.SetString("name", "x");
		ds.SetInt("level", 3);
		ds.SetFloat("music_volume", 0.25f);
		ds.SetBool("sound_enabled", false);

		// Nothing is saved explicitly: the restart alone must bring back the chosen profile and
		// each typed value.
		ds = Restart();
		Assert.Equal("Ann", ds.currentProfile);
		Assert.Equal("x", ds.GetString("name", ""));
		Assert.Equal(3, ds.GetInt("level", 0));
		Assert.Equal(0.25f, ds.GetFloat("music_volume", 1f));
		Assert.False(ds.GetBool("sound_enabled", true));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ProfilesAreAddedOnceChosenAndRemovedWithTheirFiles() {
		DataStorage ds = Fresh();
		// A blank name is refused, and " Ann " counts as a duplicate of "Ann", so names are
		// expected to be trimmed before both checks.
		Assert.False(ds.AddProfile(" "));
		Assert.True(ds.AddProfile("Ann"));
		Assert.False(ds.AddProfile(" Ann "));
		Assert.True(ds.AddProfile("Bob"));
		ds.ChooseProfile("Ann");
		ds.SetInt("level", 1);
		ds.ChooseProfile("Bob");
		ds.SetInt("level", 2);
		Assert.Equal(new string[] { "Ann", "Bob" }, ds.GetProfileList());

		Assert.True(ds.RemoveProfile("Ann"));
		Assert.False(ds.RemoveProfile("Ann"));
		Assert.Equal(new string[] { "Bob" }, ds.GetProfileList());

		ds = Restart();
		// Bob was the profile chosen last, so the restart reopens it; the new profile Cid then
		// reads the default 0, which shows that values are kept per profile.
		Assert.Equal("Bob", ds.currentProfile);
		Assert.Equal(2, ds.GetInt("level", 0));
		Assert.True(ds.AddProfile("Cid"));
		ds.ChooseProfile("Cid");
		Assert.Equal(0, ds.GetInt("level", 0));
		ds.ChooseProfile("Bob");
		Assert.Equal(2, ds.GetInt("level", 0));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void CorruptFileRaisesTheFlagAndIsReplaced() {
		DataStorage ds = Fresh();
		ds.AddProfile("Ann");
		ds.AddProfile("Bob");
		ds.ChooseProfile("Bob");
		ds.SetInt("level", 5);
		ds.ChooseProfile("Ann");
		ds.SetInt("level", 4);
		// As the asserts below show, 1.dat holds Bob's values: choosing him raises the profile
		// flag, reads level as the default 0 and leaves 1.dat as an empty Hashtable.
		File.WriteAllText(SaveFile("1.dat"), "garbage");

		ds.ChooseProfile("Bob");
		Assert.True(UINotifier.ShowProfileCorrupted);
		Assert.Equal(0, ds.GetInt("level", 0));
		Assert.Empty((System.Collections.Hashtable)BinarySerializer.Deserialize(SaveFile("1.dat")));

		// A corrupt config raises the other flag on restart, loses the profile list and is
		// rewritten in a readable form.
		File.WriteAllText(SaveFile("config.dat"), "garbage");
		ds = Restart();
		Assert.True(UINotifier.ShowConfigCorrupted);
		Assert.Empty(ds.GetProfileList());
		Assert.NotNull(BinarySerializer.Deserialize(SaveFile("config.dat")));

		// A second storage (one in a scene) destroys itself.
		new GameObject("DataStorage").AddComponent<DataStorage>();
		EngineHost.Step();
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(DataStorage)));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MusicAndSoundsFollowTheSettings() {
		DataStorage ds = Fresh();
		AudioManager music = LevelKit.Object("Music", Vector3.zero, null, go => {
			go.AddComponent<AudioSource>();
			go.AddComponent<AudioManager>().clips = new AudioClip[] { new AudioClip("menu", 60), new AudioClip("level", 60) };
			go.AddComponent<MusicTheme>().theme = "level";
		}).GetComponent<AudioManager>();
		LevelKit.Seconds(3);
		Assert.Equal("level", music.audio.clip.name);
		Assert.True(music.audio.isPlaying);
		Assert.Equal(1f, music.audio.volume, 2);

		// No Step runs between setting and checking, so the stored volumes must reach the
		// AudioSource and the SoundPlayer at once.
		ds.SetFloat("music_volume", 0.4f);
		ds.SetFloat("sound_volume", 0.3f);
		Assert.Equal(0.4f, music.audio.volume, 2);
		Assert.Equal(0.3f, SoundPlayer.GetInstance().soundVolume, 2);
		// Turning sound off brings both volumes to 0 even though 0.4 and 0.3 are still stored.
		ds.SetBool("sound_enabled", false);
		Assert.Equal(0f, music.audio.volume);
		Assert.Equal(0f, SoundPlayer.GetInstance().soundVolume);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void CheckBoxTogglesFromItsBoxAndLabelUnlessUnavailable() {
		Fresh();
		CheckBox box = LevelKit.Object("Box", new Vector3(-200, 0, 0), null, go => {
			LevelKit.Sprite<tk2dSprite>(go, "blank");
			go.AddComponent<BoxCollider>();
			Clickable("check", go.transform.position, go.transform);
			GameObject label = new GameObject("Label");
			label.transform.position = new Vector3(-100, 0, 0);
			label.transform.parent = go.transform;
			label.AddComponent<tk2dTextMesh>().text = "Music";
			go.AddComponent<Switches>();
			go.AddComponent<CheckBox>();
		}).GetComponent<CheckBox>();
		EngineHost.Step();
		Renderer check = box.transform.FindChild("check").renderer;
		Assert.False(check.enabled);

		LevelKit.Click(box.gameObject, 0);
		Assert.True(box.state && check.enabled);
		// (-80, 10) lies near the label at x = -100 and well away from the box at x = -200, so a
		// click on the label toggles the box too.
		ClickAt(new Vector3(-80, 10, 0));
		Assert.False(box.state || check.enabled);
		// While the box is unavailable, a click neither toggles it nor sends a message, so the
		// recorded list stays [true, false].
		box.Unavailable();
		LevelKit.Click(box.gameObject, 0);
		Assert.False(box.state);
		Assert.Equal(new bool[] { true, false }, box.GetComponent<Switches>().got);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ExitAsksAndQuitsOnYesOnly() {
		Fresh();
		// The exit prompt is expected to read its text from the key ui.profilelist.deleteapprove,
		// so that is the only key registered.
		EngineHost.RegisterAsset("Localization/en", new TextAsset("ui.profilelist.deleteapprove=Quit?"));
		GameObject exit = LevelKit.Object("Exit", new Vector3(0, 200, 0), null, go => {
			LevelKit.Sprite<tk2dSprite>(go, "blank");
			go.AddComponent<BoxCollider>();
			go.AddComponent<ExitButton>();
		});

		LevelKit.Click(exit, 0);
		Window shown = (Window)UnityEngine.Object.FindObjectOfType(typeof(Window));
		Assert.Equal("Quit?", shown.transform.FindChild("Text").GetComponent<tk2dTextMesh>().text);
		LevelKit.Click(shown.transform.FindChild("No").gameObject, 0);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(Window)));
		Assert.False(EngineHost.QuitRequested);

		LevelKit.Click(exit, 0);
		shown = (Window)UnityEngine.Object.FindObjectOfType(typeof(Window));
		LevelKit.Click(shown.transform.FindChild("Yes").gameObject, 0);
		Assert.True(EngineHost.QuitRequested);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ScreenFitFollowsAResizeAndAWideDisplayAllowsAWindow() {
		Fresh().SetBool("screenfit", true);
		ScreenFit fit = LevelKit.Object("Main Camera", Vector3.zero, null, go => {
			go.AddComponent<Camera>();
			go.AddComponent<ScreenFit>().fitShader = Shader.Find("Fit");
		}).GetComponent<ScreenFit>();
		EngineHost.Step();
		Assert.Equal(0f, fit.scale2);

		// At 1920x1080 the test expects scale1 0.9 and scale2 0.05, to four decimals; before the
		// resize scale2 was 0.
		EngineHost.SetScreen(1920, 1080);
		EngineHost.Step();
		Assert.Equal(0.9f, fit.scale1, 4);
		Assert.Equal(0.05f, fit.scale2, 4);
		// DeprecateWindowed is true with a 1920x1080 screen and false once the screen is 1024x768
		// on a 1920x1080 display.
		Assert.True(ResolutionController.DeprecateWindowed());
		EngineHost.SetScreen(1024, 768);
		EngineHost.SetDisplay(1920, 1080);
		Assert.False(ResolutionController.DeprecateWindowed());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void LosingFocusMutesAndStopsTime() {
		Fresh();
		new GameObject("Resolution").AddComponent<ResolutionController>();
		// Losing focus sets both the listener volume and the time scale to 0; regaining it sets
		// both back to 1.
		EngineHost.SetFocus(false);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0f, Time.timeScale);
		EngineHost.SetFocus(true);
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(EngineHost.Errors);
	}
}
