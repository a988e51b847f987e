/*
 * Clicking opens a yes/no dialog whose approval callback, OnWindowApprove, logs and quits the
 * application.
 */
using UnityEngine;

public class ExitButton : MonoBehaviour
{
    void Start()
    {
        UIInputManager.GetInstance();
    }

    void OnMouseDownEx()
    {
        Window.ShowYesNoDialog("ui.profilelist.deleteapprove", gameObject, "OnWindowApprove");
    }

    void OnWindowApprove()
    {
        Debug.Log("Normal quit");
        Application.Quit();
    }
}
