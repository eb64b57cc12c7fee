/*
 * Fills a color property's card when it opens. Enable reads the current property, its color info
 * and the turn player, then writes the name, the color and the price table. After that it branches
 * on ownership: an unowned property gets the buy view with its base price. An owned one leads to
 * the owner's house controls or, for another player's property, to a rent popup and a charge. The
 * fields set in Enable are shared by the later branch methods, so those methods assume Enable has
 * already run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ColorCardPanel : CardPanel
{
    public Image colorImage;

    public TMP_Text propertyNameText;

    public GameObject prices;

    public GameObject ownedObject;

    public GameObject unownedObject;

    public GameObject ownedHasSet;

    public GameObject ownedNoSet;

    // data referenced by many functions
    private Player currentPlayer;
    /// <summary>
    /// Result of GameManager.PlayerOwnsPropertySet for the turn player and this color, cached in
    /// Enable.
    /// </summary>
    private bool playerOwnsSet;
    private PropertiesManager.CProperty currentProperty;
    private PropertiesManagerProperties.ColorPropertyInfo currentInfo;

    public override void Enable()
    {
        base.Enable();

        currentProperty = PropertiesManager.GetCurrentProperty();
        // The as cast yields null for non-color info, and the next lines need a non-null result;
        // PropertyManagementUI sends only Color-type properties to this panel.
        currentInfo = currentProperty.propertyInfo as PropertiesManagerProperties.ColorPropertyInfo;

        currentPlayer = GameManager.GetCurrentTurnPlayerStatic();

        playerOwnsSet = GameManager.PlayerOwnsPropertySet(currentPlayer, currentInfo.propertyColor);

        // Rent table indexed by house count: entries 0 to 3 fill House_0 to House_3, and entry 4
        // fills Hotel_0.
        var _prices = currentInfo.playerLandedPricePayedPerHouse;

        SetPropertyNameText(currentInfo.displayName);
        colorImage.color = PropertyManagementUI.PropertyColors[currentInfo.propertyColor];
        SetTextPrice("Rent", currentInfo.playerLandedPriceSite);
        SetTextPrice("RentWithSet", currentInfo.playerLandedPriceSiteSet);
        SetTextPrice("House_Price", currentInfo.housePrice, "each");
        SetTextPrice("Hotel_Price", currentInfo.housePrice, "each");
        // The mortgage value is 80% of the base price, rounded, so a base price of 60 gives 48.
        SetTextPrice("Mortgage_Price", Mathf.RoundToInt(currentInfo.basePrice * 0.8f));
        SetTextPrice("Hotel_0", _prices[4]);

        for (int i = 0; i < 4; i++)
        {
            int houseAmount = _prices[i];
            SetTextPrice($"House_{i}", houseAmount);
        }


        // An owner id of -1 marks the property as unowned.
        if (currentProperty.ownerServerId != -1)
        {
            EnableOwnedPanel(currentProperty.ownerServerId);
            return;
        }

        EnableUnownedPanel();
    }

    public void EnableOwnedPanel(int ownerServerId)
    {
        ownedObject.SetActive(true);
        unownedObject.SetActive(false);

        // Compares against the turn player cached in Enable, so Enable must have run first.
        if (ownerServerId != currentPlayer._serverId)
        {
            PlayerLandedOnOwnedByOtherPlayer(ownerServerId);
            return;
        }

        PlayerLandedOnOwnedBySelf();
    }

    /// <summary>
    /// Shows the HasSet group with house buy and sell labels when the turn player owns the color
    /// set, and otherwise the NoSet group. Both groups are found by child name under ownedObject,
    /// so a renamed child makes Find return null and the lookup throw.
    /// </summary>
    public void PlayerLandedOnOwnedBySelf()
    {
        Player _player = GameManager.GetCurrentTurnPlayerStatic();
        PropertiesManagerProperties.ColorPropertyInfo _info = currentProperty.propertyInfo as PropertiesManagerProperties.ColorPropertyInfo;
        bool _playerOwnsSet = GameManager.PlayerOwnsPropertySet(_player, _info.propertyColor);

        GameObject hasSetObj = ownedObject.transform.Find("HasSet").gameObject;
        GameObject noSetObj = ownedObject.transform.Find("NoSet").gameObject;

        GameObject buyButton = hasSetObj.transform.Find("BuyHouseButton").gameObject;
        GameObject sellButton = hasSetObj.transform.Find("SellHouseButton").gameObject;

        if (_playerOwnsSet)
        {
            noSetObj.SetActive(false);
            hasSetObj.SetActive(true);

            // The buy and sell labels both show the house price, as -$ and +$.
            buyButton.GetComponentInChildren<TMP_Text>().text = "-$" + _info.housePrice;
            sellButton.GetComponentInChildren<TMP_Text>().text = "+$" + _info.housePrice;
        }
        else
        {
            hasSetObj.SetActive(false);
            noSetObj.SetActive(true);
        }
    }

    /// <summary>
    /// Rent is the base site rent unless the owner holds the set. With the set it is the set rent
    /// when there are no houses, or else entry houses-1 of the per-house table, so 2 houses reads
    /// index 1.
    /// </summary>
    public void PlayerLandedOnOwnedByOtherPlayer(int ownerServerId)
    {
        int price = currentInfo.playerLandedPriceSite;
        Player owner = GameManager.GetPlayerFromServerId(ownerServerId);

        if (GameManager.PlayerOwnsPropertySet(owner, currentInfo.propertyColor))
        {
            price = currentProperty.houses > 0 ? currentInfo.playerLandedPricePayedPerHouse[currentProperty.houses - 1] : currentInfo.playerLandedPriceSiteSet;
        }

        // The popup stays visible for 2 seconds.
        PropertyManagementUI.Popup($"You owe {ownerServerId} ${price}!", 2);

        EconomyManager.ForceChargePlayer(currentPlayer, owner, price);
    }

    private void EnableUnownedPanel()
    {
        ownedObject.SetActive(false);
        unownedObject.SetActive(true);

        // For a base price of 200 the label reads Buy ($200).
        string text = "Buy ($" + currentInfo.basePrice + ")";

        unownedObject.transform.Find("BuyPropertyButton").gameObject.GetComponentInChildren<TMP_Text>().text = text;
        unownedObject.SetActive(true);
    }

    /// <summary>
    /// Writes a formatted price into the Price child of the named entry under prices. An empty
    /// suffix adds nothing, while 50 with "each" gives $50 each.
    /// </summary>
    private void SetTextPrice(string priceName, int price, string suffix = "")
    {
        string text = "$" + price;
        if (suffix != "") text += $" {suffix}";

        GameObject priceObj = prices.transform.Find(priceName).Find("Price").gameObject;
        priceObj.GetComponent<TMP_Text>().text = text;
    }

    private void SetPropertyNameText(string propertyName)
    {
        propertyNameText.text = propertyName;
    }

}
