/*
 * Walks the owner from the waypoint nearest its current position to either a target waypoint or a
 * target GameObject. It hands the walk to Goal_FollowPath and completes when that subgoal
 * completes.
 */
using UnityEngine;

/// <summary>
/// Куда-то идти
/// </summary>
public class Goal_FollowTo : GoalComposite<AIBehaviour> {
	private GameObject ToGameObject;
	private WayPoint ToWayPoint;
	public Goal_FollowTo(GameObject owner, GameObject To) : base(owner) {
		ToGameObject = To;
	}
	
	public Goal_FollowTo(GameObject owner, WayPoint To) : base(owner) {
		ToWayPoint = To;
	}
	
	public override void Activate() {
		Status = GoalStatus.active;
		WayPoint from = PathManager.GetInstance().GetNearWayPoint(Owner.transform.position);
		PathCollection path;
		// A waypoint target wins when one is set; otherwise the GameObject given to the other
		// constructor is used.
		if(ToWayPoint != null) {
			path = PathManager.GetInstance().FindPath(from, ToWayPoint);
		}else{
			path = PathManager.GetInstance().FindPath(from, ToGameObject);
		}
		AddSubgoal(new Goal_FollowPath(Owner, path));
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		if(ProcessSubgoals() == GoalStatus.completed) {
			Status = GoalStatus.completed;
		}
		return Status;
	}
}
