/*
 * Holds the data a trade carries: sender, receiver, who regains control afterwards, and the
 * properties and cash on each side.
 */
using System.Collections.Generic;
using UnityEngine;

public class Trading : MonoBehaviour
{
    public class TradeOffer
    {
        public Player2 playerToReturnToWhenFinished;
        
        public Player2 sendPlayer;
        public Player2 receivePlayer;
        
        public List<Property> OfferProperties;
        public int OfferMoney;
        
        public List<Property> WantProperties;
        public int WantMoney;
    }
}
