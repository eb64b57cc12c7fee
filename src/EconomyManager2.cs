/*
 * Handles player money on the server. Static entry points forward to one stored instance, which
 * runs each change as a server RPC that any client may call. Purchases and payments check the
 * amount and the balance, then update networked money and ownership values. They then report
 * success or failure to the buyer's connection and notify GameManager2. Rent charging uses the
 * payment path, so a charge announces the debt to all players and then moves the rent from the
 * renter to the owner.
 */
using FishNet.Object;
using UnityEngine;

public class EconomyManager2 : NetworkBehaviour
{
    /// <summary>
    /// Set in Awake. Every static method uses it, so none may be called before an instance has
    /// woken.
    /// </summary>
    private static EconomyManager2 instance;

    public override void Awake()
    {
        instance = this;
    }

    public static void ChargePlayerBasedOnProperty(Player2 player, Property property, bool ownerOwnsSet)
    {
        instance.ChargePlayerBasedOnPropertyServer(player, property, ownerOwnsSet);
    }

    [ServerRpc(RequireOwnership = false)]
    private void ChargePlayerBasedOnPropertyServer(Player2 player, Property property, bool ownerOwnsSet)
    {
        string playerName = player.steamDisplayName.ToString();
        int rent = PropertiesManager2.GetPropertyRentPrice(property);
        // The popup goes to all players before the transfer is attempted, so it appears even if
        // the renter cannot pay.
        NetworkedLocalUIEvents.InvokeSpawnPopupEventAllPlayers(playerName + " Owes " + PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value).steamDisplayName + " " + rent, 3f);
        AttemptMakePlayerPaymentServer(player, PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value), rent);
    }

    public static void AddMoney(Player2 player, int amnt)
    {
        instance.AddMoneyServer(player, amnt);
    }

    [ServerRpc(RequireOwnership = false)]
    private void AddMoneyServer(Player2 player, int amnt)
    {
        // There is no balance or sign check here, so a negative amount lowers the balance.
        player.money.Value += amnt;
    }

    public static void AttemptMakePurchase(Player2 player, int amount)
    {
        instance.AttemptMakePurchaseServer(player, amount);
    }

    [ServerRpc(RequireOwnership = false)]
    public void AttemptMakePurchaseServer(Player2 player, int amount)
    {
        // Rejects negative amounts and shortfalls. For example, with money 100, an amount of 150
        // fails and nothing is deducted, while an amount of 100 succeeds and leaves 0.
        if (amount < 0 || player.money.Value < amount)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, false);
            return;
        }
        player.money.Value -= amount;
        NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, true);
    }

    public static void AttemptHousePurchase(Player2 player, string propertyType, int propertyNumber)
    {
        instance.AttemptHousePurchaseServer(player, propertyType, propertyNumber);
    }

    [ServerRpc(RequireOwnership = false)]
    private void AttemptHousePurchaseServer(Player2 player, string propertyType, int propertyNumber)
    {
        ColorProperty property = PropertiesManager2.PropertiesDictionary[propertyType][propertyNumber] as ColorProperty;
        int housePrice = property.housePrice;
        // Checks run in order: ownership, then funds, then the house cap. A wrong owner is only
        // logged, and no result is sent to the client.
        if (property.ownerServerId.Value != player.serverId.Value)
        {
            Debug.Log("Incorrect player tried to purchase a house! Owner: " + property.ownerServerId.Value + " Purchaser: " + player.serverId.Value);
            return;
        }
        if (player.money.Value < housePrice)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, false);
            return;
        }
        // A property that already holds 5 houses is refused even when the player has enough money.
        if (property.houses.Value == 5)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, false);
            return;
        }
        player.money.Value -= housePrice;
        property.AddHouseServer();
        NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, true);
    }

    public static void AttemptMakePropertyPurchase(Player2 player, string propertyType, int propertyNumber)
    {
        instance.AttemptMakePropertyPurchaseServer(player, propertyType, propertyNumber);
    }

    [ServerRpc(RequireOwnership = false)]
    private void AttemptMakePropertyPurchaseServer(Player2 player, string propertyType, int propertyNumber)
    {
        Property property = PropertiesManager2.PropertiesDictionary[propertyType][propertyNumber];
        int price = PropertiesManager2.GetPropertyBasePrice(property, 0);
        if (player.money.Value < price)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, false);
            return;
        }
        player.money.Value -= price;
        // Ownership is assigned before GameManager2 and the UI ownership event are told about the
        // purchase.
        property.ownerServerId.Value = player.serverId.Value;
        GameManager2.HandlePropertyPurchased(property);
        NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, true);
        NetworkedLocalUIEvents.InvokePlayerPropertyOwnershipEvent(player, property);
    }

    public static void AttemptMakePropertyPurchaseAuction(Player2 player, int amount, string propertyType, int propertyNumber)
    {
        instance.AttemptMakePropertyPurchaseAuctionServer(player, amount, propertyType, propertyNumber);
    }

    [ServerRpc(RequireOwnership = false)]
    private void AttemptMakePropertyPurchaseAuctionServer(Player2 player, int amount, string propertyType, int propertyNumber)
    {
        Property property = PropertiesManager2.PropertiesDictionary[propertyType][propertyNumber];
        // Same check as a plain purchase, but against the bid amount rather than the property's
        // base price.
        if (amount < 0 || player.money.Value < amount)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, false);
            return;
        }
        player.money.Value -= amount;
        property.ownerServerId.Value = player.serverId.Value;
        GameManager2.HandlePropertyPurchased(property);
        NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(player.Owner, true);
        NetworkedLocalUIEvents.InvokePlayerPropertyOwnershipEvent(player, property);
    }

    public static void AttemptMakePlayerPayment(Player2 fromPlayer, Player2 toPlayer, int amnt)
    {
        instance.AttemptMakePlayerPaymentServer(fromPlayer, toPlayer, amnt);
    }

    [ServerRpc(RequireOwnership = false)]
    private void AttemptMakePlayerPaymentServer(Player2 fromPlayer, Player2 toPlayer, int amnt)
    {
        // Zero passes the check. For example, with payer 200, payee 50 and amount 30, the payer
        // ends at 170 and the payee at 80, and then GameManager2.HandleOwedPurchaseMade runs for
        // the payer.
        if (amnt < 0 || fromPlayer.money.Value < amnt)
        {
            NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(fromPlayer.Owner, false);
            return;
        }
        fromPlayer.money.Value -= amnt;
        toPlayer.money.Value += amnt;
        GameManager2.HandleOwedPurchaseMade(fromPlayer);
        NetworkedLocalUIEvents.InvokeHandleAttemptPurchaseEvent(fromPlayer.Owner, true);
    }
}
