using System;
using System.Collections.Generic;
using UnityEngine;

// Reads ini text: "[section]" lines open a section, "key=value" lines set a value in it (both
// trimmed; the value is everything after the first '='), lines starting with ';' or '#' and
// blank lines are skipped. Section and key names match without regard to case; a repeated key
// keeps its last value. Keys above the first section belong to the section "".
public class IniParser {
	List<string> sections = new List<string>();
	Dictionary<string, Dictionary<string, string>> settings =
		new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

	public IniParser(TextAsset asset) {
		if (asset == null || asset.text == null) return;
		string text = asset.text;
		Dictionary<string, string> current = null;
		foreach (string rawLine in text.Split('\n')) {
			string line = rawLine.Trim();
			if (line.Length == 0 || line[0] == ';' || line[0] == '#') continue;
			if (line[0] == '[' && line[line.Length - 1] == ']') {
				current = GetSection(line.Substring(1, line.Length - 2).Trim(), true);
				continue;
			}
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			if (current == null) current = GetSection("", true);
			current[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
	}

	Dictionary<string, string> GetSection(string name, bool create) {
		Dictionary<string, string> section;
		if (!settings.TryGetValue(name, out section) && create) {
			section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			settings[name] = section;
			if (name.Length > 0) sections.Add(name);
		}
		return section;
	}

	// Named sections in the order they first appear.
	public string[] EnumSections() {
		return sections.ToArray();
	}

	// The value, or null when the section or key is missing.
	public string GetSetting(string section, string key) {
		return GetSetting(section, key, null);
	}

	public string GetSetting(string section, string key, string defaultValue) {
		Dictionary<string, string> s = GetSection(section, false);
		string value;
		if (s != null && s.TryGetValue(key, out value)) return value;
		return defaultValue;
	}
}
