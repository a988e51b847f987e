/*
 * Plays a line-based tutorial script from a text asset one step at a time. Each call to
 * LoadNextStep reads lines until a command creates a step component on a new child object, and
 * OnStepComplete clears that step and loads the next one. Lines starting with # are comments. A
 * leading ! means the line runs only when the stored tutorial_enabled flag is on, and a leading <
 * reverses the step's box. The current step answers IsUnlocked queries, and Awake publishes the
 * player through the static instance.
 */
using System;
using System.IO;
using UnityEngine;

public class DialogPlayer : MonoBehaviour
{
  public TextAsset dialogFile;
  /// <summary>
  /// Set in Awake, so GetInstance returns the DialogPlayer that woke last.
  /// </summary>
  public static DialogPlayer instance = null;

  private BaseDialog dialog;
  private StringReader fileHandler;

  public bool isPrevousMessage = false;

  public static DialogPlayer GetInstance()
  {
    return instance;
  }

  /// <summary>
  /// With no active step every object counts as unlocked; otherwise the current step decides.
  /// </summary>
  public bool IsUnlocked(GameObject go)
  {
    if (dialog != null)
    {
      return dialog.IsUnlocked(go);
    }
    else
    {
      return true;
    }
  }

  void Awake()
  {
    instance = this;
  }

  void Start()                                            
  {
    LoadFile();
    LoadNextStep();
  }

  private void LoadFile()
  {
    fileHandler = new StringReader(dialogFile.text);
  }

  private void LoadNextStep()
  {
    //USUARIO AVANZADO?
    bool tutorial = DataStorage.GetInstance().GetBool("tutorial_enabled", true);
    bool isCondition = false;

    // At the end of the script no step is created, so the sequence simply stops.
    string line = fileHandler.ReadLine();
    if (line != null)
    {
      line = line.Trim();
      // Blank lines and # comments are skipped by recursing to the next line.
      if (!string.IsNullOrEmpty(line) && line.Substring(0, 1) != "#")
      {
        bool reversed = false;

        // A leading ! makes the line conditional. When tutorial_enabled is false (it defaults to
        // true) the line is skipped, so "!wait:3" waits only when the tutorial is on.
        if (line[0] == '!')
        {
          line = line.Substring(1);
          isCondition = true;
        }
        else
        {
          isCondition = false;
        }

        if (!isCondition || tutorial)
        {
          // The < prefix is checked after the !, so a line with both must start with "!<".
          if (line[0] == '<')
          {
            reversed = true;
            line = line.Substring(1);
          }

          // Splits the command from its argument at ':'. For example, "msg_a:hello#Tree" gives the
          // command msg_a and the argument hello#Tree.
          string[] arguments = line.Split(':');

          //DIALOGO: Espera a que se dispare un evento
          if (arguments[0].Substring(0, 3) == "ev_")
          {
            // Every step except a message resets isPrevousMessage, so only back-to-back messages
            // skip the click delay.
            isPrevousMessage = false;

            GameObject step = new GameObject("dialog_step");
            step.transform.parent = this.transform;

            DialogListener dialogListener = step.AddComponent<DialogListener>();
            dialogListener.player = this;
            dialogListener.target = arguments[1];
            dialogListener.eventName = arguments[0].Substring(3);
            dialogListener.reversed = reversed;
            dialog = dialogListener;
          }
          //DELAY
          else if (arguments[0] == "wait")
          {
            isPrevousMessage = false;

            GameObject step = new GameObject("dialog_step");
            step.transform.parent = this.transform;

            DialogWaiter dialogWaiter = step.AddComponent<DialogWaiter>();
            dialogWaiter.player = this;
            // The wait time is a whole number of seconds parsed as an int.
            dialogWaiter.time = int.Parse(arguments[1]);
            dialogWaiter.reversed = reversed;
            dialog = dialogWaiter;
          }
          //MENSAJE
          else if (arguments[0].Substring(0, 4) == "msg_")
          {
            GameObject step = new GameObject("dialog_step");
            step.transform.parent = this.transform;

            DialogMessage dialogMessage       = step.AddComponent<DialogMessage>();
            dialogMessage.player              = this;

            string[] messageParts;

            //SELECT AN ARROW
            if (arguments[1].IndexOf('@') > -1)
            {
              // With @ the text after it is explicit arrow data ("key@x,y,angle"). Otherwise
              // "key#Name" names an object to point at. The part before the separator is the
              // localization key.
              messageParts                   = arguments[1].Split('@');
              if(messageParts.Length > 1)
                dialogMessage.arrowData      = messageParts[1];
            }
            //SELECT A TARGET CHARACTER TO SHOW AN ARROW ON  TOP
            else
            {
              messageParts                   = arguments[1].Split('#');
              if (messageParts.Length > 1)
                dialogMessage.target         = messageParts[1];
            }

            // Tells the new message whether the previous step was also a message, then flags this
            // one so the next message sees it.
            dialogMessage.isPreviousMessage  = isPrevousMessage;
            dialogMessage.text               = messageParts[0];
            dialogMessage.person             = arguments[0].Substring(4);
            dialogMessage.reversed           = reversed;
            dialog                           = dialogMessage;

            isPrevousMessage = true;
          }
          else if (arguments[0].Substring(0, 4) == "act_")
          {
            isPrevousMessage = false;

            GameObject step = new GameObject("dialog_step");
            step.transform.parent = this.transform;

            DialogAction dialogAction = step.AddComponent<DialogAction>();
            dialogAction.player = this;

            string[] messageParts;

            if (arguments[1].IndexOf('@') > -1)
            {
              messageParts = arguments[1].Split('@');
              if (messageParts.Length > 1)
                dialogAction.arrowData = messageParts[1];
            }
            else
            {
              messageParts = arguments[1].Split('#');
              if (messageParts.Length > 1)
                dialogAction.target = messageParts[1];
            }

            dialogAction.text = messageParts[0];
            dialogAction.person = arguments[0].Substring(4);
            dialogAction.reversed = reversed;
            dialog = dialogAction;
          }
          //TUTORIAL: EXPLICA LOS OBJETOS PULSANDO EN ELLOS
          else if (arguments[0].Substring(0, 5) == "click")
          {
            isPrevousMessage = false;

            GameObject step = new GameObject("dialog_step");
            step.transform.parent = this.transform;

            DialogClick dialogClick = step.AddComponent<DialogClick>();
            dialogClick.player = this;

            dialog = dialogClick;
          }
          //EL juego no se termina aunque haya exito y los objetivos se hayan cumpliso
          else if (arguments[0] == "lockfinish")
          {
            isPrevousMessage = false;

            if (GoalContainer.instance != null)
            {
              GoalContainer.instance.lockfinish = true;
            }
            // No step is created here, so the next line is loaded at once.
            LoadNextStep();
          }
          //FINALIZA EL MENSAJE, SI ESTA ACTIVADO EL FLAG "COMPLETE" MUESTRA EL RESULTADO
          else if (arguments[0] == "finish")
          {
            // finish creates no step and loads no further line, so the script stops here once the
            // level goals are processed and finishing is unlocked again.
            isPrevousMessage = false;

            if (GoalContainer.instance != null)
            {
              // comprueba y muestra los objetivos del nivel
              GoalContainer.instance.ProcessFinish();

              GoalContainer.instance.lockfinish = false;
            }
          }
          else if (arguments[0] == "if_exists")
          {
            isPrevousMessage = false;

            // "if_exists:Name" runs the following lines only when an active object with that name
            // is found.
            GameObject target = GameObject.Find(arguments[1]);
            if (target)
            {
              LoadNextStep();
            }
            else
            {
              // Otherwise skips lines up to the first endif, with a leading ! stripped so "!endif"
              // also matches, or up to the end of the script.
              string moveto = "";
              do
              {
                moveto = fileHandler.ReadLine();
                if (moveto == null)
                  break;
                moveto = moveto.Trim();

                if (moveto.Length > 0 && moveto[0] == '!')
                  moveto = moveto.Substring(1);

              }
              while (moveto != "endif");

              LoadNextStep();
            }
          }
          else if (arguments[0] == "endif")
          {
            isPrevousMessage = false;
            LoadNextStep();
          }
        }
        else
        {
          LoadNextStep();
        }
      }
      else
      {
        LoadNextStep();
      }
    }
  }

  /// <summary>
  /// Clears the finished step first, so IsUnlocked returns true until the next step is created.
  /// </summary>
  private void OnStepComplete()
  {
    dialog = null;
    LoadNextStep();
  }
}
