/*
 * Runs the title screen: entering it checks the daily reward schedule, starts a looping wobble on
 * the play button and adds the escape handler that OnLeaveScene removes along with the tween.
 * Buttons open the package list, the store, the review and feedback actions, or a chain of login
 * and logout popups. isFacebookPopupView marks that chain as open, so escape does not close those
 * popups. DailyReward keeps its schedule in PlayerPrefs as formatted date strings and day-indexed
 * flags.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using System;
using PriveLio;
using Data;

public class MainSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    public GameObject btnPlay;
    /// <summary>
    /// True from the first connect popup until the chain's last callback; OnMsgEscape checks it.
    /// </summary>
    bool isFacebookPopupView = false;
    Holoville.HOTween.Sequence sq;

    public void DoDataExchange()
    {

    }

    public void OnEnterScene(object param)
    {
        // The reward check runs before the tween, so its popup can appear as the scene opens.
        DailyReward();

        btnPlay.transform.localRotation = Quaternion.identity;

        // Loops(-1) repeats the wobble and scale tween until the scene is left; rotation is reset
        // first so each entry starts from the same pose.
        sq = new Holoville.HOTween.Sequence(new SequenceParms().Loops(-1));
        // From starts the button rotated 10 degrees about z and eases it back to the identity
        // rotation set above.
        sq.Append(HOTween.From(btnPlay.transform, 3f, new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, 10), false)).Ease(EaseType.EaseOutElastic, 0.1f, 0.15f)));
        sq.Append(HOTween.To(btnPlay.transform, 3.0f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseInBack)));
        sq.Play();

        InputManager.onEscape += OnMsgEscape;
    }

    public void OnLeaveScene()
    {
        InputManager.onEscape -= OnMsgEscape;
        // Killing the looping sequence stops it from running on after the scene is left.
        sq.Kill();
    }

    void OnClick_Play()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }
        Scene.ChangeTo("PackageScene");
    }

    void OnClick_FacebookConnect()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }

        isFacebookPopupView = true;
        if (FB.IsLoggedIn == false)
        {
            Scene.ShowPopup("FacebookConnectPopup", FacebookConnectState.LOGIN_STEP1,
                (object login) =>
                {
                    if (Scene.IsBlocked)
                    {
                        Scene.UnBlock(Scene.SceneCamera);
                    }
                    // The popup callback's argument is cast to bool, true meaning go on to the
                    // second step.
                    if ((bool)login == true)
                    {
                        Scene.ShowPopup("FacebookConnectPopup", FacebookConnectState.LOGIN_STEP2,
                            (object close) =>
                            {
                                if (Scene.IsBlocked)
                                {
                                    Scene.UnBlock(Scene.SceneCamera);
                                }
                                isFacebookPopupView = false;
                            }
                            );
                    }
                    else
                    {
                        isFacebookPopupView = false;
                    }
                }
                );
        }
        else
        {
            Scene.ShowPopup("FacebookConnectPopup", FacebookConnectState.LOGOUT_STEP1,
                (object logout) =>
                {
                    // Logout takes the same two steps but does not unblock the scene camera.
                    if ((bool)logout == true)
                    {
                        Scene.ShowPopup("FacebookConnectPopup", FacebookConnectState.LOGOUT_STEP2,
                            (object close) =>
                            {
                                isFacebookPopupView = false;
                            }
                            );
                    }
                    else
                    {
                        isFacebookPopupView = false;
                    }
                }
                );
        }
    }

    void OnClick_Store()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }
        Scene.ShowPopup("StorePopup");
    }

    void OnClickContact()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }
        // Opens a native feedback message to the fixed recipient given here.
        NativeInterface.SendFeedback("feedback@puzzlestudio.example");

    }

    void OnClickRate()
    {
        Scene.ShowPopup("ReviewPopup", false,
            (object obj) =>
            {

            }
        );
    }

    void OnMsgEscape()
    {
        if (Scene.IsPopupOpen())
        {
            // While the connect popups are open, escape does nothing.
            if (isFacebookPopupView == false)
            {
                Scene.ClosePopup();
            }            
        }
        else
        {
            // With no popup open, escape asks to exit instead of leaving the scene.
            Scene.ShowPopup("ExitPopup");
        }
    }

    private void DailyReward() 
    {
        // The first run stores the start date and shows the reward popup; later runs pick a popup
        // from the days elapsed.
        string startDate = PlayerPrefs.GetString("dailyRewardStartDate", "none");

        if (startDate.Equals("none"))
        {
            Notification.UnRegister();
            // The date is stored as text in this format and read back with DateTime.TryParse.
            PlayerPrefs.SetString("dailyRewardStartDate", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
            Scene.ShowPopup("DailyRewardPopup");
        }
        else
        {
            DateTime startDateTime;
            DateTime now = DateTime.Now;
            TimeSpan timeSpan;

            if (DateTime.TryParse(startDate, out startDateTime))
            {
                timeSpan = now - startDateTime;
            }
            else
            {
                // A stored date that fails to parse counts as exactly one day ago.
                timeSpan = now - now.AddDays(-1);
            }
                        
            // TimeSpan.Days truncates, so 6 days and 23 hours still count as day 6; a start date
            // in the future gives zero or a negative count and also lands here.
            if (timeSpan.Days <= 6)
            {
                // Each day has its own flag key, such as dailyReward3 on day 3; a nonzero value
                // skips the popup.
                int isReceive = PlayerPrefs.GetInt("dailyReward" + timeSpan.Days, 0);
                if (isReceive == 0)
                {
                    Notification.UnRegister();
                    Scene.ShowPopup("DailyRewardPopup");
                }
            }
            else
            {
                // After day 6, a separate stored date controls the present popup, which is shown
                // at once the first time.
                string presentDate = PlayerPrefs.GetString("dailyRewardDateTime", "none");
                if (presentDate.Equals("none"))
                {
                    PlayerPrefs.SetString("dailyRewardDateTime", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
                    Notification.UnRegister();
                    Scene.ShowPopup("DailyPresentPopup");
                }
                else
                {
                    DateTime presentDateTime;
                    TimeSpan span;

                    if (DateTime.TryParse(presentDate, out presentDateTime))
                    {
                        span = now - presentDateTime;
                    }
                    else
                    {
                        span = now - now.AddDays(-1);
                    }
                    // The present popup shows again once a full day has passed since the stored
                    // date, which is only read here, not updated.
                    if (span.Days >= 1)
                    {
                        Notification.UnRegister();
                        Scene.ShowPopup("DailyPresentPopup");
                    }
                }

            }
        }            
    }

    void OnClick_Cheat()
    {
    }
}
