/*
 * Tests of gesture-driven casts. Mouse strokes are fed frame by frame through EngineHost to a
 * GestureListener, the recognizer is checked directly on generated point lists, and CastManager is
 * enabled and disabled by hand to check its listeners, repeat calls and clearing on scene load.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CastTests {
	// The right button held along the corners (screen pixels), moving 10 px a frame.
	static void Draw(params Vector2[] corners) {
		EngineHost.SetMouse(corners[0]);
		EngineHost.SetMouseButton(1, true);
		EngineHost.Step();
		// Steps are truncated, so the 424-pixel diagonal of the Z gives 42 frames of about 10.1
		// px, the last one exactly on the corner; a segment under 10 px gives no frames.
		for (int i = 1; i < corners.Length; i++) {
			int steps = (int)(Vector2.Distance(corners[i - 1], corners[i]) / 10);
			for (int s = 1; s <= steps; s++) {
				EngineHost.SetMouse(Vector2.Lerp(corners[i - 1], corners[i], (float)s / steps));
				EngineHost.Step();
			}
		}
		EngineHost.SetMouseButton(1, false);
		EngineHost.Step();
	}

	/// <summary>
	/// Takes x,y pairs and samples 20 evenly spaced points per segment, start included and end
	/// excluded, then appends the final point: 4 pairs give 61 points.
	/// </summary>
	static List<Vector2> Path(params float[] xy) {
		List<Vector2> points = new List<Vector2>();
		for (int i = 2; i < xy.Length; i += 2) {
			Vector2 a = new Vector2(xy[i - 2], xy[i - 1]), b = new Vector2(xy[i], xy[i + 1]);
			for (int s = 0; s < 20; s++) points.Add(Vector2.Lerp(a, b, s / 20f));
		}
		points.Add(new Vector2(xy[xy.Length - 2], xy[xy.Length - 1]));
		return points;
	}

	[Fact]
	public void ZDrawnWithTheMouseStartsTheCastWhenCharged() {
		LevelKit.OpenPaths(Scene.New());
		new GameObject("Gestures").AddComponent<LineRenderer>().gameObject.AddComponent<GestureListener>();
		AIBehaviour worker = LevelKit.Unit("Worker", new Vector3(0, -200, 0), ResourceManager.Types.WORKER);
		CastSuperSpeed cast = LevelKit.Object("Cast", new Vector3(400, 300, 0), null, go => {
			LevelKit.Sprite<tk2dSprite>(go, "blank");
			new GameObject("Count").AddComponent<tk2dTextMesh>().transform.parent = go.transform;
			go.AddComponent<GestureEventListener>();
			go.AddComponent<CastSuperSpeed>().castTimeMax = 2;
		}).GetComponent<CastSuperSpeed>();
		EngineHost.Step(3);
		// The worker's base speed is 250.
		Assert.Equal(250, worker.speed);

		Vector2[] z = { new Vector2(300, 500), new Vector2(600, 500), new Vector2(300, 200), new Vector2(600, 200) };
		Draw(z);
		// The first Z comes before castTimeMax of 2 seconds: nothing speeds up and the cast sprite
		// is greyed to half brightness.
		Assert.Equal(250, worker.speed);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), cast.GetComponent<tk2dSprite>().color);

		LevelKit.Seconds(2);
		// Once charged the Count child hides; the same Z then doubles worker speed to 500 and
		// shows a RuneSprite.
		Assert.False(cast.transform.GetChild(0).gameObject.active);
		Draw(z);
		Assert.Equal(500, worker.speed);
		Assert.True(CastManager.GetInstance().IsEnabled(CastManager.CastType.CAST_WORKER_SPEED));
		Assert.NotNull(Object.FindObjectOfType(typeof(RuneSprite)));

		LevelKit.Seconds(2.5f);
		// 2.5 seconds later the cast has ended: speed is back to 250 and the rune is gone.
		Assert.Equal(250, worker.speed);
		Assert.False(CastManager.GetInstance().IsEnabled(CastManager.CastType.CAST_WORKER_SPEED));
		Assert.Null(Object.FindObjectOfType(typeof(RuneSprite)));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void RecognizerTellsTheTemplatesApartAndRejectsAStrokeWithoutDirection() {
		Assert.Equal("z-pattern", MyGestureRecognizer.MatchGesture(Path(0, 300, 300, 300, 0, 0, 300, 0)));
		Assert.Equal("triangle", MyGestureRecognizer.MatchGesture(Path(0, 0, 150, 260, 300, 0, 0, 0)));
		Assert.Equal("square", MyGestureRecognizer.MatchGesture(Path(0, 0, 0, 300, 300, 300, 300, 0, 0, 0)));
		Assert.Equal("cross", MyGestureRecognizer.MatchGesture(Path(0, 0, 300, 300, 300, 0, 0, 300)));
		Assert.Equal("three-pattern", MyGestureRecognizer.MatchGesture(Path(0, 400, 200, 400, 200, 200, 0, 200, 200, 200, 200, 0, 0, 0)));
		Assert.Equal("lint", MyGestureRecognizer.MatchGesture(Path(0, 0, 400, 0)));
		// A scribble inside a 4 by 3 box matches no template.
		Assert.Null(MyGestureRecognizer.MatchGesture(Path(0, 0, 4, 0, 0, 3, 4, 3, 0, 0, 4, 0)));
	}

	[Fact]
	public void CastEnabledTwiceTellsListenersOnceAndALoadClearsIt() {
		Scene.New();
		Transport boat = ((GameObject)Object.Instantiate(Resources.Load("Transport/boat"))).GetComponent<Transport>();
		LevelKit.Object("Totem", Vector3.zero, null, go => { go.AddComponent<tk2dTextMesh>(); go.AddComponent<HintTotemResource>(); });
		EngineHost.Step(2);
		CastManager casts = CastManager.GetInstance();

		// Enabling twice is expected to act once: boat speed goes from 50 to 100 and exactly one
		// trail exists.
		casts.EnableCast(CastManager.CastType.CAST_WORKER_SPEED);
		casts.EnableCast(CastManager.CastType.CAST_WORKER_SPEED);
		casts.EnableCast(CastManager.CastType.CAST_RESOURCE_INCREASE);
		EngineHost.Step(5);
		Assert.Equal(100, boat.speed);
		Assert.Single(Object.FindObjectsOfType(typeof(tk2dTrailParent)));
		Assert.True(((HintTotemResource)Object.FindObjectOfType(typeof(HintTotemResource))).castEnabled);

		casts.DisableCast(CastManager.CastType.CAST_WORKER_SPEED);
		// One disable after two enables ends the cast: speed 50 and no trail.
		casts.DisableCast(CastManager.CastType.CAST_WORKER_SPEED);
		EngineHost.Step();
		Assert.Equal(50, boat.speed);
		Assert.Empty(Object.FindObjectsOfType(typeof(tk2dTrailParent)));

		EngineHost.RegisterScene("Next", () => { });
		// Loading another registered scene clears the resource cast left enabled.
		EngineHost.LoadScene("Next");
		Assert.False(casts.IsEnabled(CastManager.CastType.CAST_RESOURCE_INCREASE));
		Assert.Empty(EngineHost.Errors);
	}
}
