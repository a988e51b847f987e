/*
 * Ends the briefing pause. Start re-enables game input and, when LivingMain exists, places a
 * tutorial arrow above it. The first pointer press unpauses time, shows the dialog player,
 * re-enables input a frame later, plays the start sound and destroys this object.
 */
using UnityEngine;
using System.Collections;

public class ClickToContinue: MonoBehaviour
{
    public bool finished = false;

	void Start ()
    {
        InputManager.GetInstance().enabled = true;
        GameObject go = GoalLoader.Find("LivingMain");
        if (go != null)
        {
            Bounds bounds = Boundaries.GetRenderBounds(go);
            // The arrow sits a quarter of the render height above the centre at z -90, then is
            // raised 30 units.
            Vector3 apos = new Vector3(bounds.center.x, bounds.center.y + bounds.size.y / 4f, -90f);

            GameObject tutorialArrow = (GameObject)Instantiate(Resources.Load("Tutorials/TutorialArrow_3"), apos, Quaternion.identity);
            tutorialArrow.transform.parent = transform;
            bounds = Boundaries.GetBounds(tutorialArrow);
            tutorialArrow.transform.position += Vector3.up * 30;
        }
	}

    void OnPointerDown()
    {
        if (!finished)
        {
            StartCoroutine(_Finish());
            finished = true;
        }
    }

    IEnumerator _Finish()
    {
        if (TimeManager.instance != null)
        {
            TimeManager.instance.paused = false;
        }
        if (DialogPlayer.instance != null)
            DialogPlayer.GetInstance().gameObject.SetActiveRecursively(true); 
        yield return null;
        InputManager.GetInstance().enabled = true;
        SoundPlayer.StartGame();
        Object.Destroy(gameObject);
    }
}
