/*
 * Relays UI and game events between clients and the server over FishNet, using one scene instance
 * of a NetworkBehaviour. Each static wrapper forwards to an RPC on that instance. Most go client →
 * ServerRpc → TargetRpc or ObserversRpc, so the matching static Action is raised on the right
 * peer. Roll, force-roll and end-turn requests stop at the server and raise their events there.
 * The trade calls route an offer to the recipient's client, and then route the answer back to the
 * sender's client.
 */
using System;
using FishNet.Object;
using UnityEngine;
using FishNet.Connection;
using static Trading;

public class NetworkedLocalUIEvents : NetworkBehaviour
{
    /// <summary>
    /// Local subscribers hook these. Each one is raised only on the peer where the final RPC body
    /// runs, and with no subscribers the `?.Invoke` calls do nothing.
    /// </summary>
    public static Action EnableRollEvent;
    public static Action EnableWaitForEndTurnEvent;
    public static Action<int> EnablePropertyCardFromPropertySpotEvent;
    public static Action<bool> HandleAttemptPurchaseEvent;
    public static Action<string, float> SpawnPopupEvent;
    public static Action<Player2, Property> PlayerPropertyOwnershipEvent;
    public static Action<float> HandleRollEvent;
    public static Action HandleEndTurnEvent;
    public static Action<int> HandleForceRollEvent;
    public static Action<TradeOffer> SendTradeOfferEvent;
    public static Action<TradeOffer> AcceptTradeOfferEvent;
    public static Action<TradeOffer> DeclineTradeOfferEvent;

    
    /// <summary>
    /// Set in Awake and dereferenced by every static wrapper. A call before any Awake throws
    /// NullReferenceException, and with several instances the last one to wake wins.
    /// </summary>
    static NetworkedLocalUIEvents instance;


    public override void Awake()
    {
        instance = this;
    }

    public static void InvokeSpawnPopupEventAllPlayers(string txt, float length)
    {
        instance.InvokeSpawnPopupEventServer(txt, length);
    }

    /// <summary>
    /// RequireOwnership = false lets any client call this, not just the owner of this object.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    void InvokeSpawnPopupEventServer(string txt, float length)
    {
        InvokeSpawnPopupEventObservers(txt,length);
    }


    /// <summary>
    /// Runs on every observing client, so each one shows the popup.
    /// </summary>
    [ObserversRpc]
    void InvokeSpawnPopupEventObservers(string txt, float length)
    {
        SpawnPopupEvent?.Invoke(txt,length);
    }

    public static void InvokeEnableRollEvent(NetworkConnection conn)
    {
        instance.InvokeEnableRollEventServer(conn);
    }


    /// <summary>
    /// The target connection travels to the server as an argument so the server can aim the
    /// TargetRpc back at it.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    void InvokeEnableRollEventServer(NetworkConnection conn)
    {
        InvokeEnableRollEventTarget(conn);
    }

    /// <summary>
    /// FishNet uses the first NetworkConnection parameter to pick the single client that runs this
    /// body.
    /// </summary>
    [TargetRpc]
    
    void InvokeEnableRollEventTarget(NetworkConnection conn)
    {
        EnableRollEvent?.Invoke();
    }

    public static void InvokeHandleRollEvent(float rollButtonHeldForce)
    {
        instance.InvokeHandleRollEventServer(rollButtonHeldForce);
    }

    /// <summary>
    /// HandleRollEvent fires on the server process, so its subscribers must be server-side game
    /// logic.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void InvokeHandleRollEventServer(float rollButtonHeldForce)
    {
        HandleRollEvent?.Invoke(rollButtonHeldForce);
    }

    public static void InvokeHandleForceRollEvent(int amnt)
    {
        instance.InvokeHandleForceRollEventServer(amnt);
    }

    [ServerRpc(RequireOwnership = false)]
    public void InvokeHandleForceRollEventServer(int amnt)
    {
        HandleForceRollEvent?.Invoke(amnt);
    }

    public static void InvokeEnablePropertyCardFromPropertySpot(NetworkConnection conn, int spot)
    {
        instance.InvokeEnablePropertyCardFromPropertySpotServer(conn, spot);
    }

    [ServerRpc(RequireOwnership = false)]
    public void InvokeEnablePropertyCardFromPropertySpotServer(NetworkConnection conn, int spot)
    {
       InvokeEnablePropertyCardFromPropertySpotTarget(conn, spot);
    }

    [TargetRpc]
    void InvokeEnablePropertyCardFromPropertySpotTarget(NetworkConnection conn, int spot)
    {
        EnablePropertyCardFromPropertySpotEvent?.Invoke(spot);
    }

    /// <summary>
    /// There is no ServerRpc hop here, so this must be called where a TargetRpc can be sent, which
    /// in FishNet is the server.
    /// </summary>
    public static void InvokeWaitForEndTurnEvent(NetworkConnection conn)
    {
        instance.InvokeWaitForEndTurnEventTarget(conn);
    }

    [TargetRpc]
    void InvokeWaitForEndTurnEventTarget(NetworkConnection conn)
    {
        EnableWaitForEndTurnEvent?.Invoke();
    }

    public static void InvokeHandleEndTurnEvent()
    {
        instance.InvokeHandleEndTurnEventServer();
    }

    [ServerRpc(RequireOwnership = false)]
    public void InvokeHandleEndTurnEventServer()
    {
        HandleEndTurnEvent?.Invoke();
    }

    /// <summary>
    /// Like InvokeWaitForEndTurnEvent, this goes straight to a TargetRpc, so the purchase result is
    /// expected to be sent from the server.
    /// </summary>
    public static void InvokeHandleAttemptPurchaseEvent(NetworkConnection conn, bool result)
    {
        instance.InvokeHandleAttemptPurchaseEventTarget(conn, result);
    }

    [TargetRpc]
    void InvokeHandleAttemptPurchaseEventTarget(NetworkConnection conn, bool result)
    {
        HandleAttemptPurchaseEvent?.Invoke(result);
    }

    public static void InvokePlayerPropertyOwnershipEvent(Player2 player, Property property)
    {
        instance.InvokePlayerPropertyOwnershipEventServer(player, property);
    }

    [ServerRpc(RequireOwnership = false)]
    void InvokePlayerPropertyOwnershipEventServer(Player2 player, Property property)
    {
        // The server rebroadcasts the ownership change so every observer raises
        // PlayerPropertyOwnershipEvent.
        InvokePlayerPropertyOwnershipEventObserver(player, property);
    }

    [ObserversRpc]
    void InvokePlayerPropertyOwnershipEventObserver(Player2 player, Property property)
    {
        PlayerPropertyOwnershipEvent?.Invoke(player, property);
    }


    public static void SendTradeOffer(TradeOffer offer)
    {
        instance.SendTradeOfferServer(offer);
    }
    [ServerRpc(RequireOwnership =false)]
    void SendTradeOfferServer(TradeOffer offer)
    {
        // The server resolves the recipient's connection from offer.receivePlayer.Owner, so only
        // that player's client sees the offer.
        InvokeSendTradeOfferTarget(offer.receivePlayer.Owner,offer);
    }
    [TargetRpc]
    void InvokeSendTradeOfferTarget(NetworkConnection conn, TradeOffer offer)
    {
        SendTradeOfferEvent?.Invoke(offer);
    }
    public static void AcceptTradeOffer(TradeOffer offer)
    {
        instance.AcceptTradeOfferServer(offer);
    }
    [ServerRpc(RequireOwnership =false)]
    void AcceptTradeOfferServer(TradeOffer offer)
    {
        // The trade is applied on the server before the sender's client is told it was accepted.
        TradeManager.TradeOfferAccepted(offer);
        AcceptTradeOfferTarget(offer.sendPlayer.Owner, offer);
    }
    [TargetRpc]
    void AcceptTradeOfferTarget(NetworkConnection conn, TradeOffer offer)
    {
        AcceptTradeOfferEvent?.Invoke(offer);
    }
    public static void DeclineTradeOffer(TradeOffer offer)
    {
        instance.DeclineTradeOfferServer(offer);
    }
    [ServerRpc(RequireOwnership = false)]
    void DeclineTradeOfferServer(TradeOffer offer)
    {
        // Declining changes no server state; it only notifies the client that owns
        // offer.sendPlayer.
        DeclineTradeOfferTarget(offer.sendPlayer.Owner, offer);
    }
    [TargetRpc]
    void DeclineTradeOfferTarget(NetworkConnection conn, TradeOffer offer)
    {
        DeclineTradeOfferEvent?.Invoke(offer);
    }
}
