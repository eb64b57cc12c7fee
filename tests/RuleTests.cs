/*
 * Drives the game through text scripts and checks what it prints. Each test builds a script from
 * the helpers imported from Game and runs it with Play. Shows splits the output per show command,
 * so shows[0] holds the first snapshot, shows[1] the next, and so on. The assertions match exact
 * popup, money, house-count and colour lines, so any change to printed wording or colour
 * formatting breaks them.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

/// <summary>The rules the jobs rest on: rent, building, refusals, auctions and trades.</summary>
public class RuleTests
{
    [Fact]
    public void Colour_rent_is_base_then_doubled_with_the_set_then_by_houses()
    {
        // Three show commands yield shows[0] to shows[2], checked in order against rents of 2, 8
        // and 10, following the test name's base, full set and one house.
        var shows = Shows(Play(Start + Roll(1) + Buy + EndTurn + Roll(1) + "show\n" + EndTurn +
            Roll(2) + Buy + EndTurn + Roll(7) + EndTurn +
            Roll(2) + "show\n" + EndTurn + Roll(7) + EndTurn +
            Roll(31) + BuyHouse + EndTurn + Roll(31) + "show\n"));
        Assert.Contains("Popup(Clone)/Text: Bob Owes Alice 2\n", shows[0]);
        Assert.Contains("Popup(Clone)/Text: Bob Owes Alice 8\n", shows[1]);
        Assert.Contains("Popup(Clone)/Text: Bob Owes Alice 10\n", shows[2]);
        // Alice builds one house on Red2, the third red; Bob lands there.
        shows = Shows(Play(Start + Roll(21) + Buy + EndTurn + Roll(7) + EndTurn + Roll(2) + Buy + EndTurn + Roll(1) + Buy + BuyHouse + EndTurn + Roll(17) + "show\n"));
        Assert.Contains("Popup(Clone)/Text: Bob Owes Alice 100\n", shows[0]);
    }

    [Fact]
    public void Railroad_rent_grows_with_the_count_and_utility_rent_is_the_roll_times_4_or_10_with_both()
    {
        // Rents 25 then 50 follow the railroad count. 28 and 130 are the roll times the
        // multiplier: 7 × 4 with one utility, and 13 × 10 with both.
        var shows = Shows(Play(Start + Roll(5) + Buy + EndTurn + Roll(5) + "show\n" + EndTurn +
            Roll(7) + Buy + EndTurn + Roll(7) + "show\n" + EndTurn +
            Roll(3) + Buy + EndTurn + Roll(3) + "show\n" + EndTurn +
            Roll(13) + Buy + EndTurn + Roll(13) + "show\n"));
        Assert.Contains("Popup(Clone)/Text: Bob Owes Alice 25\n", shows[0]);
        Assert.Contains("Popup(Clone)/Text: Bob Owes Alice 28\n", shows[1]);
        Assert.Contains("Popup(Clone)/Text: Bob Owes Alice 50\n", shows[2]);
        Assert.Contains("Popup(Clone)/Text: Bob Owes Alice 130\n", shows[3]);
    }

    [Fact]
    public void Building_stays_even_across_the_set_and_stops_at_five()
    {
        // The two key pairs step the selection between the two brown squares, so BuyHouse
        // alternates between them as the even-building rule requires.
        const string toBrown0 = "key LeftArrow\nkey LeftArrow\n", toBrown1 = "key RightArrow\nkey RightArrow\n";
        // The first two BuyHouse clicks hit the same square, and the second is refused because the
        // other brown has none; that is why shows[0] reports one house.
        string output = Play(BrownSet + BuyHouse + BuyHouse + "show\n" +
            string.Concat(Enumerable.Repeat(toBrown0 + BuyHouse + toBrown1 + BuyHouse, 4)) + toBrown0 + BuyHouse + toBrown1 +
            "show\n" + BuyHouse + "show Brown1/Houses\n");
        var shows = Shows(output);
        Assert.Contains("Owned/HasSet/Houses: Houses: 1\n", shows[0]);
        Assert.Contains("Owned/HasSet/Houses: Houses: 5\n", shows[1]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1880\n", shows[1]);
        // Twelve BuyHouse clicks give ten houses: one is refused by the evenness rule and the last
        // by the cap, so 2 squares × 5 levels = 10.
        Assert.Equal(10, Regex.Matches(output, "^Adding house!$", RegexOptions.Multiline).Count);
        // Only the output after the final BuyHouse click is searched, so the refusal found is the
        // one at the fifth level.
        Assert.Contains("Purchase unsuccessful!", output.Substring(output.LastIndexOf("> click BuyHouseButton")));
        // Level five appears as the Hotel with all four House objects inactive.
        Assert.Equal("Houses\n  House1 (inactive)\n  House2 (inactive)\n  House3 (inactive)\n  House4 (inactive)\n  Hotel\n", shows[2]);
    }

    [Fact]
    public void Without_the_money_purchases_houses_and_taxes_are_refused()
    {
        // Twenty-four Add100 clicks would offer 2400, but the amount stops at 2380. The whole
        // balance goes in the trade and PlayerCard1 is left at $0, the state every later check
        // relies on.
        var shows = Shows(Play(BrownSet + "click TradeButton\nselect WithWhoDropdown Bob\n" + Click("YourPropertyInfo/Add100", 24) +
            "show YourPropertyInfo/CurrentAmountText\nclick FinishOfferButton\nwait 0.1\nclick AcceptButton\nwait 0.1\nkey LeftArrow\nkey LeftArrow\n" + BuyHouse + "show\n" + EndTurn +
            Roll(1) + "show\n" + EndTurn + Roll(3) + EndTurn + Roll(1) + Buy + "show\n"));
        Assert.Contains("CurrentAmountText: $2380", shows[0]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $0\n", shows[1]);
        Assert.Contains("Owned/HasSet/Houses: Houses: 0\n", shows[1]);
        // The tax popup still appears, but the balance stays at $0 instead of going below it.
        Assert.Contains("Popup(Clone)/Text: Plug Tax - Alice owes $200\n", shows[2]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $0\n", shows[2]);
        // The Buy button still shows its $200 price, while the money check shows the purchase did
        // not go through.
        Assert.Contains("Unowned/BuyPropertyButton/Text: Buy ($200)", shows[3]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $0\n", shows[3]);
    }

    [Fact]
    public void A_bidder_who_cannot_cover_the_bid_drops_out_and_the_last_one_in_wins()
    {
        // The shared auction prefix is reused by both scenarios, so they differ only in the final
        // bids.
        string auction = Start + Roll(1) + Buy + EndTurn + Roll(5) + "click AuctionButton\nwait 0.1\n" + string.Concat(Enumerable.Repeat("click Bid100Button\nwait 0.1\n", 14));
        var shows = Shows(Play(auction + string.Concat(Enumerable.Repeat("click Bid10Button\nwait 0.1\n", 5)) + "show\n" +
            "click PlayerCard0/ViewAllBoxesButton\nshow PlayerCard0/Railroad0\n"));
        // The auction screen is gone, with PlayerCard0 left at $50 and PlayerCard1 unchanged at
        // $1440.
        Assert.DoesNotContain("AuctionUi", shows[0]);
        Assert.Contains("PlayerCard0/PlayerMoneyText: $50\n", shows[0]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1440\n", shows[0]);
        Assert.Contains("Railroad0 RGBA(0.000, 0.000, 0.000, 1.000)", shows[1]);
        // Alice bids $1510, beyond her own money: Bob drops out, she is the last one in and her purchase is refused.
        shows = Shows(Play(auction + "click Bid10Button\nwait 0.1\nclick Bid100Button\nwait 0.1\nshow\n"));
        Assert.DoesNotContain("AuctionUi", shows[0]);
        // PlayerCard1's money is untouched because the refused purchase charges no one.
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1440\n", shows[0]);
    }

    [Fact]
    public void Trade_money_stays_within_what_a_player_has_and_decline_or_counter_change_nothing()
    {
        // Fourteen Add100 clicks would make 1400, but the amount stops at $1300, PlayerCard0's
        // money. Fourteen Remove100 clicks bring it to $0 rather than below, and fifteen clicks on
        // the other side stop at $1440.
        var shows = Shows(Play(BobTradesWithAlice +
            Click("YourPropertyInfo/Add100", 14) + "show YourPropertyInfo/CurrentAmountText\n" + Click("YourPropertyInfo/Remove100", 14) +
            "show YourPropertyInfo/CurrentAmountText\n" + Click("OtherPropertyInfo/Add100", 15) + "show OtherPropertyInfo/CurrentAmountText\n" +
            "click OtherPropertyInfo/Brown0\nclick FinishOfferButton\nwait 0.1\nclick DeclineButton\nwait 0.1\nshow\n" +
            "click TradeButton\nselect WithWhoDropdown Alice\nclick OtherPropertyInfo/Brown0\nclick FinishOfferButton\nwait 0.1\nclick CounterButton\n" +
            "show YourPropertyInfo/Brown0\nshow OtherPropertyInfo/Railroad0\nshow\n"));
        Assert.Equal("CurrentAmountText: $1300 RGBA(1.000, 1.000, 1.000, 1.000)\n", shows[0]);
        Assert.Equal("CurrentAmountText: $0 RGBA(1.000, 1.000, 1.000, 1.000)\n", shows[1]);
        Assert.Equal("CurrentAmountText: $1440 RGBA(1.000, 1.000, 1.000, 1.000)\n", shows[2]);
        // After Decline the trade screen is closed and both balances match those shown before the
        // offer.
        Assert.DoesNotContain("TradeUi", shows[3]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1440\n", shows[3]);
        Assert.Contains("PlayerCard0/PlayerMoneyText: $1300\n", shows[3]);
        // After Counter the screen is open again, and the property colours and the sending
        // FinishOfferButton show that a new offer is being composed.
        Assert.Equal("Brown0 RGBA(0.890, 0.730, 0.560, 1.000)\n", shows[4]);
        Assert.Equal("Railroad0 RGBA(0.000, 0.000, 0.000, 1.000)\n", shows[5]);
        Assert.Contains("SendingOffer/FinishOfferButton", shows[6]);
    }

    [Fact]
    public void Closing_the_trade_screen_neither_charges_nor_offers_the_landing_again()
    {
        // Opening and closing the trade screen right after a landing must not replay that
        // landing's buy prompt or rent.
        const string tradeAndClose = "click TradeButton\nclick CloseTradeButton\nwait 0.1\nshow\n";
        var shows = Shows(Play(Start + Roll(1) + Buy + tradeAndClose + EndTurn + Roll(1) + tradeAndClose));
        Assert.DoesNotContain("BuyPropertyButton", shows[0]);
        // Rent of 2 is charged once: a single popup and a single deduction, leaving $1442.
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1442\n", shows[1]);
        Assert.Single(Regex.Matches(shows[1], "Bob Owes Alice 2"));
    }

    [Fact]
    public void A_counter_offer_is_sent_by_the_one_who_counters_and_trades_what_it_says()
    {
        // The first offer asks for Brown0 plus $10. After Counter, the counterer's money is capped
        // and cleared, then Brown0 and Railroad0 are selected and the offer is sent and accepted.
        var shows = Shows(Play(BobTradesWithAlice +
            "click OtherPropertyInfo/Brown0\nclick YourPropertyInfo/Add10\nclick FinishOfferButton\nwait 0.1\nclick CounterButton\n" +
            Click("YourPropertyInfo/Add100", 15) + "show YourPropertyInfo/CurrentAmountText\n" + Click("YourPropertyInfo/Remove100", 15) +
            "click YourPropertyInfo/Brown0\nclick OtherPropertyInfo/Railroad0\nclick FinishOfferButton\nwait 0.1\nclick AcceptButton\nwait 0.1\nshow\n" +
            "click PlayerCard1/ViewAllBoxesButton\nshow PlayerCard1/Brown0\nshow PlayerCard1/Railroad0\n"));
        // Fifteen Add100 clicks stop at $1440, the counterer's own money.
        Assert.Equal("CurrentAmountText: $1440 RGBA(1.000, 1.000, 1.000, 1.000)\n", shows[0]);
        // The Add100 and Remove100 clicks cancel out, so the accepted counter moves no money and
        // PlayerCard1 keeps $1440.
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1440\n", shows[1]);
        // The colour lines on PlayerCard1's card show the property ownership after the counter is
        // accepted.
        Assert.Equal("Brown0 RGBA(0.500, 1.000, 0.000, 1.000)\n", shows[2]);
        Assert.Equal("Railroad0 RGBA(0.000, 0.000, 0.000, 1.000)\n", shows[3]);
    }
}
