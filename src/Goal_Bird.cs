/*
 * Keeps a bird crossing the view forever. Each time its subgoals report completed, it jumps to a
 * random point beyond one screen edge, waits 10 to 19 whole seconds, and then flies to another
 * such point.
 */
using UnityEngine;

public class Goal_Bird : GoalComposite
{
    public int halfScreenWidth = 640;
    public int halfScreenHeight = 400;
    public Goal_Bird(GameObject owner) : base(owner)
    {

    }

    public override void Activate()
    {
        Status = GoalStatus.active;
    }

    public override Goal.GoalStatus Process()
    {
        ActivateIfInactive();

        if (ProcessSubgoals() == GoalStatus.completed)
        {
            Vector2 firstPoint = GetRandomPosition();
            Vector2 lastPoint = GetRandomPosition();
            
            // Only x and y jump; depth is kept.
            Owner.transform.position = new Vector3(firstPoint.x, firstPoint.y, Owner.transform.position.z);

            AddSubgoals(new Goal[] { new Goal_WaitForSeconds(Owner, Random.Range(10, 20)), new Goal_Seek(Owner, lastPoint, "fly", 100) });
            Status = GoalStatus.active;
        }

        return Status;
    }

    /// <summary>
    /// Side 0 lies below at y -720, side 1 above at y 720, side 2 left at x -960 and side 3 right
    /// at x 960. The other coordinate is random within the half-screen sizes of 640 by 400.
    /// </summary>
    private Vector2 GetRandomPosition()
    {
        int side = Random.Range(0, 4);
        
        if (side == 0)
        {
            return new Vector2(Random.Range(-halfScreenWidth, halfScreenWidth), -halfScreenHeight * 1.8f);
        }

        if (side == 1)
        {
            return new Vector2(Random.Range(-halfScreenWidth, halfScreenWidth), halfScreenHeight * 1.8f);
        }

        if (side == 2)
        {
            return new Vector2(-halfScreenWidth * 1.5f, Random.Range(-halfScreenHeight, halfScreenHeight));
        }

        return new Vector2(halfScreenWidth * 1.5f, Random.Range(-halfScreenHeight, halfScreenHeight));
    }
}
