using UnityEngine;

public class HintHelper : MonoBehaviour {
    public static void AddRight( GameObject container, GameObject block ) {
        Bounds containerMesh = Boundaries.GetBounds(container);
        Bounds blockMesh = Boundaries.GetBounds( block );

        Vector2 offset = new Vector2( blockMesh.center.x - block.transform.position.x, blockMesh.center.y - block.transform.position.y );

        block.transform.position = new Vector3( containerMesh.max.x + blockMesh.size.x / 2f - offset.x + 10f, -offset.y, block.transform.position.z );
        block.transform.parent = container.transform;
    }
}
