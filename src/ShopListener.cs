using UnityEngine;

/// <summary>
/// The game's side of the store, on the "ShopListener" object. It asks the platform's store
/// (ExternalManager on "Script") and grants a product only when the store's message says it was
/// bought. Product 0 removes ads, product 1 gives unlimited hints.
/// </summary>
public class ShopListener : MonoBehaviour {

    string[] prices;

    // Null until the store has listed the products.
    public string GetPrice(int i)
    {
        if (prices == null)
        {
            return null;
        }
        return prices[i];
    }

    public void BuyProducts(int i)
    {
        GameObject.Find("Script").GetComponent<ExternalManager>().BuyProduct(i);
    }

    public void RestoreTransaction()
    {
        GameObject.Find("Script").GetComponent<ExternalManager>().RestorePurchases();
    }

    // Store message: the price texts joined by '|'.
    void ProductsListed(string list)
    {
        prices = list.Split('|');
    }

    // Store message: a product bought or restored.
    void PurchaseSucceeded(string product)
    {
        GameUI ui = GameObject.Find("Script").GetComponent<GameUI>();
        if (product == "0")
        {
            GameData.instance().pd.AD = 0;
            GameData.instance().savePlayerData();
            ui.PurchaseRemoveAdComplete();
        }
        else if (product == "1")
        {
            // 999 is read by GameUI as unlimited hints.
            GameData.instance().pd.tips = 999;
            GameData.instance().savePlayerData();
            ui.PurchaseHint15Complete();
        }
    }

    // Store message: nothing was bought.
    void PurchaseFailed(string product)
    {
        Debug.Log("Purchase not completed: " + product);
    }
}
