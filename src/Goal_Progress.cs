/*
 * Makes a unit work on a master object for a set time, counted down each frame and scaled by the
 * bot's work multiplier. Activation hooks the sprite's animation events to the bot and queues a
 * work animation facing the master. For the first unit only, it also announces the start and
 * creates a round progress bar. Once the animation subgoal completes, Process counts down and
 * updates the bar, removing it at zero. Terminate unhooks the sprite and removes the bar.
 */
using UnityEngine;
using System.Collections;

public class Goal_Progress : GoalComposite<AIBehaviour> {
	private GameObject masterObject;
	private float time, maxTime;
	private GameObject progressBar;
	private bool isFirst;
	private tk2dAnimatedSprite sprite;
	public Goal_Progress(GameObject owner, GameObject masterObject, float time) : base(owner) {
		this.masterObject = masterObject;
		this.time = time;
		maxTime = time;
		sprite = Owner.GetComponent<tk2dAnimatedSprite>();
	}
	
	public override void Activate() {
		sprite.animationEventDelegate = Bot.OnTriggerAnimationHandler;
		isFirst = masterObject.GetComponent<MasterObject>().IsFirstUnit(Owner);
		Status = GoalStatus.active;

		// set animation working
		MasterObject mo = masterObject.GetComponent<MasterObject>();
		// The animation comes from the master's interactAnim. BROTHER_BIG bots replace it with a
		// random command animation, because the integer Random.Range(0, 2) gives 0 or 1, and
		// BROTHER_SMALL bots replace it with talk.
		if(mo != null && mo.interactAnim != null && mo.interactAnim.Length > 0) {
			string anim = Bot.GetAnimationForDirection(mo.interactAnim, masterObject.transform.position);
			if(Bot.Type == ResourceManager.Types.BROTHER_BIG) {
				string[] animations = new string[]{
					"command_1",
					"command_2"
				};
				string _anim = animations[Random.Range(0, animations.Length)];
				anim = Bot.GetAnimationForDirection(_anim, masterObject.transform.position);		
			}
			
			if(Bot.Type == ResourceManager.Types.BROTHER_SMALL) {
				string _anim = "talk";
				anim = Bot.GetAnimationForDirection(_anim, masterObject.transform.position);		
			}
			
			AddSubgoal(new Goal_PlayAnimation(Owner, anim, false, true));
		}

		if(isFirst) {
			masterObject.SendMessage("OnProgressStart", Owner, SendMessageOptions.DontRequireReceiver);
			// A bar is made only for a positive duration, since UpdateProgressBar divides by
			// maxTime.
			if(maxTime > 0 && mo.showProgressBar) {
				CreateProgressBar();
			}
		}
	}
	
	public void CreateProgressBar() {
		Vector3 pos = new Vector3(masterObject.transform.position.x, masterObject.transform.position.y + Boundaries.GetBounds(masterObject).size.y, masterObject.transform.position.z - 0.1f);

		MasterObject mo = masterObject.GetComponent<MasterObject>();
		if(mo != null && mo.useProgressOffset) {
			pos = mo.transform.position + mo.progressOffset;
			pos.z = mo.transform.position.z - 0.1f;
		}
		
		pos = masterObject.transform.position + Vector3.up * 50;
		
		progressBar = GameObject.Instantiate(Resources.Load("UI/Game/RoundBar"), pos, Quaternion.identity) as GameObject;
		progressBar.GetComponent<RoundBar>().Value = 0;
		progressBar.GetComponent<RoundBar>().icon = mo.roundBarIcon;
		progressBar.GetComponent<RoundBar>().NiceEnable();
		
	}
	
	public void UpdateProgressBar() {
		if(progressBar != null) {
			// The value rises from 0 to 1 as time runs down: with maxTime 10 and time 4, it is
			// 0.6.
			float value = 1 - time/maxTime;
			masterObject.SendMessage("OnProgressUpdate", value, SendMessageOptions.DontRequireReceiver);
			progressBar.GetComponent<RoundBar>().Value = value;
		}
	}
	
	public void RemoveProgressBar() {
		if(progressBar != null) {
			progressBar.GetComponent<RoundBar>().NiceDestroy();
			progressBar = null;
		}
	}
	
	public override GoalStatus Process() {
		ActivateIfInactive();
		if(ProcessSubgoals() == GoalStatus.completed) {
			// A time of exactly -1 is never counted down, so this branch never completes the goal.
			if(time == -1) {
			}else{
				time -= Time.deltaTime * Bot.workMul;
				if(time <= 0) {
					Status = GoalStatus.completed;
					sprite.animationEventDelegate = null;
					// end of progress
					if(isFirst) {
						RemoveProgressBar();
					}
				}else{
					// in progress
					if(isFirst) {
						UpdateProgressBar();
					}
				}
			}
		}
		return Status;
	}
	
	public override void Terminate() {
		sprite.animationEventDelegate = null;
		RemoveProgressBar();
	}
	
	public override void BroadcastMessage(Hashtable message) {
		// A click subtracts an amount derived from maxTime, which can bring time to zero or below
		// so the next Process completes. The message must hold a bool under click_to_speed, or the
		// cast throws.
		if((bool)message["click_to_speed"]) {
			time -= Constants.GET_CLICK_TO_SPEED_VALUE(maxTime);
		}
	}
}
