/*
 * Drives screenshot sharing: SocialManager.instance always hands out the Android subclass, whose
 * Share deletes any old screenshot, builds the share text and starts a timed state machine that
 * Update advances. Update waits one second, captures the screen and fades in a
 * SharingProgressIndicator. It then waits for the file, or for a timeout, before opening the
 * native share intent. In the Done state it fades the indicator out and returns to Idle.
 */
using UnityEngine;
using System.IO;

public enum SocialManagerStates
{
    Idle,
    Delay,
    Waiting_For_Screenshot,
    Posting,
    Done
}

public enum ShareTypes
{
    Normal,
    Rewarded
}

public enum ShareResult
{
    Undefined,
    Succes,
    Cancelled
}

public class SocialManager : FNode {

    private static SocialManager _instance;
    
    protected bool _areSocialFeaturesAvailable;
    protected SocialManagerStates _state;
    protected float _progress;
    protected const string _screenshotName = "mmmfingers2.png";
    protected string _text;
    protected string _url;
    protected SharingProgressIndicator _progressIndicator;
    protected ShareTypes _shareType;

    public ShareResult shareResult;

    /// <summary>
    /// The base class reports social features as unavailable; the Android subclass turns them on.
    /// </summary>
    public SocialManager() : base()
    {
        _areSocialFeaturesAvailable = false;
    }

    /// <summary>
    /// Resets shareResult and clears any shown message bar message; the subclass calls this first.
    /// </summary>
    public virtual void Share(string text, ShareTypes shareType = ShareTypes.Normal)
    {
        _shareType = shareType;
        shareResult = ShareResult.Undefined;

        MessageBar.instance.RemoveMessage();
    }

    public virtual void Update(float time)
    {
    }

    public virtual bool IsLoggedIn()
    {
        return true;
    }

    public virtual void LogIn()
    {
    }

    protected void CreateProgressIndicator()
    {
        _progressIndicator = new SharingProgressIndicator();
        MmmFingers2Main.stageTransition.AddChild(_progressIndicator);
    }

    /// <summary>
    /// Must follow CreateProgressIndicator, because it tweens the object that method stores.
    /// </summary>
    protected void ShowProgressIndicator()
    {
        Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 1.0f, false));
    }

    /// <summary>
    /// The tween removes the indicator from its parent once the fade ends. The field is cleared at
    /// once, so the next share creates a new indicator.
    /// </summary>
    protected void HideProgressIndicator()
    {
        Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 0.0f, false).removeWhenComplete());
        _progressIndicator = null;
    }


    public bool areSocialFeaturesAvailable {
        get { return _areSocialFeaturesAvailable; }
    }

    public SocialManagerStates state {
        get { return _state; }
    }
    
    // --- Singleton ---
    public static SocialManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Created on first access; every later call returns the same object.
                _instance = new SocialManager_Android();
            }
            return _instance;
        }
    }
}

public class SocialManager_Android : SocialManager
{

    /// <summary>
    /// Seconds after which sharing goes ahead without an image if the screenshot file has not
    /// appeared.
    /// </summary>
    static float _screenShotWaitTime = 10f;

    public SocialManager_Android() : base()
    {
        _areSocialFeaturesAvailable = true;
    }

    public override void Share(string text, ShareTypes shareType = ShareTypes.Normal)
    {
        base.Share(text, shareType);

        // Deleting the previous file first lets Update treat the file's existence as proof that
        // the new capture has been written.
        string path = Path.Combine(Application.persistentDataPath, _screenshotName);
        if (File.Exists(path))
        {
            File.Delete(path);
        }

        // Appends a fixed link to the caller's text.
        _text = string.Format("{0} {1}", text, "https://tosto.re/mmm-fingers-2");
        _url = "https://play.google.com/store/apps/details?id=com.zalmevel.mmmfingers2";

        _state = SocialManagerStates.Delay;
        _progress = 0;
        CreateProgressIndicator();
    }

    public override void Update(float time)
    {
        switch (_state)
        {
            // _progress accumulates the time passed to Update; after one second, about 60 updates
            // at 0.0167 s each, the screen is captured. On a device, a bare file name is written
            // under persistentDataPath, the same path Share cleared and the next state checks.
            case SocialManagerStates.Delay:
                _progress += time;
                if (_progress >= 1)
                {
                    Application.CaptureScreenshot(_screenshotName);
                    ShowProgressIndicator();
                    _state = SocialManagerStates.Waiting_For_Screenshot;
                    _progress = 0;
                }
                break;
            case SocialManagerStates.Waiting_For_Screenshot:
                _progress += time;
                // Checks begin after half a second, and sharing proceeds as soon as the file
                // exists or at 10 seconds without it. For example, a file written at 0.3 s is
                // first noticed at the first update past 0.5 s.
                if (_progress > 0.5f)
                {
                    string path = Path.Combine(Application.persistentDataPath, _screenshotName);
                    if (File.Exists(path) || _progress >= _screenShotWaitTime)
                    {
                        if (_progress >= _screenShotWaitTime) // screenshotting does not work in the editor
                        {
                            Prime31.EtceteraAndroid.shareWithNativeShareIntent(_text, GetLocalizedTitle(), "Share", null);
                        }
                        else
                        {
                            Prime31.EtceteraAndroid.shareWithNativeShareIntent(_text, GetLocalizedTitle(), "Share", path);
                        }

                        // Success is recorded as soon as the intent is launched.
                        shareResult = ShareResult.Succes;
                        _state = SocialManagerStates.Done;
                        _progress = 0;
                    }
                }
                break;
            case SocialManagerStates.Posting:
                break;
            // Hides the indicator, returns to Idle and stops receiving updates.
            case SocialManagerStates.Done:
                //this sends us into limbo, has to be handled immediately
                HideProgressIndicator();
                _state = SocialManagerStates.Idle;
                _progress = 0;
                RemoveListenForUpdate();
                break;
        }
    }

    private string GetLocalizedTitle()
    {
        return "MMM Fingers 2";
    }

    //callbacks

    private void SharingCancelled()
    {
        // Shows a localized cancellation message and sends the machine to Done, where the next
        // Update hides the indicator.
        MessageBar.instance.AddMessageToQueue(
            TextManager.GetInstance().GetText("CANCELLED"), TextManager.GetInstance().GetText("SHARE_CANCELLED"),
            "Cancel", 0.7f, 3f);

        shareResult = ShareResult.Cancelled;
        _state = SocialManagerStates.Done;
    }
}
