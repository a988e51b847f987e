/*
 * Fills a level briefing from an INI text asset. The loader coroutine writes the header,
 * description and goals into child text meshes, hides unused goal slots, and after three frames
 * places the goal section under the description. Start pauses time, turns off game input and hides
 * the dialog player while the briefing shows. OnButtonStart, guarded by finished, shows the dialog
 * player again, then fades and destroys the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BriefingScreen: MonoBehaviour
{
    public TextAsset textAsset;

    private bool finished = false;

    /// <summary>
    /// Picks the INI section, so level 3 reads the keys header, description and goal_1 onward from
    /// level_3.
    /// </summary>
    public int level = 1;

    void Start2()
    {
        LoadFromIniFile();
    }

    IEnumerator LoadFromIniFile()
    {
        IniParser parser = new IniParser(textAsset);
        string section = "level_" + level;
        string header = parser.GetSetting(section, "header");
        string description = parser.GetSetting(section, "description");
        List<string> goals = new List<string>();


        int i;
        // Reads goal_1 to goal_9 and stops at the first null or empty value, so goal_1, goal_2 and
        // goal_4 give two goals.
        for (i = 1; i < 10; i++)
        {
            string goal = parser.GetSetting(section, "goal_" + i);
            if (!string.IsNullOrEmpty(goal))
            {
                goals.Add(goal);
            }
            else
            {
                break;
            }
        }

        transform.FindChild("Header").GetComponent<LocalizationTextMesh>().enabled = false;
        string localized = Localization.GetInstance().GetString(header);
        // %n becomes the one-based position of the loaded scene in the level order, so index 0
        // shows 1.
        transform.FindChild("Header").GetComponent<tk2dTextMesh>().SetText(localized.Replace("%n", (OrderLevelManager.GetInstance().GetLevelIndex(Application.loadedLevelName) + 1).ToString()));
        // A backslash in the stored description marks a line break.
        transform.FindChild("Description").GetComponent<tk2dTextMesh>().SetText(description.Replace("\\", "\n"));

        // Slots GoalBriefing1 onward are filled in order until a slot is missing; filled slots
        // shift 50 units left and the extra ones are deactivated.
        for (i = 0; i < 10; i++)
        {
            Transform t = transform.FindChild("Section").FindChild("GoalBriefing" + (i + 1));
            if (t != null)
            {
                if (i < goals.Count)
                {
                    t.GetComponentInChildren<tk2dTextMesh>().SetText(goals[i]);
                    t.transform.localPosition = t.transform.localPosition + Vector3.left * 50;
                }
                else
                {
                    t.gameObject.SetActiveRecursively(false);
                }
            }
            else
            {
                break;
            }
        }

        // A lone goal is centred after Translate runs, so a width of 200 puts x at -100.
        if (goals.Count == 1)
        {
            Transform t = transform.FindChild("Section").FindChild("GoalBriefing1");
            if (t != null)
            {
                LocalizationTextMesh ltm = t.GetComponentInChildren<LocalizationTextMesh>();
                tk2dTextMesh tm = t.GetComponentInChildren<tk2dTextMesh>();

                if (tm != null && ltm != null)
                {
                    ltm.Translate();
                    t.localPosition = new Vector3(-tm.GetWidth() / 2, t.localPosition.y, t.localPosition.z);
                }
            }
        }

        yield return null;
        yield return null;
        yield return null;

        Bounds bounds = Boundaries.GetRenderBounds(transform.FindChild("Description").gameObject);
        Bounds sectionBounds = Boundaries.GetRenderBounds(transform.FindChild("Section").gameObject);
        Transform gsection = transform.FindChild("Section");

        // After three frames of updates, the section moves to the description's lowest rendered y,
        // with x set to 0 and z kept.
        float newy = bounds.min.y;
        gsection.transform.position = Vector3.up * newy + Vector3.forward * gsection.transform.position.z;
    }

    IEnumerator OnButtonStart()
    {
        // finished is set before the first yield, so repeated clicks start no second fade.
        if (!finished)
        {
            finished = true;
            yield return null;
            if (DialogPlayer.instance != null)
                DialogPlayer.GetInstance().gameObject.SetActiveRecursively(true);
            yield return null;
            StartCoroutine(DestroyFade());
        }
    }

    IEnumerator DestroyFade()
    {
        // The wait matches the fade time, so the object is destroyed once it is fully transparent.
        gameObject.GetComponent<tk2dBaseSprite>().FadeFromTo(1f, 0, 0.8f);
        yield return new WaitForSeconds(0.8f);
        Object.Destroy(gameObject);
    }

    void Start()
    {
        CastManager.GetInstance().ClearCasts();

        StartCoroutine(LoadFromIniFile());

        if (DialogPlayer.instance != null)
            DialogPlayer.GetInstance().gameObject.SetActiveRecursively(false);
        
        SoundPlayer.Briefing();

        if (TimeManager.instance != null)
        {
            TimeManager.instance.paused = true;
        }
        InputManager.GetInstance().enabled = false;
    }

    void Update()
    {

    }
}
