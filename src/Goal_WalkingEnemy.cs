/*
 * An endless enemy patrol that finds a path between two waypoints, then repeatedly wanders to a
 * random waypoint on it and idles. Process adds a new pair each time the subgoals complete and
 * never marks the goal completed.
 */
using UnityEngine;

public class Goal_WalkingEnemy : GoalComposite<AIBehaviour> {
	public WayPoint wpStart;
	public WayPoint wpEnd;
	public PathCollection path;
	
	public Goal_WalkingEnemy(GameObject owner, WayPoint enemyWayPointStart, WayPoint enemyWayPointEnd) : base(owner) {
		wpStart = enemyWayPointStart;
		wpEnd = enemyWayPointEnd;
	}
	
	public override void Activate() {
		path = PathManager.GetInstance().FindPath(wpStart, wpEnd);
		// The integer Random.Range(2, 5) gives an idle argument of 2, 3 or 4.
		AddSubgoals(new Goal[]{
			new Goal_Wandering(Owner, GetRandomWP()),
			new Goal_Idle(Owner, Random.Range(2, 5))
		});
		Status = Goal.GoalStatus.active;
	}
	
	public WayPoint GetRandomWP() {
		return path.GetWayPoint(Random.Range(0, path.GetLength()));
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		if(ProcessSubgoals() == GoalStatus.completed) {
			AddSubgoals(new Goal[]{
				new Goal_Wandering(Owner, GetRandomWP()),
				new Goal_Idle(Owner, Random.Range(2, 5))
			});
		}
		return Status;
	}
	
	public override void Terminate() {
		base.Terminate();
	}
}
