using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A goal made of subgoals, done one after another from the front of the list
/// </summary>
public abstract class GoalComposite : Goal {
	protected List<Goal> subgoals = new List<Goal>();

	public GoalComposite(GameObject owner) : base(owner) {
	}

	/// <summary>
	/// Puts the goal in front: it runs before the ones already there
	/// </summary>
	public void AddSubgoal(Goal goal) {
		subgoals.Insert(0, goal);
	}

	/// <summary>
	/// Puts the goals in front, in their own order (the first runs first)
	/// </summary>
	public void AddSubgoals(Goal[] goals) {
		subgoals.InsertRange(0, goals);
	}

	public GoalStatus ProcessSubgoals() {
		while(subgoals.Count > 0 && subgoals[0].isFinished) {
			Goal done = subgoals[0];
			subgoals.RemoveAt(0);
			done.Terminate();
		}
		if(subgoals.Count == 0) {
			return GoalStatus.completed;
		}
		Goal front = subgoals[0];
		GoalStatus status = front.Process();
		// processing may have terminated this goal and given it new subgoals: drop only the same goal
		if(front.isFinished && subgoals.Count > 0 && subgoals[0] == front) {
			subgoals.RemoveAt(0);
			front.Terminate();
		}
		if(status == GoalStatus.completed && subgoals.Count > 0) {
			return GoalStatus.active;
		}
		return status;
	}

	public void RemoveAllSubgoals() {
		List<Goal> old = subgoals;
		subgoals = new List<Goal>();
		foreach(Goal g in old) {
			g.Terminate();
		}
	}

	public override void Terminate() {
		RemoveAllSubgoals();
	}

	public override void BroadcastMessage(Hashtable message) {
		foreach(Goal g in subgoals.ToArray()) {
			g.BroadcastMessage(message);
		}
	}
}

/// <summary>
/// A composite goal of an agent whose component T it works through (Bot)
/// </summary>
public abstract class GoalComposite<T> : GoalComposite where T : Component {
	private T bot;

	public GoalComposite(GameObject owner) : base(owner) {
	}

	/// <summary>
	/// The owner's T component (null when the owner has none)
	/// </summary>
	public T Bot {
		get {
			if(bot == null) {
				bot = Owner.GetComponent<T>();
			}
			return bot;
		}
	}
}
