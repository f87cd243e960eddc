/*
 * A fake store, switched by ExternalManager.storePays, decides whether a purchase pays. Prices
 * come from ShopListener, the ad settings from Transfer's JSON, and the settings scene pages by
 * drag. PlayerData.AD is 1 while ads are on and 0 once removal is paid, and the test checks it
 * before and after a relaunch.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The store, the ad configuration and the settings pages.
public class ShopTests
{
    [Fact]
    public void RemoveAdsStaysUnpaidUnlessTheStorePays()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            p.Do("send Script GameUI ShowRemoveAdsDialog", "wait 1", "send Script GameUI BuyRemoveAds");
            // The store is not paying, so AD stays 1 and the dialog shows no GetBtn.
            // RestoreTransaction changes nothing either.
            Assert.Equal(1, Play.Pd.AD);
            Assert.Null(GameObject.Find("RemoveAdsDialog/GetBtn"));
            p.Do("send Script GameUI RestoreTransaction");
            Assert.Equal(1, Play.Pd.AD);

            ExternalManager.storePays = true;
            p.Do("send Script GameUI BuyRemoveAds", "send ShopListener ShopListener BuyProducts 1");
            // A paid removal sets AD to 0, shows GetBtn and raises tips to 999. Both values come
            // back after the relaunch, so they were written to disk.
            Assert.Equal(0, Play.Pd.AD);
            Assert.NotNull(GameObject.Find("RemoveAdsDialog/GetBtn"));
            Assert.Equal(999, Play.Pd.tips);
            p.Restart();
            Assert.Equal(0, Play.Pd.AD);
            Assert.Equal(999, Play.Pd.tips);
        }
    }

    [Fact]
    public void TheShopListsPricesOnlyOnceTheStoreHasAnswered()
    {
        using (Play p = new Play(3))
        {
            // With the network on, the store has answered by launch and the price reads "$1.99".
            Assert.Equal("$1.99", Play.Get<ShopListener>("ShopListener").GetPrice(0));
            p.Do("net off");
            p.Restart();
            // When the relaunch happens with the network off, GetPrice returns null.
            Assert.Null(Play.Get<ShopListener>("ShopListener").GetPrice(1));
        }
    }

    [Fact]
    public void TheAdConfigIsReadAndAMissingFileLeavesTheDefaults()
    {
        using (Play p = new Play(3))
        {
            p.Do("wait 0.1");
            Transfer t = Play.Get<Transfer>("Script");
            Assert.Equal("1", t.js.t_on);
            // A default JSON_Status and a URL to a file that does not exist leave nothing to load.
            t.js = new JSON_Status();
            t.url = "file://" + Path.Combine(p.Data, "missing.json");
            t.StartCoroutine(t.LoadJSON());
            p.Do("wait 0.1");
            // The failed load keeps the defaults: an empty t_on and a rate of 5.
            Assert.Equal(string.Empty, t.js.t_on);
            Assert.Equal(5, t.js.rate);
        }
    }

    [Fact]
    public void ASettingsDragSettlesOnAPage()
    {
        using (Play p = new Play(3))
        {
            p.Endless();
            // The drag moves the settings scene one page, to a local x of -1440.
            p.Do("send Script GameUI ShowSetting", "wait 1.2", "drag 2 -12.3 -2 -12.3");
            Assert.Equal(-1440, GameObject.Find("Canvas/SettingScene").transform.localPosition.x, 1);
            p.Do("drag -1 -12.3 0 -12.3");
            // A drag of one unit back is too short to turn the page, so the scene settles again at
            // -1440.
            Assert.Equal(-1440, GameObject.Find("Canvas/SettingScene").transform.localPosition.x, 1);
        }
    }
}
