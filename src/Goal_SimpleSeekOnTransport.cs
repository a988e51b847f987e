/*
 * Hides the owner on activation, then each Process moves it straight toward the target way point,
 * dragging the attached boat to the same x and y while each keeps its own z. On arrival it stores
 * the way point on the AIBehaviour and completes; the renderer stays disabled.
 */
using UnityEngine;

/// <summary>
/// Ride the attached transport (boat) to a way point; the unit is hidden on board
/// </summary>
public class Goal_SimpleSeekOnTransport : GoalComposite<AIBehaviour> {
	private WayPoint target;

	public Goal_SimpleSeekOnTransport(GameObject owner, WayPoint target) : base(owner) {
		this.target = target;
	}

	public override void Activate() {
		Status = GoalStatus.active;
		if(Owner.renderer != null) {
			Owner.renderer.enabled = false;
		}
		Owner.SendMessage("OnInvisible", SendMessageOptions.DontRequireReceiver);
	}

	public override GoalStatus Process() {
		ActivateIfInactive();
		if(Status == GoalStatus.active) {
			GameObject boat = Bot.attachedTransport;
			Transport transport = boat != null ? boat.GetComponent<Transport>() : null;
			// The boat's Transport sets the speed; with no boat, or a boat without Transport, the
			// unit's own speed is used.
			float speed = transport != null ? transport.speed : Bot.speed;
			Vector2 next = Vector2.MoveTowards(Owner.transform.position, target.GetPosition(), speed * Time.deltaTime);
			Owner.transform.position = new Vector3(next.x, next.y, Owner.transform.position.z);
			if(boat != null) {
				boat.transform.position = new Vector3(next.x, next.y, boat.transform.position.z);
			}
			if(Vector2.Distance(next, target.GetPosition()) < 0.01f) {
				Bot.attachedTransportWayPoint = target;
				Status = GoalStatus.completed;
			}
		}
		return Status;
	}
}
