/*
 * Checks the truck shop of scene 1. Open clears PlayerPrefs, saves the keys a test passes and
 * loads the shop through Scenes.Open. Tests then press buttons through btnEvents and other public
 * handlers, and assert on saved prefs, label text, which trucks and labels are active, and the
 * scene loaded next. Printed captures console output so the ads the shop shows can be matched.
 * Scene changes are checked after Scenes.Frame, since a load finishes only there.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShopTests
{
    // Opens the shop as the example does, on prefs set by the test.
    static TruckSelection Open(params (string key, object value)[] prefs)
    {
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in prefs)
        {
            // A float is saved with SetFloat and anything else is unboxed as an int, so ("sound",
            // 0.5f) is a float pref and ("Cash", 5000) an int pref. Any other value type throws
            // InvalidCastException.
            if (value is float f)
            {
                PlayerPrefs.SetFloat(key, f);
            }
            else
            {
                PlayerPrefs.SetInt(key, (int)value);
            }
        }
        return (TruckSelection)Scenes.Open(1);
    }

    // What the code under test prints, such as the ads it shows.
    internal static string Printed(Action action)
    {
        TextWriter console = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally, so output after a failing action still reaches the real
            // console; the exception then propagates and nothing is returned.
            System.Console.SetOut(console);
        }
        return output.ToString();
    }

    static int Shown(GameObject[] objects)
    {
        // Gives the index of the first active object, or -1 when none is active; with only Truck3
        // shown it is 2.
        return Array.FindIndex(objects, o => o.activeSelf);
    }

    [Fact]
    public void OpensOnSavedCashVolumesOwnershipAndLastTruck()
    {
        // Assigned inside the lambda because Printed returns only the text.
        TruckSelection shop = null;
        string printed = Printed(() => shop = Open(("Cash", 5000), ("sound", 0.5f), ("music", 0.25f),
            ("unlock2", 1), ("select_truck", 2), ("AddLifeCycle", 1)));

        Assert.Equal("5000", shop.txt_cash.text);
        Assert.Equal(0.5f, shop.soundsource.volume);
        Assert.Equal(0.25f, shop.musicsource.volume);
        // Truck 0 is expected to count as owned with no unlock0 saved, and unlock2 gives index 2.
        Assert.Equal(new[] { 1, 0, 1, 0 }, shop.index_array);
        Assert.Equal(2, Shown(shop.trucks));
        Assert.Equal(2, Shown(shop.specs));
        Assert.Equal("6000", shop.txt_price.text);
        Assert.True(shop.lbl_owned.activeSelf && shop.Select.activeSelf);
        Assert.False(shop.lbl_lock.activeSelf || shop.buy.activeSelf);
        // Child 1 of each thumbnail is its LockIcon, which is expected to be hidden on the owned
        // trucks 0 and 2.
        Assert.Equal(new[] { false, true, false, true },
            shop.trucks_panel.Select(panel => panel.transform.GetChild(1).gameObject.activeSelf));
        Assert.True(shop.Isloaded);
        Assert.Contains("interstitial " + MoPubAds._interstitialOnStartId, printed);
        Assert.Contains("banner", printed);
    }

    [Fact]
    public void BrowsingShowsEachTruckAndNextAndPreviousWrapAround()
    {
        TruckSelection shop = Open();

        // Button names are 1-based, so Truck3 shows index 2, priced at 6000 and locked.
        shop.btnEvents("Truck3");
        Assert.Equal(2, Shown(shop.trucks));
        Assert.Equal("6000", shop.txt_price.text);
        Assert.True(shop.lbl_lock.activeSelf && shop.buy.activeSelf);

        shop.btnEvents("Truck4");
        // Next from the last truck wraps to index 0, and Previous from 0 wraps back to 3, priced
        // at 9000.
        shop.btnEvents("Next");
        Assert.Equal(0, Shown(shop.trucks));
        Assert.Equal(0, Shown(shop.specs));

        shop.btnEvents("Previous");
        Assert.Equal(3, Shown(shop.trucks));
        Assert.Equal("9000", shop.txt_price.text);
    }

    [Fact]
    public void BuyingPaysThePriceAndSavesTheTruck()
    {
        TruckSelection shop = Open(("Cash", 5000));

        shop.btnEvents("Truck2");
        shop.btnEvents("Buy");

        // 5000 - 3000 for Truck2, which is index 1 and so is saved as unlock1.
        Assert.Equal(2000, PlayerPrefs.GetInt("Cash"));
        Assert.Equal("2000", shop.txt_cash.text);
        Assert.Equal(1, PlayerPrefs.GetInt("unlock1"));
        Assert.True(shop.lbl_owned.activeSelf);
        Assert.False(shop.trucks_panel[1].transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void BuyingWithoutEnoughCashChangesNothing()
    {
        TruckSelection shop = Open(("Cash", 1000));

        // 1000 is short of the 3000 price.
        shop.btnEvents("Truck2");
        shop.btnEvents("Buy");

        Assert.Equal(1000, PlayerPrefs.GetInt("Cash"));
        Assert.Equal(0, PlayerPrefs.GetInt("unlock1"));
        Assert.True(shop.lbl_lock.activeSelf && shop.buy.activeSelf);
    }

    [Fact]
    public void SelectSavesTheShownOwnedTruckAndGoesOnToLevels()
    {
        TruckSelection shop = Open(("unlock3", 1));

        // Showing an owned truck is expected to save it as selected right away.
        shop.btnEvents("Truck4");
        Assert.Equal(3, PlayerPrefs.GetInt("select_truck"));
        shop.btnEvents("Truck1");
        // Three Next presses go from index 0 to index 3.
        shop.btnEvents("Next");
        shop.btnEvents("Next");
        shop.btnEvents("Next");
        shop.btnEvents("Select");
        Scenes.Frame();

        Assert.Equal(3, PlayerPrefs.GetInt("select_truck"));
        Assert.Equal(1, PlayerPrefs.GetInt("unlock3"));
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void BackGoesToTheMainMenu()
    {
        // Back only asks for scene 0; Frame finishes the load.
        Open().btnEvents("Back");
        Scenes.Frame();

        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void FreeCashPlaysTheLoadedVideoAndPays()
    {
        TruckSelection shop = Open(("Cash", 100));

        // The reward video loads and completes at once through MoPubAds' hooks, so the cash
        // becomes 100 + 3000 = 3100.
        shop.btnEvents("FreeCash");

        Assert.Equal(3100, PlayerPrefs.GetInt("Cash"));
        Assert.Equal("3100", shop.txt_cash.text);
    }

    [Fact]
    public void FreeCashWithNoVideoShowsTheVideoPanelUntilOk()
    {
        TruckSelection shop = Open();
        // Failure is called before the press, and FreeCash is then expected to pay nothing and to
        // show VideoPanel in place of the showroom and the shop panel.
        shop.Failure();

        shop.btnEvents("FreeCash");
        Assert.Equal(0, PlayerPrefs.GetInt("Cash"));
        Assert.True(shop.VideoPanel.activeSelf);
        Assert.False(shop.Player.activeSelf || shop.PanelToDisable[0].activeSelf);

        shop.btnEvents("ok_btn");
        Assert.False(shop.VideoPanel.activeSelf);
        Assert.True(shop.Player.activeSelf && shop.PanelToDisable[0].activeSelf);
    }

    [Fact]
    public void WatchVideoFetchesThenShowsAndPays()
    {
        TruckSelection shop = Open();
        shop.btnEvents("Truck2");

        // Expects the first call to fetch and pay nothing, and the second to show the video and
        // pay 3000 through HZIncentivizedAd.onCompleted.
        shop.WatchVideo();
        Assert.Equal(0, PlayerPrefs.GetInt("Cash"));
        shop.WatchVideo();
        Assert.Equal(3000, PlayerPrefs.GetInt("Cash"));

        // Buy pays from the saved cash, though the label still shows the cash before the video.
        shop.btnEvents("Buy");
        Assert.Equal((0, 1), (PlayerPrefs.GetInt("Cash"), PlayerPrefs.GetInt("unlock1")));
    }

    [Fact]
    public void UnlockAllOwnsAndSavesEveryTruckEachFrame()
    {
        TruckSelection shop = Open();
        // Saved after the shop has started, so only its Update in the next frame can act on the
        // flag.
        PlayerPrefs.SetInt("UnlockTrucks", 1);

        Scenes.Frame();

        // unlock0 to unlock3 are all expected to be 1.
        Assert.Equal(new[] { 1, 1, 1, 1 }, Enumerable.Range(0, 4).Select(i => PlayerPrefs.GetInt("unlock" + i)));
        Assert.False(shop.BuyBtn.gameObject.activeSelf);
        Assert.All(shop.trucks_panel, panel => Assert.False(panel.transform.GetChild(1).gameObject.activeSelf));
    }
}
