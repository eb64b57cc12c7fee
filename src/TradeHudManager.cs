/*
 * Drives a trade screen where a player is picked from a dropdown, properties and cash are chosen
 * for both sides, and the result goes out through NetworkedLocalUIEvents as a Trading.TradeOffer.
 * OnTradeClicked resets the draft, and OnPlayerSelected fixes the two players and fills both tile
 * panels. The property and money handlers then edit the draft lists and amounts, and
 * OnFinishOfferButtonClicked packages and sends them. Incoming offers arrive through the send
 * event and are drawn from the offer's own lists, while accept, decline and counter act on
 * _currentTradeOffer. Tiles are found by fixed child paths and by "ColumnPanel" names, so the UI
 * hierarchy is part of the contract.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TradeHudManager : MonoBehaviour
{
    /// <summary>
    /// When true, the player returned by GameManager2.GetCurrentPlayer is listed and selectable
    /// too; both OnTradeClicked and OnPlayerSelected check this flag.
    /// </summary>
    readonly bool ADD_LOCAL_PLAYER_TO_TRADE_LIST = true;

    [SerializeField] private GameObject tradeHudMainCanvas;

    [SerializeField] private GameObject yourPropertyInfoObject;
    [SerializeField] private GameObject otherPropertyInfoObject;

    [SerializeField] private GameObject withWhoPage;
    [SerializeField] private TMP_Dropdown withWhoDropdown;

    [SerializeField] private GameObject playerTradePage;

    /// <summary>
    /// Read once in Awake, before any panel is recolored; every panel reset paints tiles back to
    /// this color.
    /// </summary>
    private Color unselectedTileColor;


    // -------

    void Awake()
    {
        // Three GetChild steps reach the container of column panels, the fourth gives the first
        // column and the fifth its first tile, the same layout the populate methods walk.
        unselectedTileColor = yourPropertyInfoObject.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0)
            .GetChild(0).GetComponent<Image>().color;

        // Incoming offers open the receiving view, and an accept or decline closes the screen and
        // drops the current offer.
        NetworkedLocalUIEvents.SendTradeOfferEvent += OnTradeOfferReceived;
        NetworkedLocalUIEvents.AcceptTradeOfferEvent += OnTradeOfferFinished;
        NetworkedLocalUIEvents.DeclineTradeOfferEvent += OnTradeOfferFinished;
    }

    void OnDestroy()
    {
        NetworkedLocalUIEvents.SendTradeOfferEvent -= OnTradeOfferReceived;
        NetworkedLocalUIEvents.AcceptTradeOfferEvent -= OnTradeOfferFinished;
        NetworkedLocalUIEvents.DeclineTradeOfferEvent -= OnTradeOfferFinished;
    }

    public void OnTradeClicked()
    {
        EnableTradeManager();

        withWhoPage.SetActive(true);
        playerTradePage.SetActive(false);

        // New lists each time, because a sent offer holds these list instances directly; replacing
        // them leaves that offer's lists untouched.
        _currentPropertyTradeOfferProperties = new List<Property>();
        _currentPropertyTradeWantsProperties = new List<Property>();

        _currentPropertyTradeOfferMoney = 0;
        _currentPropertyTradeWantMoney = 0;
        yourMoneyAmount.text = otherMoneyAmount.text = "$" + 0;

        // The blank first option stands for no choice, and OnPlayerSelected returns early on an
        // empty name; players follow PlayerManager2.GetPlayers order.
        List<TMP_Dropdown.OptionData> optionDatas = new List<TMP_Dropdown.OptionData>()
        {
            new TMP_Dropdown.OptionData()
            {
                text = ""
            }
        };

        foreach (Player2 player in PlayerManager2.GetPlayers())
        {
            if (player == GameManager2.GetCurrentPlayer() && !ADD_LOCAL_PLAYER_TO_TRADE_LIST)
            {
                continue;
            }

            TMP_Dropdown.OptionData optionData = new TMP_Dropdown.OptionData()
            {
                text = player.steamDisplayName.Value
            };

            optionDatas.Add(optionData);
        }

        withWhoDropdown.options = optionDatas;
    }

    public void EnableTradeManager()
    {
        tradeHudMainCanvas.SetActive(true);
        // Hides the last card UI and sets PropertiesUI._isTrading while trading;
        // DisableTradeManager reverses both steps.
        CardPanelManager.DisableLastCardUIStatic();

        PropertiesUI._isTrading = true;
    }

    public void DisableTradeManager()
    {
        tradeHudMainCanvas.SetActive(false);
        CardPanelManager.EnableLastCardUIStatic();
        PropertiesUI._isTrading = false;
    }

    public void OnPlayerSelected(TMP_Dropdown change)
    {
        int selectedIndex = change.value;
        string selectedName = withWhoDropdown.options[selectedIndex].text;

        if (selectedName == "")
        {
            return;
        }

        Player2 selectedPlayer = null;
        // Players are matched by display name, so if two share a name the first in GetPlayers
        // order is chosen.
        foreach (Player2 player in PlayerManager2.GetPlayers())
        {
            if (player.steamDisplayName.Value == selectedName)
            {
                selectedPlayer = player;
                break;
            }
        }

        if (selectedPlayer == null)
        {
            return;
        }

        if (selectedPlayer == GameManager2.GetCurrentPlayer() && !ADD_LOCAL_PLAYER_TO_TRADE_LIST)
        {
            return;
        }

        // The sender is always the player GameManager2.GetCurrentPlayer returns, and the chosen
        // player is the one asked.
        _currentTradeOfferPlayer = GameManager2.GetCurrentPlayer();
        _currentTradeWantPlayer = selectedPlayer;

        PopulatePropertyIconsPanel(_currentTradeOfferPlayer, true);
        PopulatePropertyIconsPanel(_currentTradeWantPlayer);

        // Shows the sending controls and hides the receiving ones, then swaps from the player
        // picker to the trade page.
        sendingOfferGameObject.SetActive(true);
        receivingOfferGameObject.SetActive(false);

        withWhoPage.SetActive(false);
        playerTradePage.SetActive(true);
    }

    /// <summary>
    /// Repaints one panel from live ownership: every tile is reset to unselectedTileColor with its
    /// TradePropertiesPanelButton disabled, then each property whose ownerServerId equals the
    /// player's serverId is colored and re-enabled. isOfferPlayer selects yourPropertyInfoObject,
    /// otherwise otherPropertyInfoObject.
    /// </summary>
    void PopulatePropertyIconsPanel(Player2 player, bool isOfferPlayer = false)
    {
        GameObject objectToAffect = otherPropertyInfoObject;

        if (isOfferPlayer)
        {
            objectToAffect = yourPropertyInfoObject;
        }

        List<Property> properties = PropertiesManager2.GetProperties();

        Transform panels = objectToAffect.transform.GetChild(0).GetChild(0).GetChild(0);

        foreach (Transform panel in panels)
        {
            foreach (Transform button in panel)
            {
                button.GetComponent<Image>().color = unselectedTileColor;
                button.GetComponent<TradePropertiesPanelButton>().enabled = false;
            }
        }

        List<string> playerProperties = new List<string>();

        foreach (Property property in properties)
        {
            if (property.ownerServerId.Value == player.serverId.Value)
            {
                playerProperties.Add(property.transform.name);
            }
        }

        foreach (string propertyName in playerProperties)
        {
            // A property named "Railroad2" splits into type "Railroad" and number "2", selecting
            // child 2 of "RailroadColumnPanel"; only the last character is read as the index.
            string type = propertyName.Substring(0, (propertyName.Length - 1));
            string number = propertyName[propertyName.Length - 1].ToString();

            Transform selectedButton = panels
                .Find(type + "ColumnPanel")
                .GetChild(int.Parse(number));

            Color propertyColor;

            // Railroads paint black and utilities white; other types read the ColorProperty on the
            // same-named object under PropertiesGameObjectsContainer and map it through
            // ColorCardPanel2.ColorDict.
            if (type == "Railroad")
            {
                propertyColor = new Color(0, 0, 0);
            }
            else if (type == "Utility")
            {
                propertyColor = new Color(1, 1, 1);
            }
            else
            {
                GameObject propertyObject = GameManager2.PropertiesGameObjectsContainer.transform.Find(propertyName)
                    .gameObject;

                ColorProperty colorProperty = propertyObject.GetComponent<ColorProperty>();

                propertyColor = ColorCardPanel2.ColorDict[colorProperty.PropertyColor];
            }

            selectedButton.GetComponent<Image>().color = propertyColor;
            selectedButton.GetComponent<TradePropertiesPanelButton>().enabled = true;
        }
    }

    /// <summary>
    /// Paints tiles the same way as PopulatePropertyIconsPanel, but from an offer instead of
    /// ownership: isOfferPlayer shows OfferProperties and OfferMoney on your panel, otherwise
    /// WantProperties and WantMoney go on the other panel.
    /// </summary>
    void PopulatePropertyIconsPanelFromOffer(Trading.TradeOffer offer, bool isOfferPlayer)
    {
        GameObject objectToAffect = otherPropertyInfoObject;
        List<Property> properties = offer.WantProperties;
        int money = offer.WantMoney;

        if (isOfferPlayer)
        {
            objectToAffect = yourPropertyInfoObject;

            properties = offer.OfferProperties;
            money = offer.OfferMoney;
        }

        // The amount label is found by the names "MoneyObject" and "CurrentAmountText" under the
        // panel root.
        objectToAffect.transform.Find("MoneyObject")
            .Find("CurrentAmountText").gameObject.GetComponent<TMP_Text>().text = "$" + money;

        Transform panels = objectToAffect.transform.GetChild(0).GetChild(0).GetChild(0);

        foreach (Transform panel in panels)
        {
            foreach (Transform button in panel)
            {
                button.GetComponent<Image>().color = unselectedTileColor;
                button.GetComponent<TradePropertiesPanelButton>().enabled = false;
            }
        }

        List<string> playerProperties = new List<string>();

        foreach (Property property in properties)
        {
            playerProperties.Add(property.transform.name);
        }

        foreach (string propertyName in playerProperties)
        {
            string type = propertyName.Substring(0, (propertyName.Length - 1));
            string number = propertyName[propertyName.Length - 1].ToString();

            Transform selectedButton = panels
                .Find(type + "ColumnPanel")
                .GetChild(int.Parse(number));

            Color propertyColor;

            if (type == "Railroad")
            {
                propertyColor = new Color(0, 0, 0);
            }
            else if (type == "Utility")
            {
                propertyColor = new Color(1, 1, 1);
            }
            else
            {
                GameObject propertyObject = GameManager2.PropertiesGameObjectsContainer.transform.Find(propertyName)
                    .gameObject;

                ColorProperty colorProperty = propertyObject.GetComponent<ColorProperty>();

                propertyColor = ColorCardPanel2.ColorDict[colorProperty.PropertyColor];
            }

            selectedButton.GetComponent<Image>().color = propertyColor;
            selectedButton.GetComponent<TradePropertiesPanelButton>().enabled = true;
        }
    }

    /// <summary>
    /// Toggles one property in the draft, editing the offered list when isSelf is true and the
    /// wanted list otherwise. The button's sibling index and its parent's name rebuild the property
    /// name, and the tile's alpha marks the state: 0.2 when selected, 1 when not.
    /// </summary>
    void OnPropertyButtonClickedTrade(bool isSelf, Button button)
    {
        Debug.Log("Property button clicked!");

        List<Property> properties =
            isSelf ? _currentPropertyTradeOfferProperties : _currentPropertyTradeWantsProperties;

        Player2 selectedPlayer = isSelf ? GameManager2.GetCurrentPlayer() : _currentTradeWantPlayer;

        int index = 0;

        // Finds the button's position among its siblings by name; with duplicate names the last
        // match wins, and the index stays 0 if none matches.
        for (int i = 0; i < button.transform.parent.childCount; i++)
        {
            if (button.transform.parent.GetChild(i).name == button.transform.name)
            {
                index = i;
            }
        }

        // For the third tile in "RailroadColumnPanel" this gives "Railroad" plus index 2, so
        // "Railroad2" is looked up under PropertiesGameObjectsContainer.
        string fullName = button.transform.parent.name;
        fullName = fullName.Replace("ColumnPanel", "");

        Property property = GameManager2.PropertiesGameObjectsContainer.transform
            .Find((fullName + index.ToString()))
            .gameObject.GetComponent<Property>();

        // A second click on a selected tile removes it and restores full opacity, so the list
        // never holds a property twice.
        if (properties.Contains(property))
        {
            properties.Remove(property);

            Color color = button.GetComponent<Image>().color;
            color.a = 1;
            button.GetComponent<Image>().color = color;

            return;
        }

        properties.Add(property);

        Color c = button.GetComponent<Image>().color;
        c.a = .2f;
        button.GetComponent<Image>().color = c;
    }

    public void OnPropertyButtonClickedTradeSelf(Button button)
    {
        OnPropertyButtonClickedTrade(true, button);
    }

    public void OnPropertyButtonClickedTradeOther(Button button)
    {
        OnPropertyButtonClickedTrade(false, button);
    }

    /// <summary>
    /// Builds the offer from the draft fields; the offer receives the same list instances, not
    /// copies.
    /// </summary>
    public void OnFinishOfferButtonClicked()
    {
        Trading.TradeOffer offer = new Trading.TradeOffer()
        {
            WantMoney = _currentPropertyTradeWantMoney,
            WantProperties = _currentPropertyTradeWantsProperties,
            OfferMoney = _currentPropertyTradeOfferMoney,
            OfferProperties = _currentPropertyTradeOfferProperties,
            sendPlayer = _currentTradeOfferPlayer,
            receivePlayer = _currentTradeWantPlayer
        };

        // In a chain of counter-offers the first offer's playerToReturnToWhenFinished is carried
        // over, while a fresh offer sets it to the sender.
        if (_currentTradeOffer != null)
        {
            offer.playerToReturnToWhenFinished = _currentTradeOffer.playerToReturnToWhenFinished;
        }
        else
        {
            offer.playerToReturnToWhenFinished = offer.sendPlayer;
        }

        // Stored before sending so that a later counter, accept or decline can read it.
        _currentTradeOffer = offer;

        NetworkedLocalUIEvents.SendTradeOffer(offer);

        DisableTradeManager();

        Debug.Log("Sent!");
    }

    public void OnAcceptOfferButtonClicked()
    {
        // The offer is raised before _currentTradeOffer is cleared, because the event call needs
        // it.
        NetworkedLocalUIEvents.AcceptTradeOffer(_currentTradeOffer);
        DisableTradeManager();
        _currentTradeOffer = null;
    }

    public void OnDeclineOfferButtonClicked()
    {
        NetworkedLocalUIEvents.DeclineTradeOffer(_currentTradeOffer);
        DisableTradeManager();
        _currentTradeOffer = null;
    }

    /// <summary>
    /// Swaps the sides for a counter: the receiver becomes the sender of a fresh draft, so the original
    /// sender's properties fill the other panel and the receiver's fill your panel, both from current
    /// ownership rather than from the offer.
    /// </summary>
    public void OnCounterOfferButtonClicked()
    {
        sendingOfferGameObject.SetActive(true);
        receivingOfferGameObject.SetActive(false);

        _currentTradeOfferPlayer = _currentTradeOffer.receivePlayer;
        _currentTradeWantPlayer = _currentTradeOffer.sendPlayer;
        _currentPropertyTradeOfferProperties = new List<Property>();
        _currentPropertyTradeWantsProperties = new List<Property>();
        _currentPropertyTradeOfferMoney = 0;
        _currentPropertyTradeWantMoney = 0;
        yourMoneyAmount.text = otherMoneyAmount.text = "$" + 0;

        PopulatePropertyIconsPanel(_currentTradeWantPlayer);
        PopulatePropertyIconsPanel(_currentTradeOfferPlayer, true);
    }

    /// <summary>
    /// Runs for both AcceptTradeOfferEvent and DeclineTradeOfferEvent; the offer argument is not
    /// read.
    /// </summary>
    public void OnTradeOfferFinished(Trading.TradeOffer offer)
    {
        _currentTradeOffer = null;
        DisableTradeManager();
    }

    /// <summary>
    /// The offer being shown or last sent; it is null after accept, decline or a finished-trade
    /// event.
    /// </summary>
    private Trading.TradeOffer _currentTradeOffer;

    [SerializeField] private TMP_Text yourMoneyAmount;
    [SerializeField] private TMP_Text otherMoneyAmount;

    private List<Property> _currentPropertyTradeOfferProperties;
    private List<Property> _currentPropertyTradeWantsProperties;

    private int _currentPropertyTradeOfferMoney;
    private int _currentPropertyTradeWantMoney;

    private Player2 _currentTradeOfferPlayer;
    private Player2 _currentTradeWantPlayer;

    [SerializeField] private GameObject sendingOfferGameObject;
    [SerializeField] private GameObject receivingOfferGameObject;

    /// <summary>
    /// Adds amnt to one side's cash and clamps the total between 0 and that player's current money.
    /// Example: 80 offered plus OnRemove100 gives -20, clamped to 0; if the other player holds 250,
    /// wanting 200 plus OnAdd100 gives 300, clamped to 250. Both players must already be set by
    /// OnPlayerSelected.
    /// </summary>
    void OnAddMoney(bool isWant, int amnt)
    {
        if (isWant)
        {
            _currentPropertyTradeWantMoney += amnt;
            _currentPropertyTradeWantMoney = Mathf.Clamp(_currentPropertyTradeWantMoney, 0,
                _currentTradeWantPlayer.money.Value);

            otherMoneyAmount.text = "$" + _currentPropertyTradeWantMoney;
        }
        else
        {
            _currentPropertyTradeOfferMoney += amnt;
            _currentPropertyTradeOfferMoney =
                Mathf.Clamp(_currentPropertyTradeOfferMoney, 0, _currentTradeOfferPlayer.money.Value);

            yourMoneyAmount.text = "$" + _currentPropertyTradeOfferMoney;
        }
    }

    /// <summary>
    /// Shows the receiving controls and paints both panels from the offer, then opens the canvas.
    /// </summary>
    void OnTradeOfferReceived(Trading.TradeOffer offer)
    {
        _currentTradeOffer = offer;

        sendingOfferGameObject.SetActive(false);
        receivingOfferGameObject.SetActive(true);

        PopulatePropertyIconsPanelFromOffer(offer, true);
        PopulatePropertyIconsPanelFromOffer(offer, false);

        EnableTradeManager();
    }

    /// <summary>
    /// Button hooks where isWant true edits the requested cash and false edits the offered cash.
    /// </summary>
    public void OnAdd1(bool isWant) => OnAddMoney(isWant, 1);

    public void OnAdd10(bool isWant) => OnAddMoney(isWant, 10);

    public void OnAdd100(bool isWant) => OnAddMoney(isWant, 100);

    public void OnRemove1(bool isWant) => OnAddMoney(isWant, -1);

    public void OnRemove10(bool isWant) => OnAddMoney(isWant, -10);

    public void OnRemove100(bool isWant) => OnAddMoney(isWant, -100);
}
