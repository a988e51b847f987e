/*
 * Plays a success or fail animation facing a quest's master object and completes when that
 * animation subgoal completes.
 */
using UnityEngine;

/// <summary>
/// Процесс квеста
/// </summary>
public class Goal_ProgressQuest : GoalComposite<AIBehaviour> {
	private GameObject masterObject;
	private tk2dAnimatedSprite sprite;
	
	public Goal_ProgressQuest(GameObject owner, GameObject masterObject) : base(owner) {
		this.masterObject = masterObject;
		sprite = Owner.GetComponent<tk2dAnimatedSprite>();
	}
	
	public override void Activate() {
		Status = GoalStatus.active;
		// set animation working
		string _anim;
		// Success is chosen when the bot's type equals the resource's optimal type; a mismatch
		// still completes the goal, and only the animation differs.
		if(masterObject.GetComponent<Resource>().optimalType == Bot.Type) {
			_anim = "success";
		}else{
			_anim = "fail";
		}
		string anim = Bot.GetAnimationForDirection(_anim, masterObject.transform.position);
		
		AddSubgoal(new Goal_PlayAnimation(Owner, anim, true));
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		if(ProcessSubgoals() == GoalStatus.completed) {
			Status = GoalStatus.completed;
		}
		return Status;
	}
}
