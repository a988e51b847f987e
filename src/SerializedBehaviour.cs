/*
 * Abstract base that runs the empty Unserialize hook at Awake for subclasses to fill; Restore
 * creates the CompileDetector only once.
 */
using UnityEngine;

public abstract class SerializedBehaviour : MonoBehaviour
{
	protected class CompileDetector { }
	protected CompileDetector compileDetector;

	void Awake()
	{
		Unserialize();
	}

	public virtual void Restore()
	{
		if (compileDetector == null)
		{
			compileDetector = new CompileDetector();
		}
	}

	public virtual void Serialize() { }

	public virtual void Unserialize() { }
}
