/*
 * Shows a tutorial message from one character with localized text, pauses the game timer, and
 * places arrows over a target found by name or at the coordinates in arrowData. The step ends when
 * the target reports object_clicked or disappears, or, with no target named, on a click. Finish
 * then removes the message and unpauses the timer only if this step paused it.
 */
using UnityEngine;

public class DialogAction : BaseDialog
{
	public string person;
	public string text;
	public string target;
	public string arrowData;
	public bool unpauseTimer;

	private bool finished = false;
	private GameObject targetGameObject;
	private GameObject dialogMessage;
	private GameObject arrow;

	void Start()
	{
		InputManager.GetInstance().enabled = true;

		// Only a running timer is paused. unpauseTimer records this, so that Finish leaves alone a
		// pause that was set elsewhere.
		if (TimeManager.instance != null && !TimeManager.instance.paused)
		{
			TimeManager.instance.paused = true;
			unpauseTimer = true;
		}

		if (!reversed)
		{
			dialogMessage = Instantiate(Resources.Load("Dialogs/DialogMessage")) as GameObject;
		}
		else
		{
			dialogMessage = Instantiate(Resources.Load("Dialogs/DialogMessageReverse")) as GameObject;
		}

		// Every direct child sprite and text starts invisible and fades in over 0.3 seconds.
		foreach (Transform child in dialogMessage.transform)
		{
			// base sprite
			tk2dBaseSprite bs = child.GetComponent<tk2dBaseSprite>();
			if (bs != null)
			{
				bs.colorAlpha = 0;
				bs.FadeFromTo(0, 1, 0.3f);
			}

			// text mesh
			tk2dTextMesh tm = child.GetComponent<tk2dTextMesh>();
			if (tm != null)
			{
				tm.colorAlpha = 0;
				tm.FadeFromTo(0, 1, 0.3f);
			}
		}

		// Animation
		float posY = dialogMessage.transform.position.y;
		dialogMessage.transform.position = new Vector3(dialogMessage.transform.position.x, posY + 10, dialogMessage.transform.position.z);
		iTween.MoveTo(dialogMessage, iTween.Hash("y", posY, "time", 0.5f));

		// Hide every face, then show only the backing and the child named by person.
		GameObject face = dialogMessage.transform.FindChild("Face_Back").gameObject;
		Utils.EnableRendererRecursively(face, false);
		face.renderer.enabled = true;
		face.transform.FindChild(person).renderer.enabled = true;
		dialogMessage.transform.FindChild("Text").GetComponent<tk2dTextMesh>().SetText(Localization.GetInstance().GetString(text));

		if (target != null)
		{
			targetGameObject = GoalLoader.Find(target);

			if (targetGameObject != null)
			{
				Bounds b = Boundaries.GetRenderBounds(targetGameObject);

				// The arrow sits at the top centre of the target's bounds and then rises 30 more.
				// For example, centre y 50 and height 40 give y 70, then 100.
				Vector3 pos = new Vector3(b.center.x, b.center.y + b.size.y / 2, -90);
				GameObject arrow = Instantiate(Resources.Load("Tutorials/TutorialArrow_2"), pos, Quaternion.identity) as GameObject;
				arrow.transform.parent = transform;

				b = Boundaries.GetBounds(arrow);
				arrow.transform.position += Vector3.up * 30;

				// The target must already carry an EventDispatcher; none is added here.
				targetGameObject.GetComponent<EventDispatcher>().AddEventListener(gameObject);
			}
			else
			{
				Finish();
			}
		}

		if (arrowData != null)
		{
			// Expects integers in the form x,y,angle; for example, 200,-50,90 places an arrow at
			// (200, -50) turned 90 degrees.
			string[] arr = arrowData.Split(',');
			Vector3 pos = new Vector3(int.Parse(arr[0]), int.Parse(arr[1]), -90);
			GameObject arrow = Instantiate(Resources.Load("Tutorials/TutorialArrow_2"), pos, Quaternion.identity) as GameObject;
			arrow.transform.eulerAngles = new Vector3(0, 0, int.Parse(arr[2]));
			arrow.transform.parent = transform;
		}
	}

	void Update()
	{
		// If target removed, or, with no target named, on the player's click
		if ((target != null ? targetGameObject == null : Input.GetMouseButtonDown(0)) && !finished)
		{
			// A destroyed target compares equal to null. The finished flag keeps Finish from
			// running again before the deferred Destroy takes effect.
			Finish();
		}
	}

	void OnEvent(string eventName)
	{
		if (eventName == "object_clicked")
		{
			targetGameObject.GetComponent<EventDispatcher>().RemoveEventListener(gameObject);

			Finish();
		}
	}

	protected override void Finish()
	{
		finished = true;

		Destroy(dialogMessage);

		if (unpauseTimer)
		{
			TimeManager.instance.paused = false;
		}
		
		base.Finish();
	}

	public override bool IsUnlocked(GameObject go)
	{
		return go == targetGameObject;
	}
}
