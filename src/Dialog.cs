/*
 * BaseDialog is one tutorial step. Subclasses choose which objects IsUnlocked allows and call
 * Finish, which sends OnStepComplete to the player and destroys the step.
 */
using UnityEngine;

public class BaseDialog : MonoBehaviour
{
	public DialogPlayer player;
	public bool reversed = false;

	void Start()
	{
	}

	void Update()
	{

	}

	public virtual bool IsUnlocked(GameObject go)
	{
		return true;
	}

	protected virtual void Finish()
	{
		player.SendMessage("OnStepComplete");

		Destroy(gameObject);
	}
}

public class Dialog : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}

	public static void ShowDialog(string person, string message)
	{
	}
}
