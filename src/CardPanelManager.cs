/*
 * Builds one card panel per child of propertiesContainerTransform, cloning a prefab chosen by the
 * property's type, and shows at most one of those panels at a time. StartTurn opens the panel for
 * the spot the player landed on. During a turn the arrow keys step to neighbouring spots, and
 * EndTurn hides everything. currentSpotPanel records which panel is shown, so the old panel can be
 * disabled before a new one is enabled. A static instance lets other code reach the panels and
 * re-show or hide the last one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FishNet;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using FishNet.Connection;
using FishNet.Managing.Scened;
using TMPro;

public class CardPanelManager : MonoBehaviour
{
    [SerializeField]
    Transform panelsContainerTransform;
    [SerializeField]
    GameObject CardsGameObject;
    [SerializeField]
    GameObject CardPanelsGameObject;
    [SerializeField]
    GameObject ChangePropertyButtons;

    PropertiesUI propertiesUi;
    /// <summary>
    /// Maps each Property.propertyType string to the panel prefab cloned for it; several types
    /// share the default panel.
    /// </summary>
    Dictionary<string, GameObject> cardPanelTemplatesDictionary;
    List<CardPanel2> cardPanels = new List<CardPanel2>();

    [SerializeField]
    Transform propertiesContainerTransform;

    /// <summary>
    /// Index of the panel now or last shown, or -1 before any has been shown; the
    /// Disable/EnableLastCardUI methods do nothing while it is -1.
    /// </summary>
    int currentSpotPanel = -1;

    bool _isTurn;

    /// <summary>
    /// Set in Awake; the static helpers throw a NullReferenceException if called before any
    /// CardPanelManager has woken.
    /// </summary>
    static CardPanelManager instance;

    void Awake() {
        // PropertiesUI must be on the same GameObject, because its prefab fields fill the template
        // map below.
        propertiesUi = GetComponent<PropertiesUI>();
        cardPanelTemplatesDictionary = new Dictionary<string, GameObject>() {
            { "GoToJail", propertiesUi.defaultCardPanel },
            { "Jail", propertiesUi.defaultCardPanel },
            { "Go", propertiesUi.defaultCardPanel },
            { "FreeParking", propertiesUi.defaultCardPanel },
            { "Chance", propertiesUi.chancePanel },
            { "CommunityChest", propertiesUi.communityChestPanel },
            { "Color", propertiesUi.colorCardPanel },
            { "Railroad", propertiesUi.railroadPanel },
            { "Utility", propertiesUi.utilityPanel },
            { "Tax", propertiesUi.defaultCardPanel },
        };

        InitializeCardPanels();

        instance = this;
    }

    void InitializeCardPanels() {
        for (int i = 0; i < propertiesContainerTransform.childCount; i++) {
            Transform child = propertiesContainerTransform.GetChild(i);
            Property prop = child.GetComponent<Property>();
            // The panel's index in cardPanels equals the property's child index, so one spot
            // number picks both; a propertyType missing from the map throws KeyNotFoundException.
            CardPanel2 cardPanel = Instantiate(cardPanelTemplatesDictionary[prop.propertyType], panelsContainerTransform).GetComponent<CardPanel2>();
            cardPanel.propertiesContainerTransform = child;
            cardPanel.Setup(prop);
            cardPanel.Disable();
            Debug.Log("Set up " + child.name);
            Debug.Log(prop.propertyType);
            this.cardPanels.Insert(i, cardPanel);
        }
    }

    public void StartTurn(int spot) {
        _isTurn = true;

        EnableCardUIFromSpot(spot, playerLanded: true);
    }

    public static CardPanel2 GetCardPanelFromSpot(int spot) {
        return instance.cardPanels[spot];
    }

    public void EnableCardUIFromSpot(int spot, bool playerLanded = false) {
        CardsGameObject.SetActive(true);
        CardPanelsGameObject.SetActive(true);
        panelsContainerTransform.gameObject.SetActive(true);

        // The Property check reads GameManager2's container, while the panel comes from
        // cardPanels, and both use the same spot index.
        Transform spotTransform = GameManager2.PropertiesGameObjectsContainer.transform.GetChild(spot);

        if (!spotTransform.TryGetComponent<Property>(out Property prop)) {
            Debug.Log("couldnt find property " + spotTransform.ToString());
            // On a missing Property the containers stay active and the previously shown panel is
            // left as it is.
            return;
        }

        DisableLastCardUI();

        currentSpotPanel = spot;

        EnableCardPanel(spot, playerLanded);
    }

    void EnableCardPanel(int spot, bool playerLanded = false) {
        int ownerServerId = cardPanels[spot].property.ownerServerId.Value;
        bool isOwned = ownerServerId != -1;
        // Example: owner 3 with current player 3 gives owned and owner, owner 3 with player 1
        // gives owned only, and owner -1 makes both false.
        bool isOwner = isOwned && ownerServerId == GameManager2.GetCurrentPlayer().serverId.Value;

        cardPanels[spot].Enable(isOwned, isOwner, playerLanded);
    }

    public void DisableLastCardUI() {
        if (currentSpotPanel != -1) {
            cardPanels[currentSpotPanel].Disable();
        }
    }
    void EnableLastCardUI() {
        if (currentSpotPanel != -1) {
            EnableCardPanel(currentSpotPanel);
        }
    }
    public static void DisableLastCardUIStatic() {
        instance.DisableLastCardUI();
    }
    public static void EnableLastCardUIStatic() {
        instance.EnableLastCardUI();
    }

    public void IncrementCardSpot() {
        int newSpot = currentSpotPanel + 1;
        // Stepping past index 39 wraps back to 0, so cardPanels must hold at least 40 panels.
        if (newSpot == 40) {
            newSpot = 0;
        }
        EnableCardUIFromSpot(newSpot);
    }
    public void DecrementCardSpot() {
        int newSpot = currentSpotPanel - 1;
        // Stepping left of spot 0 wraps to 39.
        if (newSpot == -1) {
            newSpot = 39;
        }
        EnableCardUIFromSpot(newSpot);
    }

    void UpdateIncrementDecrementInputs() {
        // Arrow-key browsing works only between StartTurn and EndTurn.
        if (!_isTurn) {
            return;
        }
        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            IncrementCardSpot();
        } else if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            DecrementCardSpot();
        }
    }

    public void EndTurn() {
        _isTurn = false;

        // currentSpotPanel keeps its value here, so EnableLastCardUIStatic can re-enable the same
        // panel later.
        DisableLastCardUI();

        panelsContainerTransform.gameObject.SetActive(false);
        CardPanelsGameObject.SetActive(false);
        CardsGameObject.SetActive(false);
    }

    void Update() {
        UpdateIncrementDecrementInputs();
    }
}
