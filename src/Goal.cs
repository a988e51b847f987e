using UnityEngine;
using System.Collections;

/// <summary>
/// A goal of an agent: inactive when made, activated by its first Process(), then processed
/// every step until it is completed or failed
/// </summary>
public abstract class Goal {
	public enum GoalStatus { inactive, active, completed, failed }

	public GameObject Owner { get; protected set; }
	public GoalStatus Status { get; set; }

	public Goal(GameObject owner) {
		Owner = owner;
		Status = GoalStatus.inactive;
	}

	public virtual void Activate() {
		Status = GoalStatus.active;
	}

	public virtual GoalStatus Process() {
		ActivateIfInactive();
		return Status;
	}

	public virtual void Terminate() {
	}

	public virtual void BroadcastMessage(Hashtable message) {
	}

	public void ActivateIfInactive() {
		if(Status == GoalStatus.inactive) {
			Activate();
		}
	}

	public bool isFinished {
		get { return Status == GoalStatus.completed || Status == GoalStatus.failed; }
	}

	protected bool HasClip(string name) {
		tk2dAnimatedSprite sprite = Owner.GetComponent<tk2dAnimatedSprite>();
		return sprite != null && sprite.anim != null && name != null && sprite.anim.GetClipIdByName(name) > -1;
	}

	/// <summary>
	/// Plays a clip of the owner's animated sprite; false (and nothing played) when it has no such clip
	/// </summary>
	protected bool PlayClip(string name) {
		if(!HasClip(name)) {
			return false;
		}
		Owner.GetComponent<tk2dAnimatedSprite>().Play(name);
		return true;
	}
}
