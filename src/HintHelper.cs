/*
 * Places a block to the right of everything already in a container: its visual center lands 10
 * units past the container's right edge at world y 0. The block is then parented to the container,
 * keeping that position.
 */
using UnityEngine;

public class HintHelper : MonoBehaviour {
    public static void AddRight( GameObject container, GameObject block ) {
        Bounds containerBounds = Boundaries.GetBounds(container);
        Bounds blockBounds = Boundaries.GetBounds( block );

        Vector2 offset = new Vector2( blockBounds.center.x - block.transform.position.x, blockBounds.center.y - block.transform.position.y );

        block.transform.position = new Vector3( containerBounds.max.x + blockBounds.size.x / 2f - offset.x + 10f, -offset.y, block.transform.position.z );
        block.transform.parent = container.transform;
    }
}
