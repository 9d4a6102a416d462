/*
 * Tracks how many of each power-up the player holds and turns clicks on them into either a server
 * use request or a request to open the buy pop-up. BoosterManager is a lazily created singleton
 * that keeps counts in an array indexed by the Booster enum value. Counts come only from the
 * player's server list, whose slot order differs from the enum order; ServerId and its array cache
 * translate between the two. init must run first so counts load and then follow player updates,
 * and listeners hear about changes through the three signals. Shop rows get a per-unit discount
 * against the first bundle and one "popular" flag, and the chosen starting power-ups are saved
 * locally as a JSON array of enum values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SignalBooster : UnityEvent<Booster>
{
}

public class SignalBoosterQuantity : UnityEvent<Booster, int>
{
}

/// <summary>
/// One shop row, where discount is a whole percent saving per unit against the first bundle of the
/// same power-up.
/// </summary>
public class BoosterPurchase // Ui
{
    public BoosterInfo boosterInfo;
    public int boosterQuantity;
    public InnerProduct product;
    public int discount;
    public bool isPopular;
}

public class BoosterInfo // Ui
{
    public Booster booster;
    public string title;
    public string description;
    public string purchaseLabel;
    public string usageDescription;

    // -- Methods
    public PaymentConfirmationInfo createConfirmation(int quantity)
    {
        // The icon is picked by booster, and a booster with no branch here keeps the default icon;
        // both result labels reuse purchaseLabel.
        PaymentConfirmationInfo confirmation_info = new PaymentConfirmationInfo();

        if (this.booster == Booster.Bomb)
        {
            confirmation_info.icon = PaymentConfirmationInfo.Icon.Booster_Bomb;
        }
        else if (this.booster == Booster.Stripes)
        {
            confirmation_info.icon = PaymentConfirmationInfo.Icon.Booster_Stripes;
        }
        else if (this.booster == Booster.Shuffle)
        {
            confirmation_info.icon = PaymentConfirmationInfo.Icon.Booster_Shuffle;
        }
        else if (this.booster == Booster.Swipe)
        {
            confirmation_info.icon = PaymentConfirmationInfo.Icon.Booster_Swipe;
        }
        else if (this.booster == Booster.Start_Moves5)
        {
            confirmation_info.icon = PaymentConfirmationInfo.Icon.Booster_Start_Moves5;
        }
        else if (this.booster == Booster.Start_BombStripe)
        {
            confirmation_info.icon = PaymentConfirmationInfo.Icon.Booster_Start_BombStripe;
        }
        else if (this.booster == Booster.Start_Super)
        {
            confirmation_info.icon = PaymentConfirmationInfo.Icon.Booster_Start_Super;
        }

        confirmation_info.failLabel = this.purchaseLabel;
        confirmation_info.successLabel = this.purchaseLabel;
        confirmation_info.quantity = quantity;

        return confirmation_info;
    }
}

public class BoosterManager
{
    /// <summary>
    /// Quantity and ServerIdCache are sized by this and indexed by (int)booster, so enum values
    /// must run from 0 to BoosterCount - 1.
    /// </summary>
    public const int BoosterCount = 7;

    private int[] Quantity;
    /// <summary>
    /// Maps each power-up to its slot index in the server's player.boosters list; the orders
    /// differ, e.g. Bomb reads slot 1 and Stripes slot 0.
    /// </summary>
    private Dictionary<Booster, int> ServerId; 
    /// <summary>
    /// Array copy of ServerId indexed by enum value, used on the count sync and single-use paths.
    /// </summary>
    private int[] ServerIdCache;

    public SignalBooster signalInitiateBoosterBuyPopUp;
    public SignalBoosterQuantity signalBoosterQuantityChanged;
    public SignalBooster signalBoosterUsed;

    private string ActiveBoosters_Key = "active_boosters";

    // Singleton
    private BoosterManager()
    {
        this.Quantity = new int[BoosterCount];

        for (int i = 0; i < BoosterCount; i += 1)
        {
            this.Quantity[i] = 0;

        }

        this.ServerId = new Dictionary<Booster, int>();
        this.ServerId.Add(Booster.Bomb, 1);
        this.ServerId.Add(Booster.Stripes, 0);
        this.ServerId.Add(Booster.Shuffle, 3);
        this.ServerId.Add(Booster.Swipe, 2);
        this.ServerId.Add(Booster.Start_Moves5, 4);
        this.ServerId.Add(Booster.Start_BombStripe, 5);
        this.ServerId.Add(Booster.Start_Super, 6);

        this.ServerIdCache = new int[BoosterCount];

        for (int i = 0; i < BoosterCount; i += 1)
        {
            // Each cast index must have a ServerId entry, or the dictionary lookup throws
            // KeyNotFoundException while the singleton is being built.
            this.ServerIdCache[i] = this.ServerId[(Booster)i];
        }

        this.signalInitiateBoosterBuyPopUp = new SignalBooster();
        this.signalBoosterQuantityChanged = new SignalBoosterQuantity();
        this.signalBoosterUsed = new SignalBooster();

    }

    // -- Methods

    public int getBoosterQuantity(Booster booster)
    {
        // There is no bounds check, so a value outside 0..BoosterCount-1 throws
        // IndexOutOfRangeException.
        return this.Quantity[(int)booster];
    }

    public List<BoosterPurchase> getBoosterPrice(Booster booster_id)
    {
        List<InnerProduct> product_list = ProductId.getBoosterPurhcases(booster_id);
        BoosterInfo booster_info = ProductId.getBoosterInfo(booster_id);

        // Prepare product list
        List<BoosterPurchase> booster_products = new List<BoosterPurchase>();
        foreach (InnerProduct product in product_list)
        {
            BoosterPurchase booster_product = new BoosterPurchase();
            booster_product.boosterInfo = booster_info;
            booster_product.boosterQuantity = product.confirmationInfo.quantity;
            booster_product.discount = 0;
            booster_product.isPopular = false;
            booster_product.product = product;

            booster_products.Add(booster_product);
        }

        // Calculate discount
        float average_price = PaymentsManager.Instance.getCoinsBase() * PaymentsManager.Instance.getAverageCheck();
        bool popular_found = false;

        // Starts at 1 because the first bundle is the baseline and keeps discount 0.
        for (int i = 1; i < booster_products.Count; i += 1)
        {
            BoosterPurchase product1 = booster_products[0];
            BoosterPurchase product2 = booster_products[i];

            float p1_price_for_1 = (float)product1.product.coinsPrice / (float)product1.boosterQuantity;
            float p2_price_for_1 = (float)product2.product.coinsPrice / (float)product2.boosterQuantity;

            // Example: a first bundle of 1 for 100 coins costs 100 per unit and a second of 5 for
            // 450 costs 90, so delta is 1 - 0.9 = 0.1 and the discount is 10; a dearer unit price
            // gives a negative discount.
            float delta = 1 - (p2_price_for_1 / p1_price_for_1);

            product2.discount = Mathf.RoundToInt(delta * 100);

            // Only the first bundle past the average price is tagged.
            if (product2.product.coinsPrice > average_price && !popular_found)
            {
                product2.isPopular = true;
                popular_found = true;
            }
        }
        
        // If no bundle qualifies, the last one is tagged instead; with a single bundle that one is
        // tagged, and an empty list makes the index -1, which throws ArgumentOutOfRangeException.
        if (!popular_found)
        {
            booster_products[booster_products.Count - 1].isPopular = true;
        }

        return booster_products;
    }

    public void init()
    {
        // Syncing before subscribing loads current counts at once; after that every player update
        // re-syncs them.
        updateBoosterQuantity(Api.Instance.currentPlayer);
        Api.Instance.signalPlayerUpdated.AddListener(updateBoosterQuantity);
    }

    /// <summary>
    /// With can_use, a held power-up is used and a zero count opens the shop if buying is allowed;
    /// without can_use, only the shop can open.
    /// </summary>
    public void onBoosterClick(Booster booster, bool can_use, bool can_buy)
    {
        if (can_use)
        {
            if (this.getBoosterQuantity(booster) == 0)
            {
                if (can_buy)
                {
                    this.openBuyBoosterPopUp(booster);
                }
                else
                {
                    // A zero count where buying is not allowed is only logged, and nothing else
                    // happens.
                    Debug.LogError("Click on zero booster + buy is not allowed " + booster.ToString());
                }
            }
            else
            {
                this.useBooster(booster);
            }
        }
        else
        {
            if (can_buy)
            {
                this.openBuyBoosterPopUp(booster);
            }
        }
    }

    private void onUseSuccess(Booster booster)
    {
        this.signalBoosterUsed.Invoke(booster);
    }

    private void serverCall(Booster booster)
    {
        int booster_id = this.ServerIdCache[(int)booster];

        // onUseSuccess runs right after this call with nothing checked from it, and Quantity is
        // not lowered here; counts change only when updateBoosterQuantity runs.
        ApiBooster.useBooster(booster_id);
        this.onUseSuccess(booster);
    }

    private void useBooster(Booster booster)
    {
        int id = (int)booster;

        // A zero or out-of-range count falls back to the buy pop-up signal instead of a server
        // call.
        if (id < this.Quantity.Length &&
            this.Quantity[id] > 0)
        {
            this.serverCall(booster);
        }
        else
        {
            this.signalInitiateBoosterBuyPopUp.Invoke(booster);
        }
    }

    private void openBuyBoosterPopUp(Booster booster)
    {
        this.signalInitiateBoosterBuyPopUp.Invoke(booster);
    }

    public bool isStartingBooster(Booster booster)
    {
        return booster == Booster.Start_Moves5 ||
            booster == Booster.Start_BombStripe ||
            booster == Booster.Start_Super;
    }

    public Booster getBoosterByServerId(int server_id)
    {
        // Linear search over the seven entries; an unknown server id falls through and returns
        // Bomb.
        foreach (var by_server in ServerId)
        {
            if (by_server.Value == server_id)
            {
                return by_server.Key;
            }
        }

        return Booster.Bomb;
    }

    public int getServerIdByBooster(Booster booster)
    {
        // Throws KeyNotFoundException for a booster that has no entry.
        return ServerId[booster];
    }

    private void updateBoosterQuantity(Player player)
    {
        List<int> server_list = player.boosters;

        for (int i = 0; i < BoosterCount; i += 1)
        {
            int cached_server_id = this.ServerIdCache[i];

            int count = 0;
            // A server list shorter than the slot index counts as 0 of that power-up.
            if (cached_server_id < server_list.Count)
            {
                count = server_list[cached_server_id];
            }
            

            // Only changed counts raise the signal, e.g. going from 3 to 2 fires once with 2,
            // while an unchanged 3 fires nothing.
            if (count != this.Quantity[i])
            {
                this.Quantity[i] = count;

                this.signalBoosterQuantityChanged.Invoke((Booster)i, count);
            }
        }
    }

    public List<Booster> getStartingBoosters()
    {
        // A fixed order, independent of the enum order.
        List<Booster> booster_list = new List<Booster>();

        booster_list.Add(Booster.Start_BombStripe);
        booster_list.Add(Booster.Start_Super);
        booster_list.Add(Booster.Start_Moves5);

        return booster_list;
    }

    public List<Booster> getActiveBoosters()
    {
        // When nothing is saved, the "[]" default yields an empty list; stored ints are cast back
        // to Booster as they are.
        string active_boosters_json = KeyValue.readString(this.ActiveBoosters_Key, "[]");
        JSONArray json_array = new JSONArray(active_boosters_json);

        List<int> array = JSONArray.readInt(json_array);
        List<Booster> booster_list = new List<Booster>();

        foreach (int value in array)
        {
            booster_list.Add((Booster)value);
        }

        return booster_list;
    }

    /// <summary>
    /// Stores enum values rather than server ids, which is the form getActiveBoosters reads back.
    /// </summary>
    public void setActiveBoosters(List<Booster> value)
    {
        List<int> int_list = new List<int>();

        foreach (Booster booster in value)
        {
            int_list.Add((int)booster);
        }

        JSONArray json_array = JSONArray.toArray(int_list);


        KeyValue.writeString(this.ActiveBoosters_Key, json_array.ToString());
    }

    public BoosterInfo getBoosterDescription(Booster booster_id)
    {
        return ProductId.getBoosterInfo(booster_id);
    }

    public bool useMultipleBoosters(List<Booster> ids)
    {
        List<int> server_ids = new List<int>();

        for (int i = 0; i < ids.Count; i += 1)
        {
            int booster_index = (int)ids[i];

            // Every id is checked before any server call, and the first one with no stock returns
            // false with nothing sent.
            if (booster_index < this.Quantity.Length &&
                this.Quantity[booster_index] > 0)
            {
                int server_id = this.ServerId[(Booster)booster_index];
                server_ids.Add(server_id);
            }
            else
            {
                return false;
            }
        }

        // Sends server slot ids, not enum values, and returns true without looking at the outcome;
        // local counts are left to the next player update.
        ApiBooster.useMultipleBoosters(server_ids);

        return true;
    }

    // -- Singleton
    private static BoosterManager instance;

    public static BoosterManager Instance
    {
        get {
            if (instance == null)
            {
                instance = new BoosterManager();
            }

            return instance;
        }
    }

    /// <summary>
    /// The next Instance access builds a fresh manager with zero counts and new signal objects, so
    /// init must be called again and listeners must re-subscribe.
    /// </summary>
    public static void relogin()
    {
        instance = null;
    }
}
