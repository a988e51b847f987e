/*
 * Makes a map level point clickable: a click parses the object's name, e.g. "07" to 7, and selects
 * that level on the parent MapController.
 */
using UnityEngine;

public class MapPoint : MonoBehaviour
{
    void Awake()
    {
        Hint hint = gameObject.AddComponent<Hint>();
        hint.DefaultType = Hint.HintType.TYPE_MAP_LEVEL;
        gameObject.AddComponent<CursorType>().cursorType = CursorType.Types.Hand;
    }

    void OnMouseDownEx()
    {
        int index = int.Parse(transform.name);
        transform.parent.GetComponent<MapController>().currentlySelected = index;
    }
}
