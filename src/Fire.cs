/*
 * Marks a building as on fire. At start the fire attaches itself to the building's waypoint, makes
 * the building unavailable, stops its permanent resource emitter, hides its upgrade child and
 * disables its collider. Destroying the fire restores all of these. Without an assigned building,
 * the parent object is used.
 */
using UnityEngine;

public class Fire : MonoBehaviour
{
  public GameObject building;
 
  private void Start()
  {
    Init();
  }

  private void Init()
  {
    if (building == null)
    {
      building = transform.parent.gameObject;
    }

    WayPoint wayPoint = PathManager.GetInstance().FindGameObjectWayPoint(building);

    wayPoint.AttachGameObject(gameObject);

    if (building.GetComponent<Building>() != null)
    {
      building.GetComponent<Building>().available = false;
      if (building.GetComponent<PermanentResourceEmitter>() != null)
        building.GetComponent<PermanentResourceEmitter>().enabled = false;
    }

    if (building.transform.FindChild("upgrade") != null)
    {
      building.transform.FindChild("upgrade").renderer.enabled = false;
    }

    building.collider.enabled = false;
  }

  private void Update()
  {
    // Keeps the fire 10 units below the building on z every frame, even when the building moves.
    transform.position = new Vector3(transform.position.x, transform.position.y, building.transform.position.z - 10);
  }

  private void OnDestroy()
  {
    if (building != null)
    {
      if (building.GetComponent<Building>() != null)
      {
        building.GetComponent<Building>().available = true;
        if (building.GetComponent<PermanentResourceEmitter>() != null)
          building.GetComponent<PermanentResourceEmitter>().enabled = true;
      }

      if (building.transform.FindChild("upgrade") != null)
      {
        building.transform.FindChild("upgrade").renderer.enabled = true;
      }

      building.collider.enabled = true;
    }
  }
}
