using System;
using System.Collections.Generic;
using UnityEngine;

// Loads one ini section into the Resource of an object (at Awake from its own section, after a
// Spot builds it from "<section>_<param>", at each upgrade from "<section>_level_<n>"). Keys, all
// optional; a key that is present replaces the value, a missing one leaves it:
//   uses = WOOD:3, WORKER:1   job cost (resourceUses); uses2 the second list, give the yield
//   units = WORKER, WARRIOR   unit types that may work there (unitTypes)
//   optimal = WARRIOR         the type that succeeds in switch mode (optimalType)
//   usesHeader, usesHeader2, giveHeader   localization keys of the hint lines
// Type names are those of ResourceManager.Types in any case; a count left out is 1.
public static class ResourceLoader {
	public static void LoadObject(GameObject target, IniParser parser, string section) {
		Resource r = target != null ? target.GetComponent<Resource>() : null;
		if (r == null || parser == null) return;

		LoadCounts(r.resourceUses, parser.GetSetting(section, "uses"));
		LoadCounts(r.resourceUses2, parser.GetSetting(section, "uses2"));
		LoadCounts(r.resourceGive, parser.GetSetting(section, "give"));

		string units = parser.GetSetting(section, "units");
		if (units != null) {
			r.unitTypes.Clear();
			foreach (string name in units.Split(',')) {
				if (name.Trim().Length > 0) r.unitTypes.Add(ParseType(name));
			}
		}
		string optimal = parser.GetSetting(section, "optimal");
		if (!string.IsNullOrEmpty(optimal)) r.optimalType = ParseType(optimal);

		r.UsesHeader = parser.GetSetting(section, "usesHeader", r.UsesHeader);
		r.UsesHeader2 = parser.GetSetting(section, "usesHeader2", r.UsesHeader2);
		r.GiveHeader = parser.GetSetting(section, "giveHeader", r.GiveHeader);
	}

	static void LoadCounts(Dictionary<ResourceManager.Types, int> counts, string value) {
		if (value == null) return;
		counts.Clear();
		foreach (string entry in value.Split(',')) {
			if (entry.Trim().Length == 0) continue;
			string[] pair = entry.Split(':');
			counts[ParseType(pair[0])] = pair.Length > 1 ? int.Parse(pair[1].Trim()) : 1;
		}
	}

	static ResourceManager.Types ParseType(string name) {
		return (ResourceManager.Types)Enum.Parse(typeof(ResourceManager.Types), name.Trim().ToUpper());
	}
}
