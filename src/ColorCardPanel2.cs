/*
 * Card panel for color-group properties that fills in prices, the color band and button labels
 * from a ColorProperty. Populate derives the group name and number from the property's transform
 * name and writes them onto the property, where other panels read PropertyColor. A subscription to
 * the house count keeps the owned view's house label current.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ColorCardPanel2 : MarketCardPanel2
{
    /// <summary>
    /// Keyed by the group name that Populate derives from the transform name; looking up a name
    /// missing here throws.
    /// </summary>
    public static Dictionary<string, Color> ColorDict = new Dictionary<string, Color>()
    {
        { "Brown", new Color(0.890f, 0.730f, 0.560f) },
        { "LightBlue", new Color(0.780f, 0.790f, 0.880f) },
        { "Pink", new Color(1, 0, 1f) },
        { "Orange", new Color(1f, 0.63f, 0) },
        { "Red", Color.red },
        { "Yellow", Color.yellow },
        { "Green", Color.green },
        { "DarkBlue", Color.blue },
    };
    [SerializeField]
    private GameObject pricesContainer;

    [SerializeField]
    private GameObject colorPanel;

    public override void Setup(Property _property)
    {
        base.Setup(_property);
        SetupColor();
    }

    /// <summary>
    /// Switches between the house controls and a plain owned note, depending on whether the full
    /// set is held.
    /// </summary>
    public override void SetOwned(bool hasSet)
    {
        base.SetOwned(hasSet);
        ownedObject.transform.Find("HasSet").gameObject.SetActive(hasSet);
        ownedObject.transform.Find("NoSet").gameObject.SetActive(!hasSet);
        if (property.propertyType == "Color" && hasSet)
        {
            UpdateHousesText();
        }
        
    }


    private void SetupColor()
    {
        var property = this.property as ColorProperty;
        Populate(property);
        // Keeps the house count text updated as the networked value changes.
        property.houses.OnChange += OnHousesValueChanged;
    }

    private void SetPriceText(string objectName, int price, string suffix="")
    {
        pricesContainer.transform.Find(objectName).Find("Price").GetComponent<TMP_Text>().text = "$" + price.ToString()+suffix;
    }

    void UpdateHousesText()
    {
        var property = this.property as ColorProperty;
        ownedObject.transform.Find("HasSet").Find("Houses").gameObject.GetComponent<TMP_Text>().text = "Houses: " + property.houses.Value.ToString();
    }

    void OnHousesValueChanged(int prev, int next, bool fromServer)
    {
        UpdateHousesText();
    }


    public void Populate(Property _property)
    {
        var _colorProperty = _property as ColorProperty;

        var prices = _colorProperty.playerLandedPricePerHouse;
        string propertyNameAndNumber = _colorProperty.transform.name;
        // Only the final character is read as the number, so names end in a single digit. Example:
        // "Orange2" gives group "Orange" and number 2.
        int propertyNumber = int.Parse(propertyNameAndNumber[propertyNameAndNumber.Length - 1].ToString());
        propertyNameAndNumber = propertyNameAndNumber.Substring(0, propertyNameAndNumber.Length - 1);

        _colorProperty.PropertyColor = propertyNameAndNumber;
        _colorProperty.PropertyNumber = propertyNumber;
        colorPanel.GetComponent<Image>().color = ColorDict[_colorProperty.PropertyColor];
        colorPanel.GetComponentInChildren<TMP_Text>().text = _colorProperty.displayName;
        unownedObject.transform.Find("BuyPropertyButton").gameObject.GetComponentInChildren<TMP_Text>().text = "Buy (" + "$" + _colorProperty.basePrice.ToString() + ")";
        ownedObject.transform.Find("HasSet").Find("BuyHouseButton").GetComponentInChildren<TMP_Text>().text = "-$" + _colorProperty.housePrice.ToString();
        ownedObject.transform.Find("HasSet").Find("SellHouseButton").GetComponentInChildren<TMP_Text>().text = "+$" + _colorProperty.housePrice.ToString();
        ownedObject.transform.Find("NoSet").GetComponentInChildren<TMP_Text>().text = "Owned by you";

        // Indexes 0 to 3 fill House_0 through House_3 and index 4 fills Hotel_0, so the array
        // needs at least five entries.
        SetPriceText("House_0", prices[0]);
        SetPriceText("House_1", prices[1]);
        SetPriceText("House_2", prices[2]);
        SetPriceText("House_3", prices[3]);
        SetPriceText("Hotel_0", prices[4]);
        SetPriceText("House_Price", _colorProperty.housePrice, " each");
        SetPriceText("Hotel_Price", _colorProperty.housePrice, " each");
        // The mortgage is shown as 80% of the base price, rounded: a base of 200 shows $160.
        SetPriceText("Mortgage_Price", Mathf.RoundToInt(_colorProperty.basePrice*0.8f));
        SetPriceText("Rent", _colorProperty.playerLandedPrice);
        SetPriceText("RentWithSet", _colorProperty.playerLandedPriceSet);

    }
}
