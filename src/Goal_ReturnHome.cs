/*
 * Sends a bot home after work, possibly by way of the nearest reachable storage. Activate plans
 * paths from the nearest waypoint to the living building and to a storage. It then queues one
 * fixed subgoal sequence, chosen by RETURN_RESOURCE_BACK, forceHome and whether the bot carries
 * resources. Process completes when the whole sequence completes.
 */
using UnityEngine;

/// <summary>
/// Вернуться домой
/// </summary>
public class Goal_ReturnHome : GoalComposite<AIBehaviour> {
	private bool forceHome = false;
	public bool RETURN_RESOURCE_BACK = true;
	public Goal_ReturnHome(GameObject owner) : base(owner) {
	}
	
	public Goal_ReturnHome(GameObject owner, bool forceHome) : base(owner) {
		this.forceHome = forceHome;
	}
	
	/// <summary>
	/// Picks the storage with the shortest barrier-free path in meters, and falls back to the
	/// living building when no storage qualifies. For example, with paths of 30 m and 12 m where
	/// the 12 m path has a barrier, the 30 m storage is chosen.
	/// </summary>
	public GameObject FindNearStorage(WayPoint from) {
		Storage[] storages = GameObject.FindObjectsOfType(typeof(Storage)) as Storage[];
		float distance = float.MaxValue;
		Storage nearest = null;
		foreach(Storage s in storages) {
			PathCollection pc = PathManager.GetInstance().FindPath(from, s.gameObject);
			if(pc.GetLengthInMeters() < distance && !pc.HasBarrier()) {
				distance = pc.GetLengthInMeters();
				nearest = s;
			}	
		}
		if(nearest == null) {
			return Bot.GetLiving();	
		}
		return nearest.gameObject;
	}
	
	public override void Activate() {
		Status = GoalStatus.active;
		WayPoint from = PathManager.GetInstance().GetNearWayPoint(Owner.transform.position);
		
		GameObject livingObject = Bot.GetLiving();
		GameObject storageObject = FindNearStorage(from);
		
		PathCollection path = PathManager.GetInstance().FindPath(from, livingObject);
		PathCollection pathToStorage = PathManager.GetInstance().FindPath(from, storageObject);
				
		// With RETURN_RESOURCE_BACK off, the bot goes straight home. It also takes a place at its
		// latest process if that object has a waypoint, then clears resources and unloads.
		if(!RETURN_RESOURCE_BACK) {
			AddSubgoals(new Goal[]{
				new Goal_ChangeState(Owner, AIBehaviour.States.STATE_FREE),
				new Goal_Idle(Owner, 2),
				new Goal_FreePlace(Owner),
				new Goal_FollowPath(Owner, path),
				new Goal_TakePlace(Owner, livingObject),
				new Goal_Idle(Owner),
				
			});
			
			if(Bot.latestProcess != null && (PathManager.GetInstance().FindGameObjectWayPoint(Bot.latestProcess) != null)) {
				AddSubgoal(new Goal_TakePlace(Owner, Bot.latestProcess));
			}
			
			AddSubgoal(new Goal_ClearResources(Owner));			
			AddSubgoal(new Goal_Unload(Owner));
			
			
		
		}else{
			// The bot goes straight home when forced, or when it carries resources and the nearest
			// storage is the living building itself. forceHaveResource stays true until the
			// sequence's own goal resets it.
			if(forceHome || ((Bot.HaveResources()) && (Bot.GetLiving() == storageObject))) {
				
				if(Bot.HaveResources()) {
					Bot.forceHaveResource = true;
				}
				
				AddSubgoals(new Goal[]{
					new Goal_Unload(Owner),
					new Goal_FollowPath(Owner, path),
					new Goal_ClearResources(Owner),
					new Goal_SetForceHaveResource(Owner, false),
					new Goal_ChangeState(Owner, AIBehaviour.States.STATE_FREE),
					new Goal_TakePlace(Owner, livingObject),
					new Goal_Idle(Owner)
				});
				
			}else if(Bot.HaveResources()) {
				// When the bot carries resources and the storage is a separate building, it walks
				// to the storage, clears resources, idles there with argument 8, then walks on to
				// the living building.
				PathCollection pathFromStorage = PathManager.GetInstance().FindPath(storageObject, livingObject);
				Bot.forceHaveResource = true;
				AddSubgoals(new Goal[]{
					new Goal_Unload(Owner),
					new Goal_FollowPath(Owner, pathToStorage),
					new Goal_ClearResources(Owner),
					new Goal_SetForceHaveResource(Owner, false),
					new Goal_TakePlace(Owner, storageObject),
					new Goal_ChangeState(Owner, AIBehaviour.States.STATE_FREE),
					new Goal_Idle(Owner, 8),
					new Goal_FreePlace(Owner),
					new Goal_FollowPath(Owner, pathFromStorage),
					new Goal_TakePlace(Owner, livingObject),
					new Goal_Idle(Owner)
				});
			}else{
				AddSubgoals(new Goal[]{
					new Goal_ChangeState(Owner, AIBehaviour.States.STATE_FREE),
					new Goal_Idle(Owner, 2),
					new Goal_FreePlace(Owner),
					new Goal_FollowPath(Owner, path),
					new Goal_TakePlace(Owner, livingObject),
					new Goal_Idle(Owner)
				});
				
				if(Bot.latestProcess != null && (PathManager.GetInstance().FindGameObjectWayPoint(Bot.latestProcess) != null)) {
				}
				
			}
		}
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		if(ProcessSubgoals() == GoalStatus.completed) {
			Status = GoalStatus.completed;
		}
		return Status;
	}

}
