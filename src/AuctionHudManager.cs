/*
 * Drives the local auction HUD from the static Auction events and sends this player's bids back
 * through Auction.EndTurn. The turn controls appear only while this client holds the turn, and the
 * bid label follows the server's running total.
 */
using TMPro;
using UnityEngine;

public class AuctionHudManager : MonoBehaviour
{
    [SerializeField]
    private GameObject turnUiObject;
    [SerializeField]
    private GameObject mainUiObject;
    [SerializeField]
    private TMP_Text bidAmountText;
    private Property _currentAuctionProperty;
    private GameObject _currentCardPanel;

    void Awake()
    {
        Auction.AuctionStartedEvent += OnAuctionStarted;
        Auction.AuctionEndedEvent += OnAuctionEnded;
        Auction.AuctionTurnStartedTargetEvent += OnTurnStarted;
        Auction.AuctionTurnEndedTargetEvent += OnTurnEnded;
        Auction.BidChangedEvent += OnBidChanged;
    }

    /// <summary>
    /// The events are static, so without unsubscribing they would keep calling handlers on a
    /// destroyed HUD.
    /// </summary>
    void OnDestroy()
    {
        Auction.AuctionStartedEvent -= OnAuctionStarted;
        Auction.AuctionEndedEvent -= OnAuctionEnded;
        Auction.AuctionTurnStartedTargetEvent -= OnTurnStarted;
        Auction.AuctionTurnEndedTargetEvent -= OnTurnEnded;
        Auction.BidChangedEvent -= OnBidChanged;
    }

    /// <summary>
    /// Copies the card panel at the starter's board spot into the HUD's first child, hides its
    /// Unowned part and destroys the previous copy, so only one copy is shown.
    /// </summary>
    void OnAuctionStarted(Player2 startPlayer, Property property)
    {
        _currentAuctionProperty = property;
        var propertiesPanel = CardPanelManager.GetCardPanelFromSpot(startPlayer.currentSpot.Value);
        if (_currentCardPanel != null)
        {
            Destroy(_currentCardPanel);
        }
        _currentCardPanel = Instantiate(propertiesPanel.gameObject, mainUiObject.transform.GetChild(0));
        _currentCardPanel.transform.Find("Unowned").gameObject.SetActive(false);

        mainUiObject.SetActive(true);
        _currentCardPanel.SetActive(true);
        
        turnUiObject.SetActive(false);
        // Each new auction shows $0, matching the buy-in the server resets.
        bidAmountText.text = "$" + 0.ToString();
    }

    void OnAuctionEnded()
    {
        mainUiObject.SetActive(false);
    }

    void OnTurnStarted(Player2 player)
    {
        turnUiObject.SetActive(true);
    }

    void OnTurnEnded(Player2 player)
    {
        turnUiObject.SetActive(false);
    }

    void OnBidChanged(int newAmnt)
    {
        bidAmountText.text = "$" + newAmnt.ToString();
    }

    /// <summary>
    /// Amounts are increments added to the current bid on the server, not absolute bids.
    /// </summary>
    void OnBidClicked(int amnt)
    {
        Auction.EndTurn(true, amnt);
    }

    public void OnLeaveClicked()
    {
        // The server ignores the amount when leaving and only marks this bidder inactive.
        Auction.EndTurn(false, -1);
    }

    public void OnBid1()
    {
        OnBidClicked(1);
    }
    
    public void OnBid10()
    {
        OnBidClicked(10);
    }

    public void OnBid100()
    {
        OnBidClicked(100);
    }
}
