/*
 * Handles player money on the server, spending a buyer's balance or moving money from one player
 * to another, and reports each change only to the affected owners' clients through target RPCs.
 * Clients start a purchase through MakePurchaseClient, which reaches the server by RPC. Negative
 * amounts and amounts above the balance are refused, and a refused ForceChargePlayer transfers
 * nothing.
 */
using System;
using FishNet.Object;
using UnityEngine;

public class EconomyManager : NetworkBehaviour
{
    static EconomyManager instance;

    public static Action<int> MoneyAddedEvent;
    public static Action<int> MoneyRemovedEvent;
    
    private void Awake()
    {
        instance = this;
    }

    public static void MakePurchaseClient(Player player, int amount)
    {
        instance.MakePurchaseServer(player, amount);
    }

    [ServerRpc(RequireOwnership=false)]
    void MakePurchaseServer(Player player, int amount)
    {
        // The success flag is discarded, so the requesting client gets no answer on failure.
        MakePurchase(player, amount);
    }
    
    public static bool MakePurchase(Player player, int amount)
    {
        if (amount < 0 || player._money.Value < amount)
        {
            return false;
        }
        
        player._money.Value -= amount;
        
        instance.InvokeMoneyRemovedEvent(player.Owner, amount);

        return true;
    }

    public static void ForceChargePlayer(Player chargedPlayer, Player ownerPlayer, int amount)
    {
        if (amount < 0 || chargedPlayer._money.Value < amount) { return; }
        
        chargedPlayer._money.Value -= amount;
        ownerPlayer._money.Value += amount;
        
        instance.InvokeMoneyAddedEvent(ownerPlayer.Owner, amount);
        instance.InvokeMoneyRemovedEvent(chargedPlayer.Owner, amount);
    }

    [TargetRpc]
    void InvokeMoneyAddedEvent(FishNet.Connection.NetworkConnection conn, int amount)
    {
        // Runs on the target client, where local listeners receive the amount.
        MoneyAddedEvent?.Invoke(amount);
    }
    
    [TargetRpc]
    void InvokeMoneyRemovedEvent(FishNet.Connection.NetworkConnection conn, int amount)
    {
        MoneyRemovedEvent?.Invoke(amount);
    }
}
