/*
 * Central card UI reached through a static instance, with static methods forwarding to it so
 * callers need no reference. The server opens a card through an observers call that shows one
 * panel per property type on each client. StartTurn sends a targeted call that grants canClick to
 * the turn player's client. Button handlers check canClick locally, then call server methods that
 * charge the current turn player and update the stored property.
 */
using FishNet.Connection;
using FishNet.Object;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PropertyManagementUI : NetworkBehaviour
{
    /// <summary>
    /// Set in both Awake and OnStartClient; every static member dereferences it, so static calls
    /// need one of those to have run.
    /// </summary>
    private static PropertyManagementUI instance;

    [SerializeField] GameObject mainUiObject;
    [SerializeField] GameObject defaultPopupGameObject;

    [Header("Panels")]
    [SerializeField] ColorCardPanel colorCardPanel;
    [SerializeField] RailroadPanel railroadCardPanel;
    [SerializeField] UtilityPanel utilityCardPanel;
    [SerializeField] ChancePanel chanceCardPanel;
    [SerializeField] CommunityChestPanel communityChestCardPanel;

    public int currentPlayerId = -1;
    public bool canClick = false;
    PropertiesManager.CProperty currentProperty;

    /// <summary>
    /// Card header colors per property color; components range from 0 to 1, so RGB byte values are
    /// divided by 255.
    /// </summary>
    public static Dictionary<PropertiesManager.PropertyColor, Color> PropertyColors = new Dictionary<PropertiesManager.PropertyColor, Color>()
    {
        {PropertiesManager.PropertyColor.Green, new Color(0, 1, 0)},
        {PropertiesManager.PropertyColor.Orange, new Color(255/255f, 165/255f, 0)},
        {PropertiesManager.PropertyColor.LightBlue, new Color(173/255f, 216/255f, 1)},
        {PropertiesManager.PropertyColor.DarkBlue, new Color(0, 0, 1)},
        {PropertiesManager.PropertyColor.Brown, new Color(150/255f, 75/255f, 0)},
        {PropertiesManager.PropertyColor.Pink, new Color(255/255f, 165/255f, 203/255f)},
        {PropertiesManager.PropertyColor.Yellow, new Color(1, 1, 0)},
        {PropertiesManager.PropertyColor.Red, new Color(1, 0, 0)},
    };

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        instance = this;
    }

    [ObserversRpc]
    void OpenPropertyCardPanelObservers(PropertiesManager.CProperty property)
    {
        // Stored so the later buy handlers know which property the card shows.
        instance.currentProperty = property;

        instance.mainUiObject.SetActive(true);

        CardPanel panel;

        switch (property.propertyType)
        {
            case PropertiesManager.PropertyType.Color:
                panel = instance.colorCardPanel;
                break;
            case PropertiesManager.PropertyType.Railroad:
                panel = instance.railroadCardPanel;
                break;
            case PropertiesManager.PropertyType.CommunityChest:
                panel = instance.communityChestCardPanel;
                break;
            case PropertiesManager.PropertyType.Chance:
                panel = instance.chanceCardPanel;
                break;
            case PropertiesManager.PropertyType.Utility:
                panel = instance.utilityCardPanel;
                break;
            // Unlisted types fall back to the utility panel.
            default:
                panel = instance.utilityCardPanel;
                break;
        }

        // All five panels are hidden before the chosen one is enabled, so only one stays visible.
        instance.colorCardPanel.Disable();
        instance.railroadCardPanel.Disable();
        instance.communityChestCardPanel.Disable();
        instance.chanceCardPanel.Disable();
        instance.utilityCardPanel.Disable();

        panel.Enable();
    }

    public static void OpenPropertyCardPanel(PropertiesManager.CProperty property)
    {
        // Invoked on the server, this runs the observers call on each observing client.
        instance.OpenPropertyCardPanelObservers(property);
    }

    public static void StartTurn(Player player)
    {
        // Targets only the player's owning connection, so only that client gets canClick set.
        instance.SetCanClick(player.Owner, true);
    }

    public static void SetCanClickStatic(NetworkConnection conn, bool toggle)
    {
        instance.SetCanClick(conn, toggle);
    }

    [TargetRpc]
    public void SetCanClick(NetworkConnection conn, bool toggle)
    {
        canClick = toggle;
    }

    public static void Popup(string text, float length)
    {
        instance.defaultPopupGameObject.SetActive(true);
        instance.defaultPopupGameObject.GetComponentInChildren<TMP_Text>().text = text;

        // The coroutine runs on the instance and hides the popup after length seconds.
        instance.StartCoroutine(instance.PopupIEnumerator(length));
    }

    IEnumerator PopupIEnumerator(float length)
    {
        yield return new WaitForSeconds(length);

        defaultPopupGameObject.SetActive(false);
    }

    /// <summary>
    /// RequireOwnership false lets any client invoke this; it runs on the server and uses the
    /// server instance's stored property.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    void OnBuyHouseClickedServer()
    {
        var _info = currentProperty.propertyInfo as PropertiesManagerProperties.ColorPropertyInfo;

        // The charge goes to the current turn player, not necessarily the caller, and the house
        // count rises only when the purchase succeeds.
        bool buySuccessful = EconomyManager.MakePurchase(GameManager.GetCurrentTurnPlayerStatic(), _info.housePrice);

        Debug.Log("Purchase Attempt Successful? : " + buySuccessful);

        if (buySuccessful)
        {
            currentProperty.houses++;
        }
    }

    public void OnBuyHouseClicked()
    {
        // Client-side gate; canClick starts false and becomes true when SetCanClick(true) arrives.
        if (!canClick)
        {
            Debug.Log("Non-owner tried to buy house!");
            return;
        }

        OnBuyHouseClickedServer();
    }

    [ServerRpc(RequireOwnership = false)]
    void OnBuyPropertyClickedServer()
    {
        PropertiesManagerProperties.ColorPropertyInfo _info = currentProperty.propertyInfo as PropertiesManagerProperties.ColorPropertyInfo;

        bool buySuccessful = EconomyManager.MakePurchase(GameManager.GetCurrentTurnPlayerStatic(), _info.basePrice);

        Debug.Log("Purchase Attempt Successful? : " + buySuccessful);


        if(buySuccessful)
        {
            // On success the turn player becomes the owner, and the server's color panel switches
            // to the owned view.
            PropertiesManager.SetPropertyOwner(currentProperty, GameManager.GetCurrentTurnPlayerInt());
            colorCardPanel.EnableOwnedPanel(currentProperty.ownerServerId);
        }
    }

    public void OnBuyPropertyClicked()
    {
        if(!canClick)
        {
            Debug.Log("Non-owner tried to buy house!");
            return;
        }

        OnBuyPropertyClickedServer();
    }
        
    public void OnEndTurnClicked()
    {
        if (!canClick)
        {
            Debug.Log("Non-owner tried to end turn!");
            return;
        }

        // Ends the turn directly, with no server call made from this class.
        GameManager.EndTurnStatic();
    }

    public static void Disable()
    {
        // Hides the whole card UI, including whichever panel is active.
        instance.mainUiObject.SetActive(false);
    }

    void Update()
    {
        if (!canClick) { return; }
    }
}
