using UnityEngine;

/// <summary>
/// Go straight to a point: walk when wandering, else run ("run_m" while carrying resources)
/// </summary>
public class Goal_SeekToPosition : Goal_Seek {
	public Goal_SeekToPosition(GameObject owner, Vector2 position) : base(owner, position, null, 0) {
	}

	public override void Activate() {
		if(Bot.wandering) {
			animation = Bot.walkAnimPrefix;
		}else if(Bot.HaveResources() && Bot.AnimExists(GetAnimationForDirection(Bot.runResourceAnimPrefix))) {
			animation = Bot.runResourceAnimPrefix;
		}else{
			animation = Bot.runAnimPrefix;
		}
		base.Activate();
	}

	protected override float GetSpeed() {
		return Bot.wandering ? Bot.walkSpeed : Bot.speed;
	}
}
