/*
 * Mouse input on buttons and other UI objects: a left click sends OnMouseDownEx to the object
 * whose collider is under the mouse. It works whether world input is enabled or not. Buttons call
 * GetInstance in Start, which finds the scene's instance or creates one.
 */
using UnityEngine;

public class UIInputManager : MonoBehaviour
{
	private static UIInputManager instance = null;

	public static UIInputManager GetInstance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType(typeof(UIInputManager)) as UIInputManager;
			if (instance == null)
			{
				instance = new GameObject("UIInputManager").AddComponent<UIInputManager>();
			}
		}
		return instance;
	}

	/// <summary>
	/// The mouse position in screen pixels, for Camera.ScreenPointToRay.
	/// </summary>
	public Vector3 GetMousePosition()
	{
		return Input.mousePosition;
	}

	void Update()
	{
		RaycastHit hit = new RaycastHit();
		if (Input.GetMouseButtonDown(0) && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(GetMousePosition()), out hit))
		{
			hit.transform.gameObject.SendMessage("OnMouseDownEx", SendMessageOptions.DontRequireReceiver);
		}
	}
}
