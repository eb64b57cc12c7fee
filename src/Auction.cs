/*
 * Runs a networked, turn-based auction for one property. A client calls StartAuction, and a
 * ServerRpc carries it to the server, which tells all clients the auction began, builds the bidder
 * list with the starter first and steps through turns with RoundRecursive, notifying only the
 * current bidder's client. Each EndTurn either raises the shared buy-in or drops the bidder.
 * HandleEndRound then either advances the turn or, once one bidder remains, has the economy sell
 * at the buy-in and broadcasts the end. The bidder list, active flags, turn index and buy-in are
 * server state reset at every start.
 */
using System.Collections.Generic;
using FishNet.Object;
using UnityEngine;

public class Auction : NetworkBehaviour
{
    /// <summary>
    /// Set in Awake. The static entry points forward through it, so an Auction must be awake before
    /// StartAuction or EndTurn is called.
    /// </summary>
    private static Auction instance;

    int _currentBuyIn;
    List<Player2> _currentAuctionPlayers = new List<Player2>();
    /// <summary>
    /// Parallel to _currentAuctionPlayers: entry i becomes false once bidder i leaves or cannot
    /// cover the buy-in.
    /// </summary>
    List<bool> _currentAuctionPlayerActive = new List<bool>();
    /// <summary>
    /// Starts at -1 so that the first RoundRecursive increment lands on the starting bidder at
    /// index 0.
    /// </summary>
    int _currentPlayerIndex = -1;
    private Property currProperty;
    
    //player, property  
    public static System.Action<Player2, Property> AuctionStartedEvent;
    //player
    public static System.Action<Player2> AuctionTurnStartedTargetEvent;
    //player
    public static System.Action<Player2> AuctionTurnEndedTargetEvent;
    public static System.Action AuctionEndedEvent;
    private static System.Action<int> BidFromClient;

    public static System.Action<int> BidChangedEvent;

    public override void Awake()
    {
        instance = this;
    }
    public static void StartAuction(Player2 startPlayer, Property property)
    {
        instance.StartAuctionServer(startPlayer, property);
    }

    /// <summary>
    /// RequireOwnership is off, so any client can start an auction, not only the owner of this
    /// object.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    private void StartAuctionServer(Player2 startPlayer, Property property)
    {
        Debug.Log(startPlayer);

        StartAuctionObservers(startPlayer, property);

        var players = PlayerManager2.GetPlayers();


        _currentAuctionPlayers = new List<Player2>();
        _currentAuctionPlayerActive = new List<bool>();
        _currentPlayerIndex = -1;
        _currentBuyIn = 0;

        _currentAuctionPlayers.Add(startPlayer);
        _currentAuctionPlayerActive.Add(true);

        currProperty = property;

        foreach (var player in players)
        {
            if (player.serverId.Value != startPlayer.serverId.Value)
            {
                _currentAuctionPlayers.Add(player);
                _currentAuctionPlayerActive.Add(true);
            }
        }
        RoundRecursive();
    }

    [ObserversRpc]
    private void StartAuctionObservers(Player2 startPlayer, Property property)
    {
        AuctionStartedEvent?.Invoke(startPlayer, property);
    }

    [TargetRpc]
    private void StartAuctionTurnTarget(FishNet.Connection.NetworkConnection conn, Player2 player)
    {
        AuctionTurnStartedTargetEvent?.Invoke(player);
    }

    [TargetRpc]
    private void EndAuctionTurnTarget(FishNet.Connection.NetworkConnection conn, Player2 player)
    {
        AuctionTurnEndedTargetEvent?.Invoke(player);
    }
    /// <summary>
    /// Example with three bidders: index 2 becomes 3, bidder 2's turn is ended on its client, then
    /// the index wraps to 0. Inactive bidders are skipped by recursing. A bidder whose money is
    /// below the buy-in is marked inactive, and the end check runs again.
    /// </summary>
    private void RoundRecursive()
    {
        _currentPlayerIndex++;
        if (_currentPlayerIndex > 0)
        {
            EndAuctionTurnTarget(_currentAuctionPlayers[_currentPlayerIndex - 1].Owner, _currentAuctionPlayers[_currentPlayerIndex - 1]);
        }
        if (_currentPlayerIndex > _currentAuctionPlayers.Count - 1)
        {
            _currentPlayerIndex = 0;
        }
        var player = _currentAuctionPlayers[_currentPlayerIndex];
        if (!_currentAuctionPlayerActive[_currentPlayerIndex])
        {
            RoundRecursive();
            return;
        }
        if (player.money.Value < _currentBuyIn)
        {
            _currentAuctionPlayerActive[_currentPlayerIndex] = false;
            HandleEndRound();
            return;
        }

        StartAuctionTurnTarget(player.Owner, player);
    }

    public static void EndTurn(bool stillActive, int buyIn)
    {
        instance.EndTurnServer(stillActive, buyIn);
    }

    [ServerRpc(RequireOwnership = false)]
    private void EndTurnServer(bool stillActive, int buyIn)
    {
        Debug.Log(stillActive);
        if (stillActive)
        {
            // The bid is an increment on the current buy-in, so 50 plus a bid of 10 becomes 60.
            // Non-positive bids and bids that would overflow int are ignored, and the turn does
            // not advance.
            if (buyIn <= 0 || buyIn > int.MaxValue - _currentBuyIn)
            {
                return;
            }
            _currentBuyIn += buyIn;
            FireBidChangedObservers(_currentBuyIn);
        }
        else
        {
            _currentAuctionPlayerActive[_currentPlayerIndex] = false;
        }

        HandleEndRound();
    }

    [ObserversRpc]
    private void FireBidChangedObservers(int newBid)
    {
        BidChangedEvent?.Invoke(newBid);
    }


    private void HandleEndRound()
    {
        var (auctionOver, winner) = IsAuctionOver();
        
        if (auctionOver)
        {
            Debug.Log(winner);
            var (propertyType, propertyNumber) = PropertiesManager2.GetPropertyNameAndNumber(currProperty.transform.name);
            EconomyManager2.AttemptMakePropertyPurchaseAuction(winner, _currentBuyIn, propertyType, propertyNumber);
            EndAuction();
        }
        else
        {
            RoundRecursive();
        }
    }


    /// <summary>
    /// Counting stops at the second active bidder. Example: flags false, true, false give (true,
    /// the bidder at index 1).
    /// </summary>
    private (bool, Player2) IsAuctionOver()
    {
        bool onlyOneLeft = true;
        int count = 0;
        Player2 righteousPlayer = null;
        for (int i = 0; i < _currentAuctionPlayerActive.Count; i++)
        {
            if (_currentAuctionPlayerActive[i])
            {
                count++;
                if (count > 1)
                {
                    onlyOneLeft = false;
                    break;
                }
                righteousPlayer = _currentAuctionPlayers[i];
            }
        }
        return (onlyOneLeft, righteousPlayer);
    }

    private void EndAuction()
    {
        FireAuctionEndedEventObservers();
    }

    
    [ObserversRpc]
    private void FireAuctionEndedEventObservers()
    {
        AuctionEndedEvent?.Invoke();
    }
    


}
