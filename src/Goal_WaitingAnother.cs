/*
 * Parks a unit at a master object on its idle frame and registers it there, completing once the
 * master's unit count reaches the number of units it needs.
 */
using UnityEngine;

/// <summary>
/// Ожидание других юнитов, которые участвует в выполнении таска
/// </summary>
public class Goal_WaitingAnother : GoalComposite<AIBehaviour> {
    private MasterObject mo;
	
	public Goal_WaitingAnother(GameObject owner, GameObject masterObject) : base(owner) {
        mo = masterObject.GetComponent<MasterObject>();
	}
	
	public override void Activate() {
		Status = GoalStatus.active;
		Owner.GetComponent<tk2dAnimatedSprite>().GotoAndStop(Bot.GetIdleAnimation(), 0);
        mo.AddUnit(Owner);
	}

	public override GoalStatus Process() {
        ActivateIfInactive();
        // The count is held on the master, so a later arrival can let units that are already
        // waiting complete.
        if (mo.GetUnitCount() >= mo.needUnitCount)
        {
            Status = GoalStatus.completed;
        }
        return Status;
	}

} 
