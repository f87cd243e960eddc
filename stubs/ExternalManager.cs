// Stand-in for the phone's native side (the platform bridge): sign-in, leaderboard, share sheet,
// store, haptics and quit. Like the native side it answers by message, by method name: to the
// other components of its own object ("Script") or to the "ShopListener" object.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ExternalManager : MonoBehaviour
{
    // The store pays only when a test sets this; a reset clears it.
    public static bool storePays = false;

    static ExternalManager() { EngineLoop.Resetting += () => storePays = false; }

    // Price texts of the products: 0 removes ads, 1 gives infinite hints.
    public string[] prices = { "$1.99", "$2.99" };
    // The rate dialog's texts: title, rate, cancel, remind, text.
    public string[] rateTexts;
    public Dictionary<string, int> bestScores = new Dictionary<string, int>();
    // "platform|msg|path" for each share sent.
    public List<string> shares = new List<string>();
    // Products the store has sold; a restore answers these.
    public List<int> bought = new List<int>();

    // A message to the other components of this object: this one has the same method names.
    void Answer(string method, object arg)
    {
        foreach (Component c in GetComponents<Component>())
            if (c != this) EngineLoop.Call(c, method, arg == null ? null : new object[] { arg });
    }

    // Sign-in always succeeds.
    public void LoginGC() { Answer("GCLoaded", ""); }

    public void GetLanguage() { Answer("GetLanguage", null); }

    public void Post(string texts) { rateTexts = texts.Split('$'); }

    public void Leaderboard(int score, string board)
    {
        int best;
        if (!bestScores.TryGetValue(board, out best) || score > best) bestScores[board] = score;
        Debug.Log("Leaderboard " + board + ": best " + bestScores[board]);
    }

    public void ShareApp(string msg, string path) { Share("App", msg, path); }

    public void ShareTwitter(string msg, string path) { Share("Twitter", msg, path); }

    public void ShareFacebook(string msg, string path) { Share("Facebook", msg, path); }

    public void ShareWeibo(string msg, string path) { Share("Weibo", msg, path); }

    void Share(string platform, string msg, string path)
    {
        if (!File.Exists(path))
        {
            Debug.Log("Share to " + platform + " failed: no image at " + path);
            return;
        }
        shares.Add(platform + "|" + msg + "|" + path);
        Debug.Log("Shared to " + platform + ": " + msg + " [" + path + "]");
    }

    // No device: nothing to vibrate, no permission to ask.
    public void HapticFeedback() { }

    public void GetPermision() { }

    public void AndroidQuitGame() { Application.Quit(); }

    // Store: the price texts, joined by '|'.
    public void GetProducts() { GameObject.Find("ShopListener").SendMessage("ProductsListed", string.Join("|", prices)); }

    // Store: answers PurchaseSucceeded(product) when it pays, else PurchaseFailed(product).
    public void BuyProduct(int product)
    {
        GameObject shop = GameObject.Find("ShopListener");
        if (!storePays)
        {
            shop.SendMessage("PurchaseFailed", product.ToString());
            return;
        }
        if (!bought.Contains(product)) bought.Add(product);
        shop.SendMessage("PurchaseSucceeded", product.ToString());
    }

    // Store: answers PurchaseSucceeded for each product bought earlier, else PurchaseFailed("restore").
    public void RestorePurchases()
    {
        GameObject shop = GameObject.Find("ShopListener");
        if (!storePays)
        {
            shop.SendMessage("PurchaseFailed", "restore");
            return;
        }
        foreach (int product in bought) shop.SendMessage("PurchaseSucceeded", product.ToString());
    }
}
