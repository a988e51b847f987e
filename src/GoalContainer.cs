/*
 * Owns the goal entries shown beside a header TextMesh and ends the level. UpdateGoalsPositions
 * lays out incomplete goals in name order and slides completed ones away; once none are incomplete
 * and lockfinish is off, it calls ProcessFinish. That stops all AI with a dance, plays the
 * completion sound, disables input and pauses the timer. Finish then waits 3 seconds, stores the
 * level as passed and, in timed mode, builds the final window. OnNextButton clears casts and loads
 * either a comics scene or level selection.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class GoalContainer : MonoBehaviour
{
	public GameObject FinalWindow;
	IEnumerator Start ()
	{
		// Waits two frames so child goals have run Start and their one-frame-deferred Activate
		// lookup before the first, untweened layout.
		yield return null;
		yield return null;
		UpdateGoalsPositions (false);
	}

	public bool lockfinish;
	public static GoalContainer instance;
	void Awake ()
	{
		// The last container to run Awake holds the static reference.
		instance = this;
	}

	void Update ()
	{
		
	
	}
	
	public static void GameComplete ()
	{
		var ai = FindObjectsOfType (typeof(AIBehaviour)) as AIBehaviour[];
		foreach (var a in ai)
		{
			a.Terminate ();
			a.AddSubGoals (new Goal[] {
				new Goal_ChangeState (a.gameObject, AIBehaviour.States.STATE_BUSY),
				new Goal_Dance (a.gameObject)
			});
		}
		SoundPlayer.GetInstance ().PlaySound ("game_complete");
		InputManager.GetInstance ().enabled = false;
		if (TimeManager.instance != null) {
			TimeManager.instance.paused = true;	
		}
	}
	
	IEnumerator Finish ()
	{
		yield return new WaitForSeconds (3.0f);
		
		// The key is the scene name plus "_passed", for example "level_3_passed".
		DataStorage.GetInstance ().SetBool (Application.loadedLevelName + "_passed", true);

		if (TimeManager.instance != null) {
			// -------------------------------
			// Time Mode Final Window
			// -------------------------------
			TimeManager.Award award = TimeManager.instance.GetAward ();
			GameObject go = GameObject.Instantiate (Resources.Load ("UI/Final")) as GameObject;
			tk2dSprite awardSprite = go.transform.FindChild ("Award").GetComponent<tk2dSprite> ();
			// The sprite name and the localisation key are both derived from the lowercased award
			// name.
			awardSprite.spriteId = awardSprite.GetSpriteIdByName (award.ToString ().ToLower ());
			go.transform.FindChild ("AwardText").GetComponent<tk2dTextMesh> ().SetText (Localization._ ("ui.final.award." + award.ToString ().ToLower ()));
			
			// set award for this result (if needed)
			TimeManager.instance.UpdateBestLevelResult (Application.loadedLevelName, TimeManager.instance.timeLeft);
			TimeManager.SetAwardForLevel (Application.loadedLevelName, award.ToString ());
			int bestTime = TimeManager.GetBestLevelResult (Application.loadedLevelName);
			
			
			go.transform.FindChild ("TextTop").GetComponent<tk2dTextMesh> ().SetText (Localization._ ("ui.final.toptext") + " " + TimeManager.instance.GetCurrentTime ());
			// The bottom line shows the stored best time, read after UpdateBestLevelResult has
			// been given this run's remaining time.
			go.transform.FindChild ("TextBottom").GetComponent<tk2dTextMesh> ().SetText (Localization._ ("ui.final.bottomtext") + " " + TimeManager.GetTime (bestTime));
			go.transform.FindChild ("Button").GetComponent<SlicedButton> ().go = gameObject;
			FinalWindow = go;
		}
		

	}
	
	public void OnNextButton ()
	{
		CastManager.GetInstance ().ClearCasts ();
		if (FinalWindow != null) {
			Destroy (FinalWindow);
		}
		// Four specific levels continue to a comics scene; every other level returns to level
		// selection.
		if (Application.loadedLevelName == "level_50")
		{
			Preloader.GetInstance().LoadLevel("comics_2");
		}
		else if (Application.loadedLevelName == "level_10")
		{
			Preloader.GetInstance().LoadLevel("comics_3");
		}
		else if (Application.loadedLevelName == "level_17")
		{
			Preloader.GetInstance().LoadLevel("comics_4");
		}
		else if (Application.loadedLevelName == "level_44")
		{
			Preloader.GetInstance().LoadLevel("comics_5");
		}
		else
		{
			Preloader.GetInstance().LoadLevel ("select_level");
		}

	}
	
	public void ProcessFinish ()
	{
		if (allGoalsCompleted) {
			GameComplete ();
			StartCoroutine (Finish ());
		}
	}
	
	public void UpdateGoalsPositions (bool tween)
	{
		var mesh = transform.FindChild ("TextMesh").gameObject;
		
		var meshBounds = Boundaries.GetBounds (mesh);
		
		var initY = mesh.transform.localPosition.y;
		
		// Inactive goals are not returned by this call, so goals loaded as inactive are neither
		// placed nor able to keep allGoalsCompleted false.
		var goals = GetComponentsInChildren<BaseGoal> ();
		
		List<BaseGoal> incompleteGoals = new List<BaseGoal> ();
		List<BaseGoal> completedGoals = new List<BaseGoal> ();
		
		foreach (var goal in goals) {
			if (!goal.complete) {
				incompleteGoals.Add (goal);
			} else {
				completedGoals.Add (goal);
			}
		}
		
		incompleteGoals.Sort (SortByGameObjectName);
		
		// Layout starts 20 units right of the header's bounds. Each goal then advances by its text
		// width, its first child's rendered width and a 10-unit gap. Example: a header with max x
		// 100 and a first goal with text 80 wide and a marker 16 wide put goals at 120 and 226.
		float currentX = meshBounds.max.x + 20;
		
		for (int i = 0; i < incompleteGoals.Count; i++) {
			// Only GoalComplete handles UpdateCountBugFix; the DontRequireReceiver option lets
			// other goal types ignore it.
			incompleteGoals [i].gameObject.SendMessage ("UpdateCountBugFix", SendMessageOptions.DontRequireReceiver); //HACK
			incompleteGoals [i].gameObject.SendMessage ("UpdateTextMesh", SendMessageOptions.DontRequireReceiver);
 
			if (tween) {
				// Tweened moves start after 1.5 s, after completed goals begin sliding away at 1
				// s.
				iTween.MoveTo (incompleteGoals [i].gameObject, iTween.Hash (
					"delay", 1.5f, 
					"time", 0.8f,
					"x", currentX,
					"y", initY,
					"z", -1,
					"islocal", true,
					"easetype", iTween.EaseType.easeInOutBack
				));
			} else {
				incompleteGoals [i].transform.localPosition = new Vector3 (currentX, initY, -1);	
			}
			
			currentX += incompleteGoals [i].GetComponent<tk2dTextMesh> ().GetWidth () + Boundaries.GetRenderBounds (incompleteGoals [i].transform.GetChild (0).gameObject).size.x + 10;
		}
		
		for (int i = 0; i < completedGoals.Count; i++) {
			// Completed goals move 50 local units down from wherever they currently are.
			iTween.MoveAdd (completedGoals [i].gameObject, iTween.Hash (
				"delay", 1.0f, 
				"time", 0.8f,
				"y", -50,
				"islocal", true,
				"easetype", iTween.EaseType.easeInOutBack
			));
		}
		// This class sets the flag here and never clears it.
		if (incompleteGoals.Count == 0) {
			allGoalsCompleted = true;
		}
		if (!lockfinish && allGoalsCompleted) {
			ProcessFinish ();
		}
	}
	
	public static int SortByGameObjectName (Component c1, Component c2)
	{
		return (c1.gameObject.name.CompareTo (c2.gameObject.name));
	}
	
	public bool allGoalsCompleted = false;
	public string nextLevel = "level_1";
}
