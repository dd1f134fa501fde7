/*
 * Shows a modal exit prompt. While the prompt exists, it sets the DummyView flag in the app UI
 * state and turns off TouchKit gestures. It also records an open event. The first accepted answer
 * either quits the application or destroys the prompt, and OnDestroy clears the flag and turns
 * gestures back on.
 */
using System.Collections.Generic;
using MTK;
using UnityEngine;
using UnityEngine.Analytics;

public class ExitFormControllerUni : BaseParentalGateController
{
    /// <summary>
    /// Set by the first accepted answer, so a second tap, or any tap during destruction, is
    /// ignored.
    /// </summary>
    private bool _answerDone = false;
    public void SelectAnswer (ExitFormSelectAnswer.ExitFormAnswerType answer)
    {
        if (_answerDone || _isDestroying)
        {
            return;
        }
        MgAudioHelper.Click ();

        _answerDone = true;
        if (answer == ExitFormSelectAnswer.ExitFormAnswerType.ExitGame)
        {
            // Both answers send the same analytics key; only the "action" value tells exit and
            // close apart.
            string key = AnalyticsKey.Create (new MtkAnalyticsKey ("as", "butExit").SetStore ());
            GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent (key, new Dictionary<string, object> {
                ["action"] = "exit",
            });
            Application.Quit ();
        }
        else
        {
            string key = AnalyticsKey.Create (new MtkAnalyticsKey ("as", "butExit").SetStore ());
            GlobalSingletonBehaviour<AnalyticsService>.instance.TrackEvent (key, new Dictionary<string, object> {
                ["action"] = "close",
            });
            Destroy (gameObject);
        }
    }

    void Awake ()
    {
        var state = GlobalSingletonBehaviour<AppState>.instance;
        // The flag is OR-ed in here and removed with a mask in OnDestroy, so other view-mode bits
        // keep their values.
        state.uiViewMode |= MageAppUIViewMode.DummyView;

        TouchKit.enabledGestureRecognizers (false);

        string key = AnalyticsKey.Create (new MtkAnalyticsKey ("as", "butExit").SetStore ());
        Analytics.CustomEvent (key, new Dictionary<string, object> {
            ["action"] = "open",
        });
    }

    private void OnDestroy ()
    {
        var state = GlobalSingletonBehaviour<AppState>.instance;
        state.uiViewMode &= ~MageAppUIViewMode.DummyView;

        TouchKit.enabledGestureRecognizers (true);
    }
}
