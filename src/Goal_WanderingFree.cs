/*
 * Sends a brother to a random waypoint flagged for its type that it can reach without barriers.
 * Activate collects flagged waypoints reachable from the living building's waypoint. It then tries
 * random picks from the bot's nearest waypoint and follows the first barrier-free path. Process
 * mirrors the subgoal status and, on completion, plays a neutral idle animation or stops on the
 * idle frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Свободное блуждение
/// </summary>
public class Goal_WanderingFree : GoalComposite<AIBehaviour> {
	
	public Goal_WanderingFree(GameObject owner) : base(owner) {
	}
	
	public override void Activate() {
		WayPoint from = PathManager.GetInstance().GetNearWayPoint(Owner.transform.position);
		
		//Ищем живое здание
		WayPoint startForFind = PathManager.GetInstance().FindGameObjectWayPoint(Bot.livingBuilding);

		Status = GoalStatus.active;
		
		WayPoint to = null;

		PathCollection tempPath = null;

		WayPoint[] allWp = GameObject.FindObjectsOfType(typeof(WayPoint)) as WayPoint[];
		
		List<WayPoint> filteredWayPoints = new List<WayPoint>();
		
		foreach(WayPoint w in allWp) {
			if(w.smallBrother || w.bigBrother) {
				tempPath = PathManager.GetInstance().FindPath(startForFind, w);
				if(tempPath != null && !tempPath.HasBarrier()) {
					if(w.smallBrother && Bot.Type == ResourceManager.Types.BROTHER_SMALL) {
						filteredWayPoints.Add(w);
					}else if(w.bigBrother && Bot.Type == ResourceManager.Types.BROTHER_BIG) {
						filteredWayPoints.Add(w);
					}
				}
			}
		}
		
		
		if(filteredWayPoints.Count > 0) {
			// At most 50 random picks are tried, with repeats possible; if none gives a
			// barrier-free path, no subgoal is added.
			for(int i=0;to==null && i<50;i++) {
				WayPoint wp = filteredWayPoints[Random.Range(0, filteredWayPoints.Count)];
				tempPath = PathManager.GetInstance().FindPath(from, wp);
				if(tempPath != null && !tempPath.HasBarrier()) {
					to = wp;
				}
			}
		}
		
		if(to != null) {
			// tempPath still holds the successful pick's path, because the loop stops as soon as a
			// target is set.
			AddSubgoal(new Goal_FollowPath(Owner, tempPath));
		}
		
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		
		Status = ProcessSubgoals();
		
		if(Status == GoalStatus.completed) {
			bool hasAnim = Bot.AnimExists("idle_neutral");
			if(hasAnim) {
				Owner.GetComponent<tk2dAnimatedSprite>().Play("idle_neutral");
				Owner.GetComponent<tk2dAnimatedSprite>().RandPass();
			}else{
				Owner.GetComponent<tk2dAnimatedSprite>().GotoAndStop(Bot.GetIdleAnimation(), 0);
			}
		}
		
		return Status; 
	}
	
} 
