/*
 * Shows or hides a map marker at start, based on a level's saved "_passed" flag, and animates the
 * change only the first time. With enableIfPassed the marker fades in on the first visit after the
 * level is passed; with enableIfNotPassed it fades out on that visit. IsFirstPassCheck records the
 * visit in DataStorage under the object's name.
 */
using UnityEngine;

public class MapMarker : MonoBehaviour {
    
    public string enableIfPassed;
    public string enableIfNotPassed;

    void Start() 
    {        
        if (!string.IsNullOrEmpty(enableIfPassed))
        {
            bool passed = DataStorage.GetInstance().GetBool(enableIfPassed + "_passed", false);
            if (!passed)
            {
                gameObject.SetActiveRecursively(false);
            }
            else
            {
                if (IsFirstPassCheck())
                {
                    gameObject.SetActiveRecursively(true);
                    GetComponent<tk2dBaseSprite>().colorAlpha = 0;
                    GetComponent<tk2dBaseSprite>().FadeFromTo(0, 1, 1);
                }
                else
                {
                    // Deactivates the children but reactivates the object itself, leaving the
                    // object active with its children inactive.
                    gameObject.SetActiveRecursively(false);
                    gameObject.active = true;
                }
            }
        }

        if (!string.IsNullOrEmpty(enableIfNotPassed))
        {
            bool passed = DataStorage.GetInstance().GetBool(enableIfNotPassed + "_passed", false);
            if (passed)
            {                
                if (IsFirstPassCheck())
                {
                    gameObject.SetActiveRecursively(true);
                    GetComponent<tk2dBaseSprite>().colorAlpha = 1;
                    GetComponent<tk2dBaseSprite>().FadeFromTo(1, 0, 1);
                }
                else
                {
                    gameObject.SetActiveRecursively(false);
                }
            }
            else
            {
                gameObject.SetActiveRecursively(false);
                gameObject.active = true;
            }
        }
    }

    private bool IsFirstPassCheck()
    {
        // Consumes the flag on the first call: it returns true once and stores true. Every later
        // check for any object with this name, including from the other field's block, then
        // returns false.
        bool firstPass = DataStorage.GetInstance().GetBool(gameObject.name + "_mapmarker", false);
        if (!firstPass)
        {
            DataStorage.GetInstance().SetBool(gameObject.name + "_mapmarker", true);
            return true;
        }
        else
        {
            return false;
        }
    }
}
