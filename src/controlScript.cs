/// <summary>
/// Runs one level's touch driving controls and its overlays. The pedal and gear buttons write
/// throttle into the vehicle script and brake torque onto the two front wheel colliders. The pause,
/// win and loss handlers lock every tagged control button, play a panel animation and start the
/// waitTime coroutine, which stops or resumes time after the clip and then may show an ad. On a win
/// it unlocks the next level in PlayerPrefs, keeps the best whole-second time and, when signed in,
/// reports that time and some level achievements.
/// </summary>
[System.Serializable]
public class controlScript : UnityEngine.MonoBehaviour
{
    public DriveScript vehicle;
    public UnityEngine.WheelCollider FrontLeftWheel;
    public UnityEngine.WheelCollider FrontRightWheel;
    public UnityEngine.GameObject hudHolder;
    /// <summary>
    /// Gear state read by gasPedalDown: true makes throttle negative.
    /// </summary>
    bool reverse;
    /// <summary>
    /// Set only while a waitTime coroutine is waiting, so later calls in that window do nothing.
    /// </summary>
    bool isPause;
    UnityEngine.UI.Image transmissionControl;
    UnityEngine.Sprite forwardControl;
    public UnityEngine.Sprite reverseControl;
    public UnityEngine.UI.Text timeText;
    public bool camDisabled;
    public UnityEngine.Camera mainCamera;
    public UnityEngine.Camera headCamera;
    public UnityEngine.Transform mirrors;
    public UnityEngine.Transform mirrorsT;
    UnityEngine.GameObject[] controlBtns;
    public stopPlace parkingScript;
    /// <summary>
    /// Limits ads from waitTime to one per scene load, whether the level was won or lost.
    /// </summary>
    bool oneTimeDisplay;
    /// <summary>
    /// Leaderboard for this scene, read from the levelData resource at Start; it stays null when
    /// the player is not signed in.
    /// </summary>
    string leaderBoardID;
    int allTimes;
    public virtual void Start()
    {
        if (!Prime31.AdMobAndroid.isInterstitialReady())
            Prime31.AdMobAndroid.requestInterstitial("ADMOB_INTERSTITIAL_UNIT_ID");
        // Pause, win and loss leave timeScale at 0 and audio paused, and restartBtn, mainBtn or
        // nextBtn can load a scene from that state, so both are reset here.
        UnityEngine.Time.timeScale = 1;
        UnityEngine.AudioListener.pause = false;
        this.transmissionControl = UnityEngine.GameObject.Find("btn_transmission").GetComponent<UnityEngine.UI.Image>();
        // The button's starting sprite is kept as the forward image so that
        // transmissionControlClick can swap back to it.
        this.forwardControl = this.transmissionControl.sprite;
        // Buttons are collected once; pause, win and loss disable the ones found here.
        this.controlBtns = UnityEngine.GameObject.FindGameObjectsWithTag("controlButton");
        if (GameVars.isLoggedIn)
        {
            UnityEngine.TextAsset leaderboardTextFile = ((UnityEngine.TextAsset)(UnityEngine.Resources.Load("levelData")));
            if (leaderboardTextFile != null)
            {
                System.Xml.XmlTextReader textReader = new System.Xml.XmlTextReader(new System.IO.StringReader(leaderboardTextFile.text));
                // With no resolver the reader cannot fetch external entities or DTDs.
                textReader.XmlResolver = null;
                // Scans every element and keeps the text of a level element whose id matches the
                // scene name; if several match, the last one wins.
                while (textReader.Read())
                    if (textReader.NodeType == System.Xml.XmlNodeType.Element && textReader.Name == "level" && textReader.GetAttribute("id") == UnityEngine.Application.loadedLevelName)
                        this.leaderBoardID = textReader.ReadElementString();
            }
        }
        // Only level1 and level15 slide their message text in; closeMessage slides it back out.
        if (UnityEngine.Application.loadedLevelName == "level1")
            this.hudHolder.animation.Play("textDown");
        else
            if (UnityEngine.Application.loadedLevelName == "level15")
            this.hudHolder.animation.Play("textDown");
    }

    public virtual void transmissionControlClick()
    {
        // Only the flag and sprite change; a pedal already held keeps its direction until it is
        // pressed again.
        if (!this.reverse)
        {
            this.reverse = true;
            this.transmissionControl.sprite = this.reverseControl;
        }
        else
        {
            this.reverse = false;
            this.transmissionControl.sprite = this.forwardControl;
        }
    }

    public virtual void gasPedalDown()
    {
        // Full throttle only: +1 forward or -1 in reverse, with no partial values.
        if (this.reverse)
            this.vehicle.gasInput = -1;
        else
            this.vehicle.gasInput = 1;
    }

    public virtual void gasPedalUp()
    {
        this.vehicle.gasInput = 0;
    }

    public virtual void brakePedalDown()
    {
        // Brakes only the front wheels, at a fixed 40; releasing sets them back to 0.
        this.FrontLeftWheel.brakeTorque = 40;
        this.FrontRightWheel.brakeTorque = 40;
    }

    public virtual void brakePedalUp()
    {
        this.FrontLeftWheel.brakeTorque = 0;
        this.FrontRightWheel.brakeTorque = 0;
    }

    public virtual void pauseBtn()
    {
        UnityEngine.AudioListener.pause = true;
        System.Array controlBtns = this.controlBtns;
        // Disables every collected button while the pause panel is shown.
        for (int cB = 0; cB < controlBtns.Length; ++cB)
        {
            object cB1 = controlBtns.GetValue(cB);
            ((UnityEngine.UI.Selectable)(((UnityEngine.GameObject)(cB1)).GetComponent<UnityEngine.UI.Button>())).interactable = false;
        }
        this.hudHolder.animation.Play("pauseUpAnimation");
        // Time stops only after the panel clip ends, so the panel can animate at normal speed.
        this.StartCoroutine(this.waitTime(this.hudHolder.animation.clip.length, false, false));
    }

    public virtual void pauseResumeBtn()
    {
        // Clearing this before the coroutine runs is what makes waitTime set timeScale back to 1.
        UnityEngine.AudioListener.pause = false;
        this.StartCoroutine(this.waitTime(0, false, false));
        this.hudHolder.animation.Play("pauseDownAnimation");
        System.Array controlBtns = this.controlBtns;
        for (int cB = 0; cB < controlBtns.Length; ++cB)
        {
            object cB1 = controlBtns.GetValue(cB);
            ((UnityEngine.UI.Selectable)(((UnityEngine.GameObject)(cB1)).GetComponent<UnityEngine.UI.Button>())).interactable = true;
        }
    }

    public virtual void closeMessage()
    {
        this.hudHolder.animation.Play("textUp");
    }

    public virtual void restartBtn()
    {
        // Reloads the current scene by build index; Start then clears the pause state.
        UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
    }

    public virtual void mainBtn()
    {
        // Loads build index 1, taken here as the main menu.
        UnityEngine.Application.LoadLevel(1);
    }

    public virtual void fireDone()
    {
        // Removes the cameraRotation components from both cameras so the view holds still under
        // the result panel.
        UnityEngine.Object.Destroy(this.mainCamera.GetComponent<cameraRotation>());
        UnityEngine.Object.Destroy(this.headCamera.GetComponent<cameraRotation>());
        this.hudHolder.animation.Play("doneUpAnimation");
        this.StartCoroutine(this.waitTime(this.hudHolder.animation.clip.length, false, true));
        UnityEngine.AudioListener.pause = true;
        System.Array controlBtns = this.controlBtns;
        for (int cB = 0; cB < controlBtns.Length; ++cB)
        {
            object cB1 = controlBtns.GetValue(cB);
            ((UnityEngine.UI.Selectable)(((UnityEngine.GameObject)(cB1)).GetComponent<UnityEngine.UI.Button>())).interactable = false;
        }
        // Unlocks the next level: a PlayerPrefs int of 1 keyed by its scene name.
        UnityEngine.PlayerPrefs.SetInt(this.parkingScript.nextLevelName, 1);
        float levelTime = UnityEngine.Time.timeSinceLevelLoad;
        // A stored 0 means no time yet, so the first win stores this run's truncated time.
        if (UnityEngine.PlayerPrefs.GetInt(UnityEngine.Application.loadedLevelName + "_time", 0) == 0)
            UnityEngine.PlayerPrefs.SetInt(UnityEngine.Application.loadedLevelName + "_time", ((int)(levelTime)));
        // Keeps the lower time. Stored 42 and a 37.8 s run: 42 > 37.8, so 37 is stored. A 37.5 s
        // run against a stored 37 changes nothing.
        if (UnityEngine.PlayerPrefs.GetInt(UnityEngine.Application.loadedLevelName + "_time", 0) > levelTime)
            UnityEngine.PlayerPrefs.SetInt(UnityEngine.Application.loadedLevelName + "_time", ((int)(levelTime)));
        // Shows the best stored time, not the time of this run.
        this.timeText.text = "Time: " + UnityEngine.PlayerPrefs.GetInt(UnityEngine.Application.loadedLevelName + "_time") + " sec";
        if (GameVars.isLoggedIn)
        {
            // Submits the best stored time; the callbacks ignore the result.
            UnityEngine.Social.ReportScore(UnityEngine.PlayerPrefs.GetInt(UnityEngine.Application.loadedLevelName + "_time", 0), this.leaderBoardID, new System.Action<bool>(this.OnSubmitScore));
            // Only levels 1, 3, 5, 10 and 15 grant an achievement, each reported at 100 percent on
            // every win while signed in.
            if (UnityEngine.Application.loadedLevelName == "level1")
                UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL1", ((double)(100F)), new System.Action<bool>(this.OnSubmitAchievement));
            else
                if (UnityEngine.Application.loadedLevelName == "level3")
                UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL3", ((double)(100F)), new System.Action<bool>(this.OnSubmitAchievement));
            else
                    if (UnityEngine.Application.loadedLevelName == "level5")
                UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL5", ((double)(100F)), new System.Action<bool>(this.OnSubmitAchievement));
            else
                        if (UnityEngine.Application.loadedLevelName == "level10")
                UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL10", ((double)(100F)), new System.Action<bool>(this.OnSubmitAchievement));
            else
                            if (UnityEngine.Application.loadedLevelName == "level15")
                UnityEngine.Social.ReportProgress("ACHIEVEMENT_ID_LEVEL15", ((double)(100F)), new System.Action<bool>(this.OnSubmitAchievement));
        }
    }

    public virtual void nextBtn()
    {
        // Loads the next level by the scene name that parkingScript holds.
        UnityEngine.Application.LoadLevel(this.parkingScript.nextLevelName);
    }

    public virtual void fireFailed()
    {
        UnityEngine.Object.Destroy(this.mainCamera.GetComponent<cameraRotation>());
        UnityEngine.Object.Destroy(this.headCamera.GetComponent<cameraRotation>());
        this.hudHolder.animation.Play("failedUpAnimation");
        // The failed flag makes waitTime count toward an ad.
        this.StartCoroutine(this.waitTime(this.hudHolder.animation.clip.length, true, false));
        UnityEngine.AudioListener.pause = true;
        System.Array controlBtns = this.controlBtns;
        for (int cB = 0; cB < controlBtns.Length; ++cB)
        {
            object cB1 = controlBtns.GetValue(cB);
            ((UnityEngine.UI.Selectable)(((UnityEngine.GameObject)(cB1)).GetComponent<UnityEngine.UI.Button>())).interactable = false;
        }
    }

    public virtual void cameraBtn()
    {
        // When camDisabled is set, the button does nothing.
        if (!this.camDisabled)
            if (((UnityEngine.Component)(this.mainCamera)).gameObject.activeSelf)
            {
                ((UnityEngine.Component)(this.mainCamera)).gameObject.SetActive(false);
                ((UnityEngine.Component)(this.headCamera)).gameObject.SetActive(true);
                ((UnityEngine.Component)(this.mirrors)).gameObject.SetActive(true);
                ((UnityEngine.Component)(this.mirrorsT)).gameObject.SetActive(true);
            }
            else
            {
                ((UnityEngine.Component)(this.mirrors)).gameObject.SetActive(false);
                ((UnityEngine.Component)(this.mirrorsT)).gameObject.SetActive(false);
                ((UnityEngine.Component)(this.headCamera)).gameObject.SetActive(false);
                ((UnityEngine.Component)(this.mainCamera)).gameObject.SetActive(true);
            }
    }

    /// <summary>
    /// Coroutine behind pause, resume, win and loss: it waits `time` seconds, sets Time.timeScale
    /// to 0 or 1, then may show an ad. The isPause guard drops any call made while an earlier
    /// one is still waiting, so only one flip runs at a time.
    /// </summary>
    System.Collections.IEnumerator waitTime(float time, bool failed, bool finished)
    {
        // If a call is already waiting, this one ends without changing timeScale or ads.
        if (!this.isPause)
        {
            this.isPause = true;
            yield return new UnityEngine.WaitForSeconds(time);
            // The scale follows AudioListener.pause, which pause, done and failed set and resume
            // clears, so a resume tapped while the pause panel still rises leaves the game running.
            if (!UnityEngine.AudioListener.pause)
                UnityEngine.Time.timeScale = 1;
            else
                UnityEngine.Time.timeScale = 0;
            // A fail only counts once per scene load. Starting at 0, the counter reaches 1, then
            // 2, and the third counted fail shows the ad and resets it to 0.
            if (failed)
            {
                if (!this.oneTimeDisplay)
                {
                    if (GameVars.timesFailed > 1)
                    {
                        UnityEngine.Advertisements.Advertisement.Show();
                        GameVars.timesFailed = 0;
                    }
                    else
                        GameVars.timesFailed++;
                    this.oneTimeDisplay = true;
                }
            }
            else
                if (finished)
                if (!this.oneTimeDisplay)
                {
                    // A win shows the interstitial ad that Start requested if none was ready.
                    Prime31.AdMobAndroid.displayInterstitial();
                    this.oneTimeDisplay = true;
                }
            // Cleared only after the whole sequence, so calls made during the wait are ignored.
            this.isPause = false;
        }
        yield break;
    }

    public virtual void skipBtn()
    {
        UnityEngine.Advertisements.ShowOptions option = new UnityEngine.Advertisements.ShowOptions();
        option.resultCallback = new System.Action<UnityEngine.Advertisements.ShowResult>(this.handleShowResult);
        // Plays the rewarded video; handleShowResult decides whether the level is skipped.
        UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", option);
    }

    void handleShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        // Only a video watched to the end unlocks and loads the next level; a skipped or failed
        // one leaves the player in this level.
        if (result == UnityEngine.Advertisements.ShowResult.Finished)
        {
            UnityEngine.PlayerPrefs.SetInt(this.parkingScript.nextLevelName, 1);
            UnityEngine.Application.LoadLevel(this.parkingScript.nextLevelName);
        }
    }

    /// <summary>
    /// Empty handler required by ReportScore's callback; the result is not used.
    /// </summary>
    public virtual void OnSubmitScore(bool result)
    {
    }

    /// <summary>
    /// Empty handler required by ReportProgress's callback; the result is not used.
    /// </summary>
    public virtual void OnSubmitAchievement(bool result)
    {
    }
}
