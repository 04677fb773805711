// The scenes as the editor would hold them: their objects, the fields set in the inspector and the
// ad callbacks pointed at their handlers; and the player's frame. Scenes 0 and 2 are not in this code.
using System.Linq;
using Heyzap;
using RGSK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code and plays the player's frame loop. Every object made here is
/// added to GameObject.all, which SceneManager.FinishLoad clears before a scene is built, so one
/// scene's objects last until the next load finishes.
/// </summary>
public static class Scenes
{
    /// <summary>Loads a scene at once, as the player does at start-up, and returns its main script.</summary>
    public static MonoBehaviour Open(int index)
    {
        // LoadScene only records the request; the scene changes when FinishLoad below runs.
        SceneManager.LoadScene(index);
        return FinishLoad();
    }

    /// <summary>One frame: Update on every active object, then the scene load it asked for, if any.</summary>
    public static void Frame()
    {
        // A LoadScene asked for during Update waits until every active object has had its Update,
        // because the load is finished only after this.
        Send("Update");
        FinishLoad();
    }

    static MonoBehaviour FinishLoad()
    {
        // This yields -1 when no load is pending, so on most frames nothing is built and no Awake
        // or Start is sent.
        int index = SceneManager.FinishLoad();
        // The old objects are already cleared by this point. An index other than 1 or 3, such as 5
        // in the race tests, leaves an empty scene and returns null.
        MonoBehaviour main = index == 1 ? Shop() : index == 3 ? Race() : null;
        if (index >= 0)
        {
            // Sent after the build, so the handlers see the fields filled in above; every Awake
            // runs before any Start.
            Send("Awake");
            Send("Start");
        }
        return main;
    }

    static void Send(string message)
    {
        // ToArray takes a copy because a handler that makes an object adds to GameObject.all,
        // which would break a loop over the list itself. Objects under an inactive parent are
        // skipped.
        foreach (GameObject o in GameObject.all.Where(o => o.activeInHierarchy).ToArray())
        {
            o.SendMessage(message);
        }
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        GameObject o = new GameObject(name);
        o.transform.SetParent(parent?.transform);
        return o;
    }

    static GameObject[] Many(string name, int count, GameObject parent = null)
    {
        // Names are numbered from 1 while the array is 0-based: Many("Truck", 4) gives Truck1 to
        // Truck4 at indexes 0 to 3.
        return Enumerable.Range(1, count).Select(i => Make(name + i, parent)).ToArray();
    }

    /// <summary>Scene 1, the truck shop.</summary>
    public static TruckSelection Shop()
    {
        TruckSelection shop = Make("Shop").AddComponent<TruckSelection>();
        shop.Player = Make("Showroom");
        shop.Player.tag = "Player";
        shop.trucks = Many("Truck", 4, shop.Player);
        // Prices are by truck index, and truck 0 costs nothing.
        shop.price = new[] { 0, 3000, 6000, 9000 };
        GameObject panel = Make("ShopPanel");
        shop.PanelToDisable = new[] { panel };
        shop.specs = Many("Specs", 4, panel);
        shop.lbl_lock = Make("Locked", panel);
        shop.lbl_owned = Make("Owned", panel);
        shop.buy = Make("BuyButton", panel);
        shop.Select = Make("SelectButton", panel);
        shop.rewardedPanel = Make("FreeCashButton", panel);
        shop.BuyBtn = Make("UnlockAllButton", panel).AddComponent<Button>();
        shop.txt_cash = Make("Cash", panel).AddComponent<Text>();
        shop.txt_price = Make("Price", panel).AddComponent<Text>();
        shop.trucks_panel = Many("Thumbnail", 4, panel);
        // Each thumbnail gets Picture as child 0 and LockIcon as child 1; the tests find the lock
        // icon by that order.
        foreach (GameObject thumbnail in shop.trucks_panel)
        {
            Make("Picture", thumbnail);
            Make("LockIcon", thumbnail);
        }
        shop.VideoPanel = Make("VideoPanel");
        shop.VideoPanel.SetActive(false);
        shop.SoundSource = shop.soundsource = Make("Sound").AddComponent<AudioSource>();
        shop.MusicSource = shop.musicsource = Make("Music").AddComponent<AudioSource>();
        shop.SBtn = new AudioClip { name = "Click" };
        Make("LoadingBar").AddComponent<loadingBarAnimator>();
        // These static hooks are overwritten each time the shop is built, and they keep pointing
        // at the last shop after another scene loads.
        MoPubAds.onRewardedVideoLoaded = shop.Loaded;
        MoPubAds.onRewardedVideoComplete = shop.OnRewardedVideoComplete;
        HZIncentivizedAd.onCompleted = shop.VideoCompleted;
        return shop;
    }

    /// <summary>Scene 3, the race, with its HUD.</summary>
    public static TruckUI Race()
    {
        TruckUI hud = Make("HUD").AddComponent<TruckUI>();
        // The tests rely on these positions: 1 holds the controls, 2 the pause menu and 6 the fail
        // screen.
        hud.Panels = new[] { "Panel0", "Controls", "PausePanel", "Panel3", "Panel4", "Panel5", "FailPanel" }
            .Select(name => Make(name)).ToArray();
        hud.Panels[2].SetActive(false);
        hud.Panels[6].SetActive(false);
        // The three children of Controls must keep this order (button, wheel, tilt), because the
        // tests expect mode n to show child n.
        Make("ButtonControls", hud.Panels[1]);
        hud.MySteer = Make("WheelControls", hud.Panels[1]);
        hud.MySteer.AddComponent<SteeringWheel>();
        Make("TiltControls", hud.Panels[1]);
        hud.rightleft_btn = Sprites("RightLeft");
        hud.steering_btn = Sprites("Steering");
        hud.tilt_btn = Sprites("Tilt");
        hud.rightleft_btn_Image = ModeButton("RightLeftMode", hud.Panels[2], hud.rightleft_btn);
        hud.steering_btn_Image = ModeButton("SteeringMode", hud.Panels[2], hud.steering_btn);
        hud.tilt_btn_Image = ModeButton("TiltMode", hud.Panels[2], hud.tilt_btn);
        hud.BtnPanels = Make("DriveButtons");
        // Index 0 is the normal brake and index 1 the brake for tilt mode.
        hud.Brakes = new[] { Make("Brake", hud.BtnPanels), Make("TiltBrake", hud.BtnPanels) };
        hud.ControllersPanels = Many("Controller", 5);
        hud.RateUsPanel = Make("RateUsPanel");
        hud.RateUsPanel.SetActive(false);
        GameObject truck = Make("Truck");
        truck.tag = "Player";
        truck.AddComponent<PlayerControl>();
        // The engine sound is child 0 of the truck, where the fail test looks for it.
        Make("Engine", truck).AddComponent<AudioSource>();
        hud.soundmanager = Make("SoundManager").AddComponent<SoundManager>();
        hud.soundmanager.bgmAudio = hud.soundmanager.gameObject.AddComponent<AudioSource>();
        hud.soundmanager.backgroundMusic = new[] { "RaceMusic", "WinMusic", "FailMusic" }
            .Select(name => new AudioClip { name = name }).ToArray();
        Make("LoadingBar").AddComponent<loadingBarAnimator>();
        return hud;
    }

    static Sprite[] Sprites(string name)
    {
        // Index 0 is the Off sprite and index 1 the On sprite; ModeButton starts each button on
        // Off.
        return new[] { new Sprite { name = name + "Off" }, new Sprite { name = name + "On" } };
    }

    static Image ModeButton(string name, GameObject panel, Sprite[] sprites)
    {
        Image image = Make(name, panel).AddComponent<Image>();
        image.sprite = sprites[0];
        return image;
    }
}
