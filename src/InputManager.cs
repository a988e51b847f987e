/*
 * Mouse input on the world while enabled (dialogs, briefings and the end of a level disable it).
 * Each frame the object whose collider is under the mouse gets OnPointerEnter when the mouse comes
 * onto it and OnPointerExit when it leaves. A left click sends it OnPointerDown, and its
 * EventDispatcher, if any, dispatches object_clicked, but only when the running dialog unlocks
 * it. Right-click cancel is polled by TaskManager itself. The single instance lives in the scene;
 * GetInstance finds it or creates it.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private static InputManager instance = null;
	private GameObject hovered;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public static InputManager GetInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(InputManager)) as InputManager;
			if (instance == null)
			{
				instance = new GameObject("InputManager").AddComponent<InputManager>();
			}
		}
		return instance;
	}

	void Update()
	{
		GameObject over = null;
		RaycastHit hit = new RaycastHit();
		if (Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
		{
			over = hit.transform.gameObject;
		}
		if (over != hovered)
		{
			SetHovered(over);
		}

		if (hovered != null && Input.GetMouseButtonDown(0) && (DialogPlayer.instance == null || DialogPlayer.GetInstance().IsUnlocked(hovered)))
		{
			hovered.SendMessage("OnPointerDown", SendMessageOptions.DontRequireReceiver);
			EventDispatcher dispatcher = hovered.GetComponent<EventDispatcher>();
			if (dispatcher != null)
			{
				dispatcher.DispatchEvent("object_clicked");
			}
		}
	}

	void OnDisable()
	{
		// The object under the mouse is left, so its popup or highlight goes away.
		SetHovered(null);
	}

	private void SetHovered(GameObject go)
	{
		if (hovered != null)
		{
			hovered.SendMessage("OnPointerExit", SendMessageOptions.DontRequireReceiver);
		}
		hovered = go;
		if (hovered != null)
		{
			hovered.SendMessage("OnPointerEnter", SendMessageOptions.DontRequireReceiver);
		}
	}
}
