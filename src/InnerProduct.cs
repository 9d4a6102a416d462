/*
 * Describes a product bought with coins: its coin price, server id, category, optional per-booster
 * quantities and optional unlimited-lives duration. It converts to and from a JSON object. toJSON
 * writes the booster map as an array of [booster as int, quantity] pairs and fromJSON rebuilds it,
 * keeping the last quantity if a booster repeats. Category and confirmation info are not written
 * to the JSON.
 */
using UnityEngine;
using System.Collections.Generic;

public class InnerProduct : JSONSupport
{
    public int coinsPrice;
    public string serverId = string.Empty;
    public PaymentCategory category;
    public PaymentConfirmationInfo confirmationInfo;
    public Dictionary<Booster, int> boosterBenefits;
    public long unlimitedLivesTime;

    public void addBoosterQuantity(Booster booster, int quantity) {
        if (boosterBenefits == null)
			boosterBenefits = new Dictionary<Booster, int>();
        // Assigning through the indexer replaces any earlier quantity for the same booster instead
        // of adding to it.
        boosterBenefits[booster] = quantity;
    }

    public override JSONObject toJSON()
    {
        JSONObject obj = new JSONObject();
        obj.set("coins", coinsPrice);
        obj.set("id", serverId);

        if (boosterBenefits != null) {
            JSONArray boostersObj = new JSONArray();
            foreach (var specialBenefit in boosterBenefits) {
                var boosterType = specialBenefit.Key;
                var quantity = specialBenefit.Value;
                boostersObj.root.Add(new List<object>() { (int)boosterType, quantity });
            }
            obj.set("boosters", boostersObj);
        }

        // The duration is written only when it is positive, so a zero duration leaves the key out.
        if (unlimitedLivesTime > 0)
			obj.set("livesDuration", unlimitedLivesTime);

        return obj;
    }

    public override void fromJSON(JSONObject obj)
    {
        coinsPrice = obj.getInt("coins");
        serverId = obj.getString("id");

        if (obj.hasKey("boosters"))
        {
            boosterBenefits = new Dictionary<Booster, int>();
            JSONArray boostersObj = obj.getArray("boosters");
            for (int i = 0; i < boostersObj.Count; i++)
            {
                JSONArray infoObj = boostersObj.getArray(i);
                if (infoObj.Count >= 2)
                {
                    boosterBenefits[(Booster)infoObj.getInt(0)] = infoObj.getInt(1);
                }
            }
        }

        if (obj.hasKey("livesDuration"))
        {
            unlimitedLivesTime = obj.getInt("livesDuration");
        }
    }
}

/// <summary>
/// A UnityEvent subclass that carries an InnerProduct; the Serializable attribute lets Unity
/// serialize it, for example as an inspector field.
/// </summary>
[System.Serializable]
public class SignaInnerProduct : UnityEngine.Events.UnityEvent<InnerProduct>
{
    
}
