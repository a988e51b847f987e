/*
 * Small BrainBehaviour components for ambient creatures. Each queues one goal on the inherited
 * brain in Start and leaves the rest to that goal. Crab and Pig pass their points unchanged, while
 * Frog and Snake add the object's start position, so their points are offsets, which is also how
 * their gizmos draw them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Bird : BrainBehaviour 
{ 
    void Start()
    {
        brain.AddSubgoal(new Goal_Bird(gameObject));
    }
}

public class Butterfly : BrainBehaviour
{
    void Start()
    {
        brain.AddSubgoal(new Goal_Butterfly(gameObject, transform.position, 50));
    }
}

public class Crab: BrainBehaviour 
{
    /// <summary>
    /// World positions, passed to Goal_Crab unchanged and drawn as red gizmo spheres.
    /// </summary>
    public Vector2[] points;
    void Start()
    {
        brain.AddSubgoal(new Goal_Crab(gameObject, points));
    }

    void OnDrawGizmos()
    {
        foreach (Vector2 p in points)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere((Vector3)p, 4);
        }
    }
}

public class Frog: BrainBehaviour 
{ 
    /// <summary>
    /// Offsets from the frog's position at Start.
    /// </summary>
    public Vector2[] points;

    void Start()
    {
        List<Vector2> newPoints = new List<Vector2>();
        foreach (Vector2 v in points)
        {
            newPoints.Add(v + (Vector2)transform.position);
        }

        brain.AddSubgoal(new Goal_Frog(gameObject, newPoints.ToArray()));
    }

    void OnDrawGizmos()
    {
        foreach (Vector2 p in points)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position + (Vector3)p, 4);
        }
    }
}

public class Pig: BrainBehaviour 
{ 
    public Vector2[] points;
    void Start()
    {
        brain.AddSubgoal(new Goal_Pig(gameObject, points));
    }

    void OnDrawGizmos()
    {
        foreach (Vector2 p in points)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere((Vector3)p, 4);
        }
    }
}

public class Snake: BrainBehaviour 
{ 
    public Vector2[] points;

    void Start()
    {
        // Without inspector points, the snake gets six random offsets.
        if (points == null || points.Length == 0)
        {
            GeneratePoints();
        }

        List<Vector2> newPoints = new List<Vector2>();
        foreach (Vector2 v in points)
        {
            newPoints.Add(v + (Vector2)transform.position);
        }

        brain.AddSubgoal(new Goal_Snake(gameObject, newPoints.ToArray()));
    }

    /// <summary>
    /// Fills points with six offsets whose coordinates are integers from -20 to 19, since
    /// Random.Range with ints excludes the upper bound.
    /// </summary>
    void GeneratePoints()
    {
        int count = 6;
        int range = 20;

        points = new Vector2[count];

        int x, y;

        for (int i = 0; i < count; i++)
        {
            x = Random.Range(-range, range);
            y = Random.Range(-range, range);

            points[i] = new Vector2(x, y);
        }
    }

    void OnDrawGizmos()
    {
        foreach (Vector2 p in points)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(transform.position + (Vector3)p, 4);
        }
    }
}
