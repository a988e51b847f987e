/*
 * Shows one spoken tutorial line. It pauses the game timer, spawns a message prefab (the reverse
 * one when reversed), fades and slides it in, and shows the speaker's face and the localized text.
 * It can also place a pointer arrow over a named target or at given coordinates. After the click
 * delay, a left click ends the step through Finish, which removes the box, resumes the timer if
 * this step paused it, and hands off to the base dialog.
 */
using System;
using System.Text;
using UnityEngine;

public class DialogMessage : BaseDialog
{
  public string person = null;
  public string text = null;
  public string target = null;
  public string arrowData = null;

  public bool unpauseTimer = false;

  private GameObject targetGameObject;
  private GameObject dialogMessage;
  private GameObject arrow;

  public bool isPreviousMessage = false;

  public float pause = 0;

  void Start()
  {
    // A message that follows another message keeps its current pause, which is zero by default, so
    // a click can close it at once. Any other message ignores clicks for half a second.
    if (!isPreviousMessage)
      pause = 0.5f;

    // Pauses the timer only if it was running, and records that in unpauseTimer so Finish undoes
    // only the pause this step caused.
    if (TimeManager.instance != null && !TimeManager.instance.paused)
    {
      TimeManager.instance.paused = true;
      unpauseTimer = true;
    }

    if (!reversed)
      dialogMessage = Instantiate(Resources.Load("Dialogs/DialogMessage")) as GameObject;
    else
      dialogMessage = Instantiate(Resources.Load("Dialogs/DialogMessageReverse")) as GameObject;

    // fade
    foreach (Transform child in dialogMessage.transform)
    {
      tk2dBaseSprite childSprite = child.GetComponent<tk2dBaseSprite>();
      if (childSprite != null)
      {
        childSprite.colorAlpha = 0;
        childSprite.FadeFromTo(0, 1, 0.3f);
      }

      tk2dTextMesh childText = child.GetComponent<tk2dTextMesh>();
      if (childText != null)
      {
        childText.colorAlpha = 0;
        childText.FadeFromTo(0, 1, 0.3f);
      }
    }

    // popup
    float y = dialogMessage.transform.position.y;
    dialogMessage.transform.position = new Vector3(dialogMessage.transform.position.x, y + 10, dialogMessage.transform.position.z);
    iTween.MoveTo(dialogMessage, iTween.Hash("y", y, "time", 0.5f));

    // face
    GameObject face = dialogMessage.transform.FindChild("Face_Back").gameObject;
    Utils.EnableRendererRecursively(face, false);
    face.renderer.enabled = true;
    // Hides every renderer under the face back, then shows the back itself and the child named
    // after the speaker.
    face.transform.FindChild(person).renderer.enabled = true;

    // text
    dialogMessage.transform.FindChild("Text").GetComponent<tk2dTextMesh>().SetText(Localization.GetInstance().GetString(text));

    // arrow
    if (target != null)
    {
      targetGameObject = GoalLoader.Find(target);

      if (targetGameObject != null)
      {
        Bounds targetBounds = Boundaries.GetRenderBounds(targetGameObject);

        // Puts the arrow at the horizontal centre and top edge of the target's render bounds at z
        // -90, then raises it 30 more units.
        Vector3 arrowPosition = new Vector3(targetBounds.center.x, targetBounds.center.y + targetBounds.size.y / 2, -90);
        GameObject arrow = Instantiate(Resources.Load("Tutorials/TutorialArrow_2"), arrowPosition, Quaternion.identity) as GameObject;
        arrow.transform.parent = this.transform;

        Bounds b = Boundaries.GetBounds(arrow);

        arrow.transform.position += Vector3.up * 30;
      }
    }

    // arrowdata
    if (arrowData != null)
    {
      // arrowData holds the integers "x,y,angle". For example, "100,-50,90" puts the arrow at
      // (100,-50) turned 90 degrees about z. Non-integer parts make int.Parse throw.
      string[] arrowDataArray = arrowData.Split(',');
      Vector3 arrowPosition = new Vector3(int.Parse(arrowDataArray[0]), int.Parse(arrowDataArray[1]), -90);

      GameObject arrow = Instantiate(Resources.Load("Tutorials/TutorialArrow_2"), arrowPosition, Quaternion.identity) as GameObject;
      arrow.transform.eulerAngles = new Vector3(0, 0, int.Parse(arrowDataArray[2]));
      arrow.transform.parent = this.transform;
    }
  }

  void Update()
  {
    // pause keeps counting down every frame, so a click closes the box only after the delay has
    // run out and while the pause menu is closed.
    if (pause <= 0 && Input.GetMouseButtonDown(0) && !PauseManager.GetInstance().paused) {
      Finish();
    }
    pause -= Time.deltaTime;
  }

  protected override void Finish() {
    Destroy(dialogMessage);
    if (unpauseTimer)
      TimeManager.instance.paused = false;

    base.Finish();
  }

  public override bool IsUnlocked(GameObject go) {
    return false;
  }
}
