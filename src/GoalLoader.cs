/*
 * Builds the level's goals from an INI text asset on Awake. The [time] section supplies the gold
 * time, default 100, for the child TimeManager, plus an optional next level name for
 * GoalContainer. Each section whose name begins with GOAL instantiates a GoalComplete or
 * GoalResource prefab under this object, named after the section. The new goal then gets its
 * description, links, activation list, and either its completers or its resource target. Find and
 * GetGameObjectList turn names from the file into scene objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalLoader : MonoBehaviour
{
	public TextAsset goalFile;
	IniParser parser;
	
	void Awake ()
	{
		parser = new IniParser (goalFile);
		LoadGoalsFromParser (parser);
	}

	public static GameObject Find (string name)
	{
		// GameObject.Find only sees active objects with an exact name. The fallback walks the Game
		// and Goals hierarchies, including inactive children, and compares names
		// case-insensitively.
		var o = GameObject.Find (name);
		if (o != null) {
			return o;
		}
		
		var srcObjects = new List<string> ();
		srcObjects.Add ("Game");
		srcObjects.Add ("Goals");
		
		foreach (var srcObject in srcObjects) {
			var objects = GameObject.Find (srcObject).GetComponentsInChildren<Transform> (true);
			foreach (var ot in objects) {
				if (ot.gameObject.name.ToUpper () == name.ToUpper ()) {
					return ot.gameObject;
				}
			}
		}
		return null;
	}

	public static List<GameObject> GetGameObjectList (string tname)
	{
		List<GameObject> result = new List<GameObject> ();
		if (string.IsNullOrEmpty (tname))
			return result;

		// Example: "Tree1, ,Rock" yields lookups for "Tree1" and "Rock"; blanks and names that are
		// not found are dropped.
		if (tname.IndexOf (",") > -1) {
			var gameObjectNames = tname.Split (new char[] {
				','
			});
			
			foreach (var gn in gameObjectNames) {
				string s = gn.Trim ();
				if (!string.IsNullOrEmpty (s)) {
					var go = Find (s);
					if (go != null) {
						result.Add (go);
					}
				}
			}
		} else if (!string.IsNullOrEmpty (tname)) {
			var go = Find (tname);
			result.Add (go);
		}
		return result;
	}
	
	void LoadGoalsFromParser (IniParser parser)
	{
		
		int goldTime = 100;
		var goldTimeSetting = parser.GetSetting ("time", "gold");
		var nextLevelSetting = parser.GetSetting ("time", "nextLevel");
		if (!string.IsNullOrEmpty (goldTimeSetting)) {
			// A non-numeric value makes int.Parse throw, stopping the load.
			goldTime = int.Parse (goldTimeSetting);
		}
		if (!string.IsNullOrEmpty (nextLevelSetting)) {
			GetComponent<GoalContainer> ().nextLevel = nextLevelSetting;
		}
		GetComponentInChildren<TimeManager> ().goldTime = goldTime;

		
		var parsed = parser.EnumSections ();
		
		foreach (var item in parsed) {
			if (item.Substring (0, 4) == "GOAL") {
				var header = parser.GetSetting (item, "header");
				var links = parser.GetSetting (item, "links");
				var completers = parser.GetSetting (item, "completers");
				var type = parser.GetSetting (item, "type");
				var inactive = parser.GetSetting (item, "inactive");
				var activate = parser.GetSetting (item, "activate");
				var showCount = parser.GetSetting (item, "show_count");
				// The resource name defaults to wood and is uppercased before enum parsing, so the
				// matching ResourceManager.Types member must be spelled in upper case.
				var rsType = parser.GetSetting (item, "resource", "wood").ToUpper ();
				var count = parser.GetSetting (item, "count");

				// When links are omitted, hovering a completion goal highlights its completers.
				if (string.IsNullOrEmpty (links) && !string.IsNullOrEmpty (completers)) {
					links = completers;
				}

				
				GameObject goalObject = null;
				
				if (type == "complete") {
					goalObject = GameObject.Instantiate (Resources.Load ("Goals/GoalComplete")) as GameObject;
				} else {
					goalObject = GameObject.Instantiate (Resources.Load ("Goals/GoalResource")) as GameObject;
				}
				
				goalObject.transform.parent = transform;
				
				if (inactive == "true") {
					goalObject.SetActiveRecursively (false);
				}
				
				// The section name becomes the object name, which GoalContainer uses to order
				// goals.
				goalObject.name = item;

				// These fields are assigned before the goal's Start runs, so its first text and
				// its Activate lookup use them.
				BaseGoal goal = goalObject.GetComponent<BaseGoal> ();
				
				goal.Description = Localization._ (header);
				goal.Links = GetGameObjectList (links).ToArray ();
				goal._activate = activate;
				if (type == "complete") {
					
					var completerList = GetGameObjectList (completers);
					List<GoalCompleter> comps = new List<GoalCompleter> ();
					foreach (GameObject go in completerList) {
						if (go != null) {
							// A completer object without a GoalCompleter gets one, so any named
							// object can complete the goal by receiving OnActionComplete or being
							// destroyed.
							if (go.GetComponent<GoalCompleter> () == null) {
								go.AddComponent<GoalCompleter> ();
							}
							
							comps.Add (go.GetComponent<GoalCompleter> ());
						}
					}
					
					(goal as GoalComplete).goalCompleters = comps.ToArray ();
				} else {
					// Enum.Parse, and the int.Parse of count below, throw for an unknown resource
					// or for a missing or non-numeric count.
					ResourceManager.Types rsTypeResult = (ResourceManager.Types)System.Enum.Parse (typeof(ResourceManager.Types), rsType);
					
					(goal as GoalResource).type = rsTypeResult;
					(goal as GoalResource).count = int.Parse (count);
					
					if (showCount == "true") {
						(goal as GoalResource).showCount = true;
					} else {
						(goal as GoalResource).showCount = false;
					}
				}
			}
		}
	}
}
