/*
 * Walks the owner from its nearest waypoint to a target waypoint one step at a time, moving its
 * attachment from each waypoint to the next. Each step queues an idle of 2 and a seek to the next
 * waypoint. Once all subgoals complete at the last index, the goal completes.
 */
using UnityEngine;

/// <summary>
/// Отправить юнита ВТОРОГО типа на указанную точку
/// </summary>
public class Goal_Wandering : GoalComposite<AIBehaviour> {
	private PathCollection _path;
	private int _idx;
	private WayPoint _wayPoint;
	WayPoint target;
	
	public Goal_Wandering(GameObject owner, WayPoint target) : base(owner) {
		this.target = target;
	}
	
	public override void Activate() {
		WayPoint from = PathManager.GetInstance().GetNearWayPoint(Owner.transform.position);
		WayPoint to = target;
		
		_path = PathManager.GetInstance().FindPath(from, to);
		

		Status = GoalStatus.active;
		
		if (_path != null) 
		{
			_idx = 0;
			_wayPoint = _path.GetWayPoint(_idx);
		}
		else
		{
			// A missing path fails the goal, and Process then takes no further steps.
			Status = GoalStatus.failed;
		}
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		GoalStatus subStatus = ProcessSubgoals();
		if(Status != GoalStatus.failed && subStatus == GoalStatus.completed) {
			if(_idx<_path.GetLength() - 1) {
				_idx ++;
				_wayPoint.DetachGameObject(Owner);
				_wayPoint = _path.GetWayPoint(_idx);
				_wayPoint.AttachGameObject(Owner);
				AddSubgoal(new Goal_Idle(Owner, 2));
				AddSubgoal(new Goal_SeekToPosition(Owner, _wayPoint.GetPosition()));				
			}else{
				Status = GoalStatus.completed;
			}
		}
		return Status; 
	}
}
