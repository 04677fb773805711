/*
 * Drives the truck-selection screen: it shows one truck at a time with its specs, price and owned
 * or locked state, lets the player buy trucks with saved cash and picks the truck to race with.
 * Ownership lives in index_array and is saved as "unlock0", "unlock1" and so on. The chosen truck
 * is saved as "select_truck", and cash is saved as "Cash". UI buttons all call btnEvents with a
 * name string, and btnEvents routes each name to the matching helper. Rewarded-video callbacks add
 * cash to the saved value, and the cash label catches up at the end of the next btnEvents call.
 */
using Heyzap;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TruckSelection : MonoBehaviour {
    public GameObject[] trucks;
    public int[] price;
    public GameObject[] specs;
    /// <summary>
    /// These four status widgets are toggled together: an owned truck shows lbl_owned, a locked one
    /// shows lbl_lock and buy, and Select appears only for the truck stored in SetIndex.
    /// </summary>
    public GameObject lbl_lock, lbl_owned, buy, Select,rewardedPanel;
    public Text txt_cash,txt_price;
    public GameObject[] trucks_panel;

    /// <summary>
    /// The truck currently on display, which Next, Previous and the Truck buttons move. It is
    /// separate from SetIndex, the truck saved as selected.
    /// </summary>
    [SerializeField]
    private int index;
    private int SetIndex;
    public int[] index_array;

    public AudioSource SoundSource;
    public AudioClip SBtn;
    public AudioSource MusicSource;
    /// <summary>
    /// Nothing shown here sets this, so it stays false and btnEvents plays the click sound on every
    /// call.
    /// </summary>
    bool soundflag;

    public GameObject VideoPanel;
    public Button BuyBtn;
    public GameObject Player;
    public GameObject[] PanelToDisable;

    public AudioSource soundsource;
    public AudioSource musicsource;
    /// <summary>
    /// Set by Loaded and cleared by Failure; the FreeCash button uses it to choose between showing
    /// the video and opening the fallback panel.
    /// </summary>
    public bool Isloaded;
    private void Awake()
    {
        // Fixed at 4 slots; UnlockAllTruck and UnlockTruck loop over these, so trucks and
        // trucks_panel must not hold more than 4 entries or indexing goes out of range.
        index_array=new int[4];
        SetIndex = 0;
        txt_cash.text = PlayerPrefs.GetInt("Cash").ToString();
        // PlayerPrefs.GetInt returns 0 for a missing key, so on a first run truck 0 is the
        // selected truck.
        SetIndex = PlayerPrefs.GetInt("select_truck");
        SoundandMusic();
        // Requests the rewarded video whose id the FreeCash button later shows.
        MoPubAds.requestRewardVideo(MoPubAds._HeyZappVideoRewardId);
    }

    void Start () {

        txt_cash.text = PlayerPrefs.GetInt("Cash").ToString();
        // Truck 0 is marked owned before anything reads index_array. Get_Playerprefs then reloads
        // the saved flags, and ShowLastUsedTruck replays the Truck button for SetIndex, which
        // reruns activateUnlockBuyBtn with the loaded flags.
        UnlockTruck(0);
        activateTrucks(0);
        activateUnlockBuyBtn(0);
        Get_Playerprefs();
        SetTrucksPanels();
        // Next and Previous step from this value, so browsing starts at the saved truck.
        index = SetIndex;
        ShowLastUsedTruck(SetIndex);

        // The interstitial and banner are shown only when the saved "AddLifeCycle" flag is exactly
        // 1.
        if (PlayerPrefs.GetInt("AddLifeCycle") == 1)
        {
            MoPubAds.showAd(MoPubAds._interstitialOnStartId);
            MoPubAds.showBanner();
        }
	}

    private void Update()
    {
        // This is checked every frame, so once the flag is 1, all trucks are re-unlocked and the
        // unlock keys are rewritten on every frame.
        if(PlayerPrefs.GetInt("UnlockTrucks") == 1)
        {
            BuyBtn.gameObject.SetActive(false);
            UnlockAllTruck();
            Set_Playerprefs();
            SetTrucksPanels();
        }
    }

    void activateTrucks(int val)
    {
        //activate specific cars
        int lastIndex = trucks.Length - 1;

        Debug.Log("Trucks Counts "+lastIndex);
        
        // Only trucks[val] stays active. A val outside the array hides every truck.
        for (int i = lastIndex; i > -1; i--)
        {
            if (i == val)
            {
                trucks[i].SetActive(true);
            }
            else
            {
                trucks[i].SetActive(false);
            }
        }

    }

    void showPrice(int val)
    {
        // The price goes into the label as plain digits because BuyTruck parses this text back
        // with int.Parse.
        txt_price.text = price[val] + "";
    }

    void activateSpecs(int val)
    {
        for(int i = 0; i < specs.Length;i++)
        {
            if (i == val)
            {
                specs[i].SetActive(true);
            }
            else
            {
                specs[i].SetActive(false);
            }
        }
    }


    void activateUnlockBuyBtn(int index)
    {
        Debug.Log("Activate unlock buy btn "+ index);

        // An owned truck hides the buy controls, and Select shows only if it is the saved
        // selection. A locked truck shows the lock label and the buy button.
        if (index_array[index] == 1)
        {
            lbl_owned.SetActive(true);
            Select.SetActive(false);
            lbl_lock.SetActive(false);
            buy.SetActive(false);
            //setselected truck
            if (index == SetIndex)
            {
                Select.SetActive(true);
            }
            else
            {
                Select.SetActive(false);
            }
        }
        else
        {
            lbl_owned.SetActive(false);
            Select.SetActive(false);
            lbl_lock.SetActive(true);
            buy.SetActive(true);
        }
    }

    void UnlockAllTruck()
    {
        
        // Marks every one of the 4 slots owned, whatever trucks.Length is.
        for (int i = 0; i < index_array.Length; i++)
        {
            index_array[i] = 1;
        }
    }

    void UnlockTruck(int index)
    {
        // Slot 0 is always forced to owned, the given index is added, and other owned slots keep
        // their 1. For example, {1,0,1,0} with UnlockTruck(3) becomes {1,0,1,1}.
        for(int i = 0; i < index_array.Length; i++)
        {
            if (i == 0)
            {
                index_array[i] = 1;
            }
            else if (i == index)
            {
                index_array[i] = 1;
            }
            else
            {
                if (index_array[i] != 1)
                {
                    index_array[i] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Price is read back from the on-screen text, so showPrice must have run for this truck first;
    /// cash is the saved "Cash", which a reward may have raised since the label was last set;
    /// e.g. cash 5000, price 3000 saves 2000. Non-numeric price text makes int.Parse throw.
    /// </summary>
    bool BuyTruck(int index)
    {
        int p = int.Parse(txt_price.text);
        int c = PlayerPrefs.GetInt("Cash");
        int cashLeft = c - p;
        
        // Zero left over counts as affordable: cash 3000 with price 3000 saves 0 and returns true.
        if (cashLeft >= 0)
        {
            PlayerPrefs.SetInt("Cash", cashLeft);
            return true;
        } else
        {
            //not enough money
            return false;
        }
    }

    void SetSelectedTruck(int index)
    {
        // An owned truck becomes the saved selection. Otherwise SetIndex falls back to 0 in memory
        // only, as long as slot 0 is owned, and "select_truck" is left unchanged.
        if (index_array[index] == 1)
        {
            SetIndex = index;
            PlayerPrefs.SetInt("select_truck", SetIndex);
            lbl_owned.SetActive(true);
            Select.SetActive(true);
            lbl_lock.SetActive(false);
            buy.SetActive(false);

        } else
        {
            if(index_array[0] == 1)
            {
                SetIndex = 0;

                lbl_owned.SetActive(true);
                Select.SetActive(true);
                lbl_lock.SetActive(false);
                buy.SetActive(false);
            }  
        }

        
    
    }

    public void SetTrucksPanels()
    {
        // For each owned truck, the child at position 1 of its panel is hidden when the panel has
        // more than one child. Panels of locked trucks and all other children are left as they
        // are.
        for(int i = 0; i < trucks_panel.Length; i++)
        {
            if (index_array[i] == 1)
            {
                int ChildCount = trucks_panel[i].transform.childCount;
                if (ChildCount > 1)
                {
                    for (int p = 0; p < ChildCount; p++)
                    {
                        if (p == 1)
                        {
                            trucks_panel[i].transform.GetChild(p).gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
    
    public void Truck_Select(int index)
    {
        if (index_array[index] == 1)
        {
            SetSelectedTruck(index);
           
        }
    }

    public void Set_Playerprefs()
    {
        // Writes one key per entry in trucks, so trucks.Length must not exceed index_array's 4
        // slots.
        for (int i = 0; i < trucks.Length; i++)
        {
            if (index_array[i]==1)
            {
                PlayerPrefs.SetInt("unlock" + i, 1);
            }
            else
            {
                PlayerPrefs.SetInt("unlock" + i, 0);
            }
        }
    }

    public void Get_Playerprefs()
    {
        // Slot 0 is owned regardless of its saved key. A missing key reads as 0, so that truck
        // loads as locked.
        int p = 0;
        for (int i = 0; i < trucks.Length; i++)
        {
            p = PlayerPrefs.GetInt("unlock" + i);
            if (i == 0)
            {
                index_array[i] = 1;
            }
            else
            {
                if (p == 1)
                {
                    index_array[i] = 1;
                }
                else
                {
                    index_array[i] = 0;
                }
            }
        }
    }

    public void ShowLastUsedTruck(int sindex)
    {
        // Maps 0 to 3 onto the Truck button names and replays that button. Any other value leaves
        // the display unchanged.
        string st=string.Empty;
        if (sindex == 0)
        {
            st = "Truck1";
        }
        else if (sindex == 1) { st = "Truck2"; }
        else if (sindex == 2) { st = "Truck3"; }
        else if (sindex == 3) { st = "Truck4"; }

        if (st != string.Empty)
        {
            btnEvents(st);
        }

    }

    public void btnEvents(string name)
    {
        // Also plays for the replayed Truck button in Start.
        if (!soundflag)
        {
            SoundSource.PlayOneShot(SBtn);
        }

        if(name == "Back")
        {
            SceneManager.LoadScene(0);
        } else if(name == "Select")
        {
            // The selection is saved only if the shown truck is owned. The unlock keys are written
            // and scene 2 loads either way.
            Truck_Select(index);
            Set_Playerprefs();
            SceneManager.LoadScene(2);
        }
        else if (name == "Truck1")
        {
            // Each Truck button shows that truck and calls Truck_Select, so tapping an owned truck
            // also saves it as the selection, while a locked truck is only shown.
            index = 0;
            activateTrucks(0);
            activateSpecs(0);
            showPrice(0);
            activateUnlockBuyBtn(0);
            Truck_Select(0);
        } else if (name == "Truck2")
        {
            index = 1;
            activateTrucks(1);
            activateSpecs(1);
            showPrice(1);
            activateUnlockBuyBtn(1);
            Truck_Select(1);
        } else if (name == "Truck3")
        {
            index = 2;
            activateTrucks(2);
            activateSpecs(2);
            showPrice(2);
            activateUnlockBuyBtn(2);
            Truck_Select(2);
        } else if (name == "Truck4")
        {
            index = 3;
            activateTrucks(3);
            activateSpecs(3);
            showPrice(3);
            activateUnlockBuyBtn(3);
            Truck_Select(3);
        }else if(name == "FreeCash")
        {
            // Without a loaded video, the fallback hides the player object and other panels and
            // opens VideoPanel. The ok_btn event reverses this.
            if (Isloaded)
            {
                MoPubAds.showRewardVideo(MoPubAds._HeyZappVideoRewardId);
            }
            else
            {
                DisableTruckforVideoNotShown();
            }
        }
        else if (name == "Buy")
        {
            // BuyTruck charges whatever price text is on screen, which every path that sets index
            // has just refreshed through showPrice. A purchase unlocks the truck but does not
            // select it.
            bool bought = BuyTruck(index);

            if (bought)
            {
                UnlockTruck(index);
                activateUnlockBuyBtn(index);
                SetTrucksPanels();
                Set_Playerprefs();
            }
        } else if (name == "unlockall")
        {
        } else if(name == "ok_btn")
        {
            // Player here is the object DisableTruckforVideoNotShown found by tag and stored in
            // this field.
            Player.SetActive(true);
            VideoPanel.SetActive(false);
            for (int i = 0; i < PanelToDisable.Length; i++)
            {
                PanelToDisable[i].SetActive(true);
            }
        } else if (name == "Next")
        {
            // Wraps around: with 4 trucks, Next from 3 goes to 0, and Previous from 0 goes to 3.
            // Browsing this way does not call Truck_Select, so the saved selection is unchanged.
            index++;
            if (index > trucks.Length - 1)
            {
                index = 0;
            }
            activateTrucks(index);
            activateSpecs(index);
            showPrice(index);
            activateUnlockBuyBtn(index);
        } else if (name == "Previous")
        {
            index--;
            if (index < 0)
            {
                index = trucks.Length - 1;
            }
            activateTrucks(index);
            activateSpecs(index);
            showPrice(index);
            activateUnlockBuyBtn(index);
        }

        // Runs after every event, so cash added by a reward callback shows here.
        txt_cash.text = PlayerPrefs.GetInt("Cash").ToString();

    }

    public void SoundandMusic()
    {
        // GetFloat returns 0 for a missing key, so both sources start muted until these volumes
        // are saved.
        float soundVol = PlayerPrefs.GetFloat("sound");
        float MusicVol = PlayerPrefs.GetFloat("music");
        soundsource.volume = soundVol;
        musicsource.volume = MusicVol;
    }

    public void OnRewardedVideoComplete()
    {
        // Adds 3000 to the saved cash; the label updates on the next btnEvents call.
        PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 3000);
    }
    public void WatchVideo()
    {
        // When no ad is ready this only fetches one, so a later call is needed to show it.
        if (HZIncentivizedAd.IsAvailable())
        {
            HZIncentivizedAd.Show();
        }
        else
        {
            HZIncentivizedAd.Fetch();
        }
    }

    public void OnRewardedVideoFailedToShow()
    {
    }
    public void Loaded()
    {
        Isloaded = true;
    }

    public void Failure()
    {
        Isloaded = false;
    }

    public void FailureToShow()
    {
        
    }


    public void VideoCompleted()
    {
        PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 3000);
    }

    public void DisableTruckforVideoNotShown()
    {
        // The tagged object is looked up again and stored in Player, replacing whatever was
        // assigned in the Inspector.
        Player = GameObject.FindGameObjectWithTag("Player");
        Player.SetActive(false);
        for (int i = 0; i < PanelToDisable.Length; i++)
        {
            PanelToDisable[i].SetActive(false);
        }
        VideoPanel.SetActive(true);
    }
}
