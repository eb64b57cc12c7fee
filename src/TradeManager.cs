/*
 * Applies an accepted trade. The sender gains WantMoney and pays OfferMoney, and the receiver the
 * reverse. Each traded property's owner id is then set and announced through the ownership UI
 * event.
 */
using FishNet.Object;
using UnityEngine;

public class TradeManager : NetworkBehaviour
{
    public static void TradeOfferAccepted(Trading.TradeOffer offer)
	{
		offer.sendPlayer.money.Value += offer.WantMoney;
		offer.receivePlayer.money.Value -= offer.WantMoney;
		offer.receivePlayer.money.Value += offer.OfferMoney;
		offer.sendPlayer.money.Value -= offer.OfferMoney;

		foreach (var prop in offer.WantProperties)
		{
			prop.ownerServerId.Value = offer.sendPlayer.serverId.Value;
			NetworkedLocalUIEvents.InvokePlayerPropertyOwnershipEvent(offer.sendPlayer, prop);
		}

		foreach (var prop in offer.OfferProperties)
		{
			prop.ownerServerId.Value = offer.receivePlayer.serverId.Value;
			NetworkedLocalUIEvents.InvokePlayerPropertyOwnershipEvent(offer.receivePlayer, prop);
		}

		Debug.Log("Trade offer officialized!");

		offer = null;
    }
}
