/*
 * Panel for purchasable spaces that shows one of four child views: the buy view, the owned
 * controls, or one of two view-only variants. Enable picks the view from whether the viewer
 * landed, whether the property is owned and by whom, and whether the owner holds the full group.
 * Buy, house and auction clicks go to EconomyManager2 or Auction. The purchase result arrives
 * later through HandleAttemptPurchaseEvent, and currPurchaseType records which request it answers.
 */
using TMPro;
using UnityEngine;

public class MarketCardPanel2 : CardPanel2
{
    public GameObject ownedObject;
    public GameObject unownedObject;
    public GameObject ownedJustLookingObject;
    public GameObject unownedJustLookingObject;
    /// <summary>
    /// Holds "Property" or "House" while a request is pending and is cleared only after a
    /// successful result.
    /// </summary>
    public string currPurchaseType="";

    private void Awake()
    {
        // Every panel instance subscribes, so each one handles the result according to its own
        // currPurchaseType.
        NetworkedLocalUIEvents.HandleAttemptPurchaseEvent += HandleAttemptPurchaseEvent;
    }

    private void OnDestroy()
    {
        NetworkedLocalUIEvents.HandleAttemptPurchaseEvent -= HandleAttemptPurchaseEvent;
    }

    public override void Enable(bool isOwned, bool isOwner, bool playerLanded=false)
    {
        base.Enable(isOwned, isOwner, playerLanded);

        if (playerLanded)
        {
            HandlePlayerLanded(isOwned, isOwner);
            return;
        }

        if (!isOwned)
        {
            SetUnownedJustLooking();
            return;
        }
        
        var owner = PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value);
        
        // Color properties are grouped by their color name; other types use the type itself as the
        // group.
        string colorTemp = property.propertyType;
        if (colorTemp == "Color")
        {
            colorTemp = (property as ColorProperty).PropertyColor;
        }
        bool hasSet = PropertiesManager2.DoesPlayerOwnPropertySet(owner, colorTemp);
        // Only an owner holding the full group sees the owned controls; everyone else sees who
        // owns the property.
        if (!isOwner || !hasSet)
        {
            SetOwnedJustLooking();
            return;
        }

        SetOwned(hasSet);
    }

    public virtual void HandlePlayerLanded(bool isOwned, bool isOwner)
    {
        if (!isOwned)
        {
            SetUnowned();
            return;
        }
        var type = property.propertyType;
        if (type == "Color")
        {
            type = (property as ColorProperty).PropertyColor;
        }
        // hasSet is computed for the property's owner, not for the lander, because it decides the
        // rent charged.
        var hasSet = PropertiesManager2.DoesPlayerOwnPropertySet(PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value), type);
        if (!isOwner)
        {
            // Landing on someone else's property charges the current player at once instead of
            // showing a view.
            EconomyManager2.ChargePlayerBasedOnProperty(GameManager2.GetCurrentPlayer(), property, hasSet);
            return;
        }
        SetOwned(hasSet);
    }

    public virtual void SetOwned(bool hasSet)
    {
        unownedJustLookingObject.SetActive(false);
        ownedJustLookingObject.SetActive(false);
        unownedObject.SetActive(false);
        ownedObject.SetActive(true);
    }
    public virtual void SetUnowned()
    {
        unownedObject.SetActive(true);
        ownedObject.SetActive(false);
        unownedJustLookingObject.SetActive(false);
        ownedJustLookingObject.SetActive(false);
    }

    public virtual void SetOwnedJustLooking()
    {
        unownedObject.SetActive(false);
        ownedObject.SetActive(false);
        unownedJustLookingObject.SetActive(false);
        ownedJustLookingObject.SetActive(true);
        // Shows the owner's numeric server id, not a name.
        ownedJustLookingObject.GetComponentInChildren<TMP_Text>().text = "Owned by " + (property.ownerServerId.Value).ToString();
    }

    public virtual void SetUnownedJustLooking()
    {
        unownedObject.SetActive(false);
        ownedObject.SetActive(false);
        unownedJustLookingObject.SetActive(true);
        ownedJustLookingObject.SetActive(false);
    }

    public void OnBuyPropertyClicked()
    {
        currPurchaseType = "Property";
        string fullPropName = property.transform.name;
        // Uses the same name split as ColorCardPanel2.Populate: "Orange2" becomes "Orange" and 2.
        string propName = fullPropName.Substring(0, fullPropName.Length - 1);
        int propertyNumber = int.Parse(fullPropName[fullPropName.Length - 1].ToString());
        EconomyManager2.AttemptMakePropertyPurchase(GameManager2.GetCurrentPlayer(), propName, propertyNumber);
        


        return;
    }
    public void OnBuyHouseClicked()
    {
        currPurchaseType = "House";
        string fullPropName = this.property.transform.name;
        string propName = fullPropName.Substring(0, fullPropName.Length - 1);
        int propertyNumber = int.Parse(fullPropName[fullPropName.Length - 1].ToString());
        var property = this.property as ColorProperty;


        var currentPlayer = GameManager2.GetCurrentPlayer();

       
        
        // Even-building rule: if any property in the group has fewer houses than this one, no
        // request is sent. Numbers 0 and 1 are checked for Brown and DarkBlue, and 0 to 2 for
        // other colors. Example: Orange0 with 1 house blocks building on Orange1 with 2.
        bool isBrownOrBlue = property.PropertyColor == "Brown" || property.PropertyColor == "DarkBlue";
        for (int i = 0; i < 3; i++)
        {
            if (i == 2 && isBrownOrBlue)
            {
                break;
            }
            if (GameManager2.PropertiesGameObjectsContainer.transform.Find(property.PropertyColor + i.ToString()).gameObject.GetComponent<ColorProperty>().houses.Value < property.houses.Value)
            {
                return;
            }
        }


        EconomyManager2.AttemptHousePurchase(currentPlayer, propName, propertyNumber);
    }

    public void HandleAttemptPurchaseEvent(bool result)
    {
        if (result)
        {
            if (currPurchaseType == "Property")
            {
                HandlePropertyPurchase();
            }
            else
            {
                // Any value other than "Property" is handled as a house purchase.
                HandleHousePurchase();
            }
            currPurchaseType = "";
        }
        else
        {
            Debug.Log("Purchase unsuccessful!");
        }
    }


    void HandlePropertyPurchase()
    {
        var player = GameManager2.GetCurrentPlayer();
        string colorTemp = property.propertyType;
        if (property.propertyType == "Color")
        {
            colorTemp = (property as ColorProperty).PropertyColor;
        }
        // Recomputes set ownership for the buyer, so the owned view shows house controls if this
        // purchase completed the group.
        bool hasSet = PropertiesManager2.DoesPlayerOwnPropertySet(player, colorTemp);
        SetOwned(hasSet);
        Debug.Log("Purchased property successfully!");
    }

    void HandleHousePurchase()
    {
        Debug.Log("Purchased house successfully!");
    }

    public void OnAuctionPropertyClicked()
    {
        // The auction sells this panel's property, and the current player opens the bidding.
        Auction.StartAuction(GameManager2.GetCurrentPlayer(), property);
        currPurchaseType = "Property";
        PropertiesUI.DisableForAuction();
    }
}
