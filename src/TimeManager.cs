/*
 * Counts the time spent in the level while it is not paused (dialogs, briefings and the end of the
 * level pause it). The award compares that time with goldTime from the goal file: gold up to
 * goldTime, silver up to twice goldTime, bronze beyond. The best time and the best award of every
 * level are kept in DataStorage. The level's timer sits under the goals container and sets
 * instance; levels without one leave it null.
 */
using UnityEngine;
using System;

public class TimeManager : MonoBehaviour
{
	public enum Award { Gold, Silver, Bronze }
	public static TimeManager instance = null;

	public int goldTime = 100;
	public bool paused = false;
	/// <summary>
	/// Whole seconds counted so far (the level time, despite the name).
	/// </summary>
	public int timeLeft = 0;

	private float time = 0f;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void Update()
	{
		if (!paused)
		{
			time += Time.deltaTime;
			timeLeft = (int)time;
		}
	}

	public Award GetAward()
	{
		if (timeLeft <= goldTime)
		{
			return Award.Gold;
		}
		return timeLeft <= goldTime * 2 ? Award.Silver : Award.Bronze;
	}

	public string GetCurrentTime()
	{
		return GetTime(timeLeft);
	}

	/// <summary>
	/// Minutes and seconds, e.g. 75 gives "1:15".
	/// </summary>
	public static string GetTime(int seconds)
	{
		return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
	}

	/// <summary>
	/// Keeps the lower of the stored and the given time.
	/// </summary>
	public void UpdateBestLevelResult(string level, int time)
	{
		int best = GetBestLevelResult(level);
		if (best < 0 || time < best)
		{
			DataStorage.GetInstance().SetInt(level + "_best_time", time);
		}
	}

	/// <summary>
	/// The best stored time in seconds, or -1 if the level has none.
	/// </summary>
	public static int GetBestLevelResult(string level)
	{
		return DataStorage.GetInstance().GetInt(level + "_best_time", -1);
	}

	/// <summary>
	/// Stores an award name unless the level already holds a better one.
	/// </summary>
	public static void SetAwardForLevel(string level, string award)
	{
		string current = GetAwardForLevel(level);
		if (current == "" || (Award)Enum.Parse(typeof(Award), award, true) < (Award)Enum.Parse(typeof(Award), current, true))
		{
			DataStorage.GetInstance().SetString(level + "_award", award);
		}
	}

	/// <summary>
	/// The stored award name, or "" if the level has none.
	/// </summary>
	public static string GetAwardForLevel(string level)
	{
		return DataStorage.GetInstance().GetString(level + "_award", "");
	}
}
