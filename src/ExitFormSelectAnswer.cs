/*
 * A button widget that passes its configured Answer to the ExitFormControllerUni found on the
 * ExitFormController object in Start; when no controller is found, DoAction does nothing.
 */
using MTK;
using UnityEngine;

public class ExitFormSelectAnswer : BaseSelectedButtonWidget
{
    public enum ExitFormAnswerType {
        CloseForm = 0,
        ExitGame = 1,
    }

    public GameObject ExitFormController;
    public ExitFormAnswerType Answer;

    protected override void DoAction ()
    {
        if (_controller != null) {
            _controller.SelectAnswer (Answer);
        }
    }

    void TouchAction ()
    {
        // A click plays here, and SelectAnswer plays a second click before it acts.
        MgAudioHelper.Click ();
        DoAction ();
    }

    ExitFormControllerUni _controller;
    void Start ()
    {
        if (ExitFormController != null) {
            _controller = ExitFormController.GetComponent<ExitFormControllerUni> ();
        }
    }
}
