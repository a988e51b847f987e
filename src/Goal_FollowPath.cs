/*
 * Walks the bot along a PathCollection one leg at a time, switching between walking and riding a
 * boat transport according to the waypoints' transport flags. Activate starts at index 0 and fails
 * on a missing path. Each time the previous leg's subgoals complete, Process queues the next leg,
 * and it completes once the last waypoint is reached.
 */
using UnityEngine;

/// <summary>
/// Отправить юнита ВТОРОГО типа на указанную точку
/// </summary>
public class Goal_FollowPath : GoalComposite<AIBehaviour> {
	private PathCollection _path;
	private int _idx;
	private WayPoint _wayPoint;
	
	public Goal_FollowPath(GameObject owner, PathCollection path) : base(owner) {
		_path = path;
	}
	
	public override void Activate() {
		Status = GoalStatus.active;
		if (_path != null) 
		{
			_idx = 0;

			// If the bot is already riding, the path is rebuilt from the transport's waypoint to
			// the same final waypoint, and a failed rebuild fails the goal.
			if(Bot.attachedTransport != null && Bot.attachedTransportWayPoint != null) {
				WayPoint targetWayPoint = _path.GetWayPoint(_path.GetLength() - 1);
				_path = PathManager.GetInstance().FindPath(Bot.attachedTransportWayPoint, targetWayPoint);
				if(_path == null) {
					Status = GoalStatus.failed;
					return;
				}
				_wayPoint = _path.GetWayPoint(_idx);	
			}else{
				_wayPoint = _path.GetWayPoint(_idx);
			}
		}else{
			Status = GoalStatus.failed;
		}
	
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		if(Status != GoalStatus.failed && ProcessSubgoals() == GoalStatus.completed) {
			if(_idx<_path.GetLength() - 1) {

				if(_wayPoint != null) {
					if(_wayPoint.visible) {
						Bot.visible = true;
					}else{
						// At a hidden waypoint the bot is made invisible and placed 90% of the way
						// toward the next waypoint.
						Bot.visible = false;
						Bot.transform.position = Vector3.Lerp(_wayPoint.GetPosition(), _path.GetWayPoint(_idx + 1).GetPosition(), 0.9f);
					}
				}

				WayPoint from = _path.GetWayPoint(_idx);
				_idx ++;
				_wayPoint = _path.GetWayPoint(_idx);

				// There are three kinds of leg: a plain walk; leaving the transport at a
				// non-transport waypoint, which destroys the boat and shows the owner; or riding
				// from a transport waypoint, which spawns a boat if none is attached.
				if(!from.transport && Bot.attachedTransport == null) {
					AddSubgoal(new Goal_SeekToPosition(Owner, _wayPoint.GetPosition()));
				}else if(!_wayPoint.transport && Bot.attachedTransport != null) {
					GameObject.Destroy(Bot.attachedTransport);
					Owner.renderer.enabled = true;
					Owner.SendMessage("OnVisible");
					AddSubgoal(new Goal_SeekToPosition(Owner, _wayPoint.GetPosition()));
				}else if(from.transport){
					if(Bot.attachedTransport == null)  {
						Bot.attachedTransport = GameObject.Instantiate(Resources.Load("Transport/boat") as GameObject, Bot.transform.position, Quaternion.identity) as GameObject;
					}
					AddSubgoal(new Goal_SimpleSeekOnTransport(Owner, _wayPoint));
				}
			}else{
				Status = GoalStatus.completed;
			}
		}
		return Status; 
	}
}
