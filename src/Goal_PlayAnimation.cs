using UnityEngine;

/// <summary>
/// Play an animation on the unit; wait for its end - a once-clip's last frame, one pass of any
/// other clip - or complete at once and let it play on; optionally start at a random point of
/// the clip so units working together are out of step
/// </summary>
public class Goal_PlayAnimation : GoalComposite<AIBehaviour> {
	private string animation;
	private bool waitForEnd;
	private bool randomStart;
	private tk2dAnimatedSprite sprite;
	private bool listening;
	private float time = -1;

	public Goal_PlayAnimation(GameObject owner, string animation) : this(owner, animation, true) {
	}

	public Goal_PlayAnimation(GameObject owner, string animation, bool waitForEnd) : this(owner, animation, waitForEnd, false) {
	}

	public Goal_PlayAnimation(GameObject owner, string animation, bool waitForEnd, bool randomStart) : base(owner) {
		this.animation = animation;
		this.waitForEnd = waitForEnd;
		this.randomStart = randomStart;
		sprite = owner.GetComponent<tk2dAnimatedSprite>();
	}

	public override void Activate() {
		Status = GoalStatus.completed;
		if(!PlayClip(animation)) {
			return;
		}
		if(randomStart) {
			sprite.RandPass();
		}
		if(waitForEnd) {
			Status = GoalStatus.active;
			tk2dSpriteAnimationClip clip = sprite.anim.clips[sprite.anim.GetClipIdByName(animation)];
			if(clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && clip.frames.Length > 0) {
				sprite.animationCompleteDelegate = OnAnimationComplete;
				listening = true;
			}else{
				time = clip.fps > 0 ? clip.frames.Length / clip.fps : 0;
			}
		}
	}

	private void OnAnimationComplete(tk2dAnimatedSprite s, int clipId) {
		Status = GoalStatus.completed;
		Terminate();
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		if(Status == GoalStatus.active && time >= 0) {
			time -= Time.deltaTime;
			if(time <= 0) {
				Status = GoalStatus.completed;
			}
		}
		return Status;
	}

	public override void Terminate() {
		if(listening) {
			listening = false;
			if(sprite != null) {
				sprite.animationCompleteDelegate = null;
			}
		}
	}
}
