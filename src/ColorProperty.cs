/*
 * Colored board property that counts houses in a synced value and shows them as child objects
 * under a "Houses" transform. A client calls AddHouseServer, the server increments the count and
 * toggles its own house objects, then sends the new count to every observer so each client toggles
 * the same child. Awake takes the color and number from the object's name.
 */
using FishNet.Managing.Scened;
using FishNet.Object.Synchronizing;
using FishNet.Object;
using System.Collections.Generic;
using UnityEngine;

public class ColorProperty : Property
{
    [HideInInspector]
    public int PropertyNumber;
    /// <summary>
    /// House count, changed only by AddHouseServer on the server.
    /// </summary>
    public readonly SyncVar<int> houses = new SyncVar<int>();
    [HideInInspector]
    public Transform housesTransform;

    [HideInInspector]
    public string PropertyColor = "Brown";

    // Starting prices
    public int basePrice;
    public int housePrice;
    public int playerLandedPrice;
    public int playerLandedPriceSet;
    public List<int> playerLandedPricePerHouse;

    [ServerRpc(RequireOwnership = false)]
    public void AddHouseServer()
    {
        Debug.Log("Adding house!");
        // Incremented before the observers call so they receive the new count, e.g. 2 after the
        // second house.
        houses.Value++;
        AddHouseObservers(houses.Value);
        // Counts 1 to 4 each switch on child count-1 and leave earlier ones on; at 5 the four
        // house children are hidden and child 4 is shown instead.
        if(houses.Value == 5)
        {
            housesTransform.GetChild(0).gameObject.SetActive(false);
            housesTransform.GetChild(1).gameObject.SetActive(false);
            housesTransform.GetChild(2).gameObject.SetActive(false);
            housesTransform.GetChild(3).gameObject.SetActive(false);
            housesTransform.GetChild(4).gameObject.SetActive(true);
        }
        else
        {
            Debug.Log(housesTransform.GetChild(houses.Value-1));
            housesTransform.GetChild(houses.Value-1).gameObject.SetActive(true);
        }
    }

    [ObserversRpc]
    void AddHouseObservers(int newHousesAmount)
    {
        Debug.Log("House add observers received!");
        Debug.Log(houses.Value);
        // Same toggling as the server, driven by the count passed in the call rather than the
        // synced value.
        if (newHousesAmount == 5)
        {
            housesTransform.GetChild(0).gameObject.SetActive(false);
            housesTransform.GetChild(1).gameObject.SetActive(false);
            housesTransform.GetChild(2).gameObject.SetActive(false);
            housesTransform.GetChild(3).gameObject.SetActive(false);
            housesTransform.GetChild(4).gameObject.SetActive(true);
        }
        else
        {
            Debug.Log(housesTransform.GetChild(newHousesAmount - 1));
            housesTransform.GetChild(newHousesAmount - 1).gameObject.SetActive(true);
        }
        Debug.Log("Penis!");
    }
    public override void Awake()
    {
        base.Awake();
        // Get property display name
        string pName = transform.name;

        // Get property number (e.g. 1-9)
        int pNum = int.Parse(pName[pName.Length - 1].ToString());
        pName = pName.Substring(0, pName.Length - 1);
        PropertyColor = pName; // (e.g. "Brown" or "LightBrown" etc...)
        PropertyNumber = pNum;
        // Needs at least five children for counts up to 5.
        housesTransform = transform.Find("Houses");
    }
}
