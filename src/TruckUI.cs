/*
 * Runs the in-race controls and overlay panels. Button handlers and Update write the player's
 * inputs into public static fields, such as speed, brake, handbrake, left, right, steer and the
 * nitro flag, which any script can read. Because these fields are static, they keep their values
 * across scene loads, which is why Awake clears them. The steering mode is 0 for buttons, 1 for
 * wheel and 2 for tilt, saved under "steeringoption". SetSteeringoption applies the mode by
 * choosing which child of Panels[1] and which brake object is visible, and by setting the flags
 * that make Update poll the wheel or the accelerometer. btnEvent routes pause, resume, restart and
 * mode changes by name, and pausing works by setting Time.timeScale to 0.
 */
using PreviewLabs;
using RGSK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class TruckUI : MonoBehaviour {
    public GameObject[] Panels;
    public GameObject[] Count_Panels;
    public GameObject BtnPanels;
    public Image newNitro;
    public GameObject Player,game_manager;

    int index;

    /// <summary>
    /// Awake zeroes left, right, steer, speed and brake; handbrake, nitro and flag keep whatever
    /// value they last had.
    /// </summary>
    public static float speed, brake, handbrake, left, right, steer,nitro;
    public static bool flag;

    
    /// <summary>
    /// Set only by SetSteeringoption, and true only in tilt mode.
    /// </summary>
    bool tiltflag;
    public static bool levelfail;

    public int Steeringoption;
    public bool Steerflag;
    public GameObject MySteer;

    public GameObject[] ControllersPanels;
    public Sprite[] rightleft_btn, steering_btn, tilt_btn;
    public Image rightleft_btn_Image, steering_btn_Image, tilt_btn_Image;
    public AudioClip audioclip;
    
    public GameObject RateUsPanel;

    int L_Index;

    public GameObject[] Brakes;
    /// <summary>
    /// Looks up the SteeringWheel component again on every access.
    /// </summary>
    public SteeringWheel getSteering { get { return MySteer.GetComponent<SteeringWheel>(); } }
    public float steerVal;

    public SoundManager soundmanager;
    private void Awake()
    {
        left = 0;
        right = 0;
        steer = 0;
        speed = 0;
        brake = 0;

        // Pause and fail set Time.timeScale to 0, and the value carries over into a newly loaded
        // scene, so it is restored here.
        Time.timeScale = 1;
        
        L_Index = LevelSelection.Level_Index;

        // 0 is buttons, 1 is steering wheel and 2 is tilt.
        Steeringoption = PlayerPrefs.GetInt("steeringoption");
        // Applies the saved mode, then highlights its button and sets that button's flag to 1.
        SteeringOptions(Steeringoption);
        ShowControllers_Btn(Steeringoption);
        
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if (tiltflag)
        {
            // Positive x tilt goes to left as a positive value, and negative z goes to right as a
            // negative value. Neither is zeroed here, so each keeps its last reading until
            // SetSteeringoption clears it or the same branch writes again.
            if(Input.acceleration.x > 0)
            {
                left = Input.acceleration.x;

            }
            else if(Input.acceleration.z < 0)
            {
                right = Input.acceleration.z;
            }   
        }

        if (Steerflag)
        {
            // Reads the wheel's clamped value every frame while in wheel mode.
            steer = MySteer.GetComponent<SteeringWheel>().GetClampedValue();
        }

        // The fail panel, fail music and engine mute run once per fail: levelfail is cleared
        // once they have run.
        if (levelfail)
        {
            FailRacePanel();
            levelfail = false;
        }           
    }

    public void SteeringOptions(int index)
    {
        // Any index other than 0, 1 or 2 leaves the mode, flags and inputs unchanged.
        if (index == 0) {
            SetSteeringoption("rightleft");
        } else if(index == 1){
            SetSteeringoption("steering");
        }else if(index == 2){
            SetSteeringoption("tilt");
        }

    }


    public void DisableBtns()
    {
        BtnPanels.SetActive(false);
    }

    public void ActiveBtns()
    {
        BtnPanels.SetActive(true);
    }


    //Screen buttons event
    public void btnEvent(string name)
    {
        if (name == "pause")
        {
            // Pausing shows an interstitial, hides the touch controls, opens Panels[2] and freezes
            // time. It then re-highlights the saved mode's button so the mode buttons on the pause
            // panel match.
            MoPubAds.showAd(MoPubAds._interstitialOnSelectionId);
            DisableBtns();
            Panels[2].SetActive(true);
            Time.timeScale = 0;
            HideControllers();
            ShowControllers_Btn(PlayerPrefs.GetInt("steeringoption"));
        } else if(name == "reset")
        {
            // Respawns the tagged player object and resumes time, whether or not the game was
            // paused.
            ResetPosition();
            ShowControllers();
            Time.timeScale = 1;
            

        } else if (name == "home")
        {
            SceneManager.LoadScene(0);
            // The scene change completes later in the frame, so this reset still applies before
            // the new scene starts.
            Time.timeScale = 1;
        } else if (name == "continue")
        {
            Panels[2].SetActive(false);
            ActiveBtns();
            Time.timeScale = 1;
            ShowControllers();
            
        } else if (name == "restart")
        {
            Scene CurScene = SceneManager.GetActiveScene();
            
            // Reloads the current scene; levelfail is static and would otherwise fail the new race
            // at once.
            SceneManager.LoadScene(CurScene.buildIndex);

            levelfail = false;
            Time.timeScale = 1;
            ShowControllers();

        }else if (name == "next")
        {
            // Sets LevelSelection.LevelFlag before loading scene 2.
            LevelSelection.LevelFlag = true;
            Time.timeScale = 1;
            SceneManager.LoadScene(2);
        }
        else if(name == "rightleft")
        {
            // Each mode button saves its option, shows the matching brake object, clears all
            // steering input through SetSteeringoption and then updates the three button sprites.
            PlayerPrefs.SetInt("steeringoption", 0);
            Brakes[0].SetActive(true);
            Brakes[1].SetActive(false);
            SetSteeringoption(name);
            Steerflag = false;
            Controllers_Btn(0);
        }
        else if (name == "steering")
        {
            PlayerPrefs.SetInt("steeringoption", 1);
            Brakes[0].SetActive(true);
            Brakes[1].SetActive(false);
            SetSteeringoption(name);
            Steerflag = true;
            Controllers_Btn(1);
        }
        else if (name == "tilt")
        {
            PlayerPrefs.SetInt("steeringoption", 2);
            Brakes[0].SetActive(false);
            Brakes[1].SetActive(true);
            SetSteeringoption(name);
            Steerflag = false;
            Controllers_Btn(2);
        }

        else if (name == "dismiss")
        {
            RateUsPanel.SetActive(false);
        }
        else if (name == "like")
        {
            // Handled by AGameUtils.rateUsLink.
            AGameUtils.rateUsLink();
        }
    }

    

    public void ShowRateUsPanel()
    {
    
        RateUsPanel.SetActive(true);
    }
    //acceleration button
    public void  Accelaration(bool val)
    {
        
        // Input buttons write 1 while pressed and 0 on release.
        if (val)
        {
            speed = 1;
        }
        else
        {
            speed = 0;
        }
    }
    //brake buton
    public void  Brake(bool val)
    {
        
        if (val)
        {
            brake = 1;
        }
        else
        {
            brake = 0;
        }
    }

    public void HandBrake(bool val)
    {
        if (val)
        {
            handbrake = 1;
        }
        else
        {
            handbrake = 0;
        }
    }
    //Nitro button event
    public void Nitro(bool val)
    {
        if (val)
        {
            flag = true;
        }
        else
        {
            flag = false;
        }

    }

    public void SteerValue(float val)
    {
        steerVal = val;
    }


    public void LeftRotate(bool val)
    {
        // The opposite direction is cleared first so both are never held at once. Left uses -1 and
        // right uses +1.
        right = 0;
        if (val)
        {
            left = -1;
        }
        else
        {
            left = 0;
        }
    }

    public void RightRotate(bool val)
    {
        left = 0;
        if (val)
        {
            right = 1;
        }
        else
        {
            right = 0;
        }
        
    }

    //Touch button event
    public void Steering()
    {
       
        
    }

    public void wait()
    {
        
    }

    

    //Reset position of the player on track
    public void ResetPosition()
    {
        // The player is found by tag on each reset, so only the active object tagged "Player" is
        // respawned.
        Player = GameObject.FindGameObjectWithTag("Player");
        Player.GetComponent<PlayerControl>().Respawn();
    }


    //Panel fail race event
    public void FailRacePanel()
    {
        // The fail music and engine mute run before time is frozen and the controls are hidden.
        FailRaceMusic();
        MuteEngine();
        Panels[6].SetActive(true);
        Time.timeScale = 0;
        HideControllers();
        DisableBtns();
        
    }

    public void FailRaceMusic()
    {
        // Needs at least three clips in backgroundMusic.
        soundmanager.bgmAudio.clip = soundmanager.backgroundMusic[2];
        soundmanager.bgmAudio.Play();
    }
    //Hide controllers on pause
    public void HideControllers()
    {
        for (int i = 0; i < ControllersPanels.Length; i++)
        {
            ControllersPanels[i].SetActive(false);
        }
    }

    //show controllets after on continue or reset
    public void ShowControllers()
    {
        // Every controller panel is re-shown except index 4. That panel stays hidden while
        // Brakes[1], the tilt-mode brake, is active.
        for (int i = 0; i < ControllersPanels.Length; i++)
        {
            if(i==4)
            {
                if(Brakes[1].activeSelf)
                {
                    ControllersPanels[i].SetActive(false);
                }
                else
                {
                    ControllersPanels[i].SetActive(true);
                }                
            }
            else
            {
                ControllersPanels[i].SetActive(true);
            }
            
        }
    }

    //set control controlles
    public void SetSteeringoption(string name)
    {
        left = 0;
        right = 0;
        steer = 0;
        // Update reads the wheel only in wheel mode and the device's tilt only in tilt mode.
        Steerflag = name == "steering";
        tiltflag = name == "tilt";
        if (name == "rightleft")
        {
            // The children of Panels[1] at positions 0, 1 and 2 are the button, wheel and tilt
            // controllers, so Panels[1] must have at least three children.
            Panels[1].transform.GetChild(0).gameObject.SetActive(true);
            Panels[1].transform.GetChild(1).gameObject.SetActive(false);
            Panels[1].transform.GetChild(2).gameObject.SetActive(false);
            Brakes[0].SetActive(true);
            Brakes[1].SetActive(false);
        }
        else if (name == "steering")
        {
            Panels[1].transform.GetChild(0).gameObject.SetActive(false);
            Panels[1].transform.GetChild(1).gameObject.SetActive(true);
            Panels[1].transform.GetChild(2).gameObject.SetActive(false);
            Brakes[0].SetActive(true);
            Brakes[1].SetActive(false);
        }
        else if (name == "tilt")
        {
            
            Panels[1].transform.GetChild(0).gameObject.SetActive(false);
            Panels[1].transform.GetChild(1).gameObject.SetActive(false);
            Panels[1].transform.GetChild(2).gameObject.SetActive(true);
            Brakes[0].SetActive(false);
            Brakes[1].SetActive(true);
        }
    }
    /// <summary>
    /// Only the given mode's button is set to its highlighted sprite [1] and its flag to 1. The
    /// other two buttons are left untouched.
    /// </summary>
    public void ShowControllers_Btn(int num)
    {
        if(num==0)
        {
            
            rightleft_btn_Image.sprite = rightleft_btn[1];
            PlayerPrefs.SetInt("LeftRight_Btn", 1);

        }
        else if(num==1)
        {
            
            steering_btn_Image.sprite = steering_btn[1];
            PlayerPrefs.SetInt("Steering_Btn", 1);
        }
        else if(num==2)
        {
            tilt_btn_Image.sprite = tilt_btn[1];
            PlayerPrefs.SetInt("Tilt_Btn", 1);
        }
    }

    public void Controllers_Btn(int num)
    {
        if (num == 0)
        {
            // The tapped mode's sprite flips according to its saved flag, and the other two are
            // reset to sprite [0] and flag 0. For example, after Awake with option 0,
            // LeftRight_Btn is 1, so tapping rightleft shows rightleft_btn[0] and stores 0.
            if (PlayerPrefs.GetInt("LeftRight_Btn") == 0)
            {
                rightleft_btn_Image.sprite = rightleft_btn[1];
                PlayerPrefs.SetInt("LeftRight_Btn", 1);
            }
            else
            {
                rightleft_btn_Image.sprite = rightleft_btn[0];
                PlayerPrefs.SetInt("LeftRight_Btn", 0);
            }
            steering_btn_Image.sprite = steering_btn[0];
            PlayerPrefs.SetInt("Steering_Btn", 0);

            tilt_btn_Image.sprite = tilt_btn[0];
            PlayerPrefs.SetInt("Tilt_Btn", 0);
        }
        else if (num == 1)
        {
            if (PlayerPrefs.GetInt("Steering_Btn") == 0)
            {
                steering_btn_Image.sprite = steering_btn[1];
                PlayerPrefs.SetInt("Steering_Btn", 1);
            }
            else
            {
                steering_btn_Image.sprite = steering_btn[0];
                PlayerPrefs.SetInt("Steering_Btn", 0);
            }
            rightleft_btn_Image.sprite = rightleft_btn[0];
            PlayerPrefs.SetInt("LeftRight_Btn", 0);

            tilt_btn_Image.sprite = tilt_btn[0];
            PlayerPrefs.SetInt("Tilt_Btn", 0);

        }
        else if (num == 2)
        {
            if (PlayerPrefs.GetInt("Tilt_Btn") == 0)
            {
                tilt_btn_Image.sprite = tilt_btn[1];
                PlayerPrefs.SetInt("Tilt_Btn", 1);
            }
            else
            {
                tilt_btn_Image.sprite = tilt_btn[0];
                PlayerPrefs.SetInt("Tilt_Btn", 0);
            }
            steering_btn_Image.sprite = steering_btn[0];
            PlayerPrefs.SetInt("Steering_Btn", 0);

            rightleft_btn_Image.sprite = rightleft_btn[0];
            PlayerPrefs.SetInt("LeftRight_Btn", 0);

        }
    }

    public void MuteEngine()
    {
        GameObject mPlayer = GameObject.FindGameObjectWithTag("Player");
        // GetComponentsInChildren includes the player object itself, so its own audio sources are
        // muted too.
        AudioSource[] AS = mPlayer.transform.GetComponentsInChildren<AudioSource>();
        foreach(AudioSource A in AS)
        {
            A.mute = true;
        }
    }
}
