/*
 * Keeps the live state of one property: prices, rent lists, building counts, mortgage flag and
 * owner, where owner id -1 means unowned.
 */
using System.Collections.Generic;
using UnityEngine;

// Create asset menu
[CreateAssetMenu(menuName = "Monopoly/PropertyScriptableObject")]
public class PropertyScriptableObject : ScriptableObject
{
    public string displayName;
    public int basePrice;
    public int housePrice;
    public int hotelPrice;
    public int houseMortgagePrice;
    public int hotelMortgagePrice;
    public int baseMortgagePrice;

    // house 1, house 2, house 3, house 4 , hotel
    public List<int> playerLandedPricePayedPerHouse;
    public List<int> playerLandedPricePayedPerHotel;


    public int houses;
    public int hotels;
    public bool isMortgaged;


    // server id of the player who owns the property
    public int ownerServerId = -1;


    public bool IsOwned()
    {
        // SetOwner accepts any value, so passing -1 makes the property unowned again.
        return ownerServerId != -1;
    }

    /// <summary>
    /// From 0 houses, calls one to four raise houses to 4, the fifth resets houses to 0 and sets
    /// hotels to 1, calls six to eight raise hotels to 4, and from the ninth on it only logs.
    /// </summary>
    public void AddHouse()
    {
        if (hotels > 0)
        {
            if (hotels == 4)
            {
                Debug.Log("Cannot add more than 4 hotels to a property.");
                return;
            }

            hotels++;
        }
        else
        {
            if (houses == 4)
            {
                houses = 0;
                hotels++;
            }
            else
            {
                houses++;
            }
        }
    }

    public void SetOwner(int _ownerServerId)
    {
        ownerServerId = _ownerServerId;
    }
}
