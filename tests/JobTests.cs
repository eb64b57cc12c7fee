/*
 * Each test builds a command script, mostly from Game's fragments, runs the example through
 * Game.Play and checks the printed text. Most checks look at the blocks that Game.Shows cuts out,
 * one per show command, picked by index in script order. The colour constants and the Board table
 * turn what a box or a piece prints into expected values. PlayerCard1 shows the first seat to join
 * and PlayerCard0 the second, as the start test checks, so money checks on PlayerCard1 follow
 * Alice.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

/// <summary>One short test a job, in the order of the jobs list.</summary>
public class JobTests
{
    /// <summary>
    /// Brown is the colour Alice's own card gives her Brown0 box, and OwnedByOther the colour Bob's
    /// card gives it; the buying test checks both.
    /// </summary>
    const string Brown = "RGBA(0.890, 0.730, 0.560, 1.000)", OwnedByOther = "RGBA(0.500, 1.000, 0.000, 1.000)";

    [Fact]
    public void Lobby_lists_each_joining_seat()
    {
        string output = Play("join Alice\njoin Bob\nshow\n");
        Assert.Contains("Canvas/MainMenu/PlayerList: Alice | Bob", Shows(output)[0]);
        // Multiline makes ^ and $ match at each line break, so only lines made of exactly this
        // text count, and two are expected.
        Assert.Equal(2, Regex.Matches(output, "^asdad$", RegexOptions.Multiline).Count);
    }

    [Fact]
    public void Start_from_the_lobby_makes_a_player_for_every_seat()
    {
        // The shows come at 1.5 s, with the start popup up and the button gone, and at 7 s, once
        // the first turn is announced; the third show narrows to one name text.
        var shows = Shows(Play("join Alice\njoin Bob\nclick StartButton\nwait 1.5\nshow\nwait 5.5\nshow\nshow PlayerCard1/PlayerNameText\n"));
        Assert.DoesNotContain("StartButton", shows[0]);
        Assert.Contains("Popup(Clone)/Text: Starting game in 2 seconds!", shows[0]);
        Assert.Contains("PlayerCard0/PlayerNameText: Bob", shows[1]);
        Assert.Contains("PlayerCard1/PlayerNameText: Alice", shows[1]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1500", shows[1]);
        Assert.Contains("Popup(Clone)/Text: It is now Alice's turn!", shows[1]);
        Assert.Contains("Piece of Alice: Go", shows[1]);
        Assert.Contains("Piece of Bob: Go", shows[1]);
        Assert.Contains("PlayerNameText: Alice RGBA(0.000, 1.000, 0.000, 1.000)", shows[2]);
    }

    [Fact]
    public void Test_bootstrap_names_seats_by_owner_id_and_X_starts()
    {
        // In test mode the cards print owner ids rather than the joined names, and key X starts
        // the game instead of StartButton.
        string output = Play("join A\njoin B\nkey X\nwait 6\nshow\nclick GoToMenuButton\n", test: true);
        var shows = Shows(output);
        Assert.Contains("PlayerCard1/PlayerNameText: 0", shows[0]);
        Assert.Contains("PlayerCard0/PlayerNameText: 1", shows[0]);
        Assert.Contains("It is now 0's turn!", shows[0]);
        Assert.Equal(2, Regex.Matches(output, "^Set up DarkBlue1$", RegexOptions.Multiline).Count);
    }

    [Fact]
    public void Holding_the_roll_button_throws_the_dice_and_moves_the_piece()
    {
        // A held button gives a random throw, so the spot count is read back from the log and used
        // to index Board.
        string output = Play(Start + "hold RollButton 0.5\nwait 10\nshow\n");
        int spots = int.Parse(Regex.Match(output, @"Got (\d+) Spots from dice!").Groups[1].Value);
        Assert.InRange(spots, 2, 12);
        Assert.Contains("Piece of Alice: " + Board[spots], Shows(output)[0]);
    }

    [Fact]
    public void Forced_rolls_by_key_and_console()
    {
        // The X presses are checked to roll 2 and then 4, and the console adds 1, so Alice ends at
        // 2 + 4 + 1 = 7, Board[7] = Chance0. The last command comes after BackQuote closed the
        // console, so ConsoleInput has no active match.
        string output = Play(Start + "key X\nwait 3\nclick EndTurnButton\nwait 3\nkey X\nwait 3\n" + Buy + EndTurn +
            "key BackQuote\ntype ConsoleInput forceRoll 1\ntype ConsoleInput jump 3\nkey BackQuote\nwait 4\nshow\ntype ConsoleInput forceRoll 3\n");
        Assert.Contains("Got 2 Spots from dice!\n", output);
        Assert.Contains("Got 4 Spots from dice!\n", output);
        Assert.Contains("Error: Command jump does not exist.", output);
        Assert.Contains("Piece of Alice: Chance0", Shows(output)[0]);
        Assert.Contains("No active object matches ConsoleInput", output);
    }

    [Fact]
    public void Passing_Go_pays_200()
    {
        // The wait of 16 replaces Roll's formula. Going 41 squares passes Go once and stops on
        // Brown0, so Alice has $1500 + $200 = $1700.
        var shows = Shows(Play(Start + Roll(41, 16) + "show\n"));
        Assert.Contains("Alice passed go and received $200!", string.Join("", shows));
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1700", shows[0]);
        Assert.Contains("Piece of Alice: Brown0", shows[0]);
    }

    [Fact]
    public void Taxes_charge_200_and_100()
    {
        // Only Alice's money is checked: $1500 − $200 = $1300 after Plug Tax, then $1300 − $100 =
        // $1200 after the luxury tax.
        var shows = Shows(Play(Start + Roll(4) + "show\n" + EndTurn + Roll(3) + EndTurn + Roll(7) +
            EndTurn + Roll(31) + "show\n"));
        Assert.Contains("Plug Tax - Alice owes $200", shows[0]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1300", shows[0]);
        Assert.Contains("UCO Luxury Tax - Alice owes $100", shows[1]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1200", shows[1]);
    }

    [Fact]
    public void Landing_opens_the_card_of_what_can_be_bought()
    {
        // Alice's 7 reaches Chance0, which opens no card. Bob's 1 reaches Brown0, which costs $60.
        // Alice then goes 7 + 5 = 12 to Utility0 and Bob goes 1 + 4 = 5 to Railroad0.
        var shows = Shows(Play(Start + Roll(7) + "show\n" + EndTurn + Roll(1) + "show\n" + Buy + EndTurn +
            Roll(5) + "show\n" + Buy + EndTurn + Roll(4) + "show\n"));
        Assert.Contains("EndTurnButton/Text: End Turn", shows[0]);
        Assert.DoesNotContain("Panels/", shows[0]);
        Assert.Contains("ColorPanel/Name: Harvey Milk Blvd", shows[1]);
        Assert.Contains("Unowned/BuyPropertyButton/Text: Buy ($60)", shows[1]);
        Assert.Contains("Prices/Rent/Price: $2", shows[1]);
        Assert.Contains("Unowned/AuctionButton/Text: Auction", shows[1]);
        Assert.Contains("UtilityPanel(Clone)/Name: Kickapoo Casino", shows[2]);
        Assert.Contains("Unowned/BuyPropertyButton/Text: Buy ($150)", shows[2]);
        Assert.Contains("RailroadPanel(Clone)/Name: Season Railroad", shows[3]);
        Assert.Contains("Unowned/BuyPropertyButton/Text: Buy ($200)", shows[3]);
    }

    [Fact]
    public void Buying_takes_the_price_and_paints_the_HUD()
    {
        // Brown0 costs $60, so Alice goes from $1500 to $1440. Both cards' box lists are opened
        // before their Brown0 boxes are shown.
        var shows = Shows(Play(Start + Roll(1) + "click BuyPropertyButton\nwait 0.1\nshow\nclick PlayerCard1/ViewAllBoxesButton\nclick PlayerCard0/ViewAllBoxesButton\n" +
            "show PlayerCard1/Brown0\nshow PlayerCard0/Brown0\n"));
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1440", shows[0]);
        Assert.Contains("Owned/NoSet/Text: Owned by you", shows[0]);
        Assert.DoesNotContain("BuyPropertyButton", shows[0]);
        Assert.Contains("EndTurnButton/Text: End Turn", shows[0]);
        Assert.Contains("TradeButton/Text: Trade", shows[0]);
        Assert.Contains("Brown0 " + Brown, shows[1]);
        Assert.Contains("Brown0 " + OwnedByOther, shows[2]);
    }

    [Fact]
    public void Auction_goes_to_the_last_bidder_in()
    {
        // The bids add up from $0 to $100 + $10 = $110. After LeaveButton the Railroad0 box on
        // PlayerCard0 prints black.
        var shows = Shows(Play(Start + Roll(5) + "click AuctionButton\nwait 0.1\nshow\nclick Bid100Button\nwait 0.1\nclick Bid10Button\nwait 0.1\nshow\n" +
            "click LeaveButton\nwait 0.1\nshow\nclick PlayerCard0/ViewAllBoxesButton\nshow PlayerCard0/Railroad0\n"));
        Assert.Contains("AuctionUi/BidAmountText: $0", shows[0]);
        Assert.Contains("AuctionCard/RailroadPanel(Clone)(Clone)/Name: Season Railroad", shows[0]);
        Assert.DoesNotContain("MainUi/Cards/CardPanels", shows[0]);
        Assert.Contains("AuctionUi/BidAmountText: $110", shows[1]);
        Assert.DoesNotContain("AuctionUi", shows[2]);
        Assert.Contains("EndTurnButton/Text: End Turn", shows[2]);
        Assert.Contains("Railroad0 RGBA(0.000, 0.000, 0.000, 1.000)", shows[3]);
    }

    [Fact]
    public void Rent_is_paid_to_the_owner()
    {
        // Bob lands on Alice's Brown0 and pays the $2 rent, so Alice has $1440 + $2 = $1442.
        var shows = Shows(Play(Start + Roll(1) + Buy + EndTurn + Roll(1) + "show\n"));
        Assert.Contains("Popup(Clone)/Text: Bob Owes Alice 2", shows[0]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1442", shows[0]);
    }

    [Fact]
    public void Houses_are_bought_on_a_whole_set()
    {
        // Two $60 browns and one $50 house make $1500 − $170 = $1330, so the $2330 expected holds
        // $1000 more, which Alice gained in BrownSet's snake-eyes roll. Houses are child objects:
        // the first turns active and the second stays inactive.
        var shows = Shows(Play(BrownSet + "show\n" + BuyHouse + "show\nshow Brown1/Houses\n"));
        Assert.Contains("Owned/HasSet/BuyHouseButton/Text: -$50", shows[0]);
        Assert.Contains("Owned/HasSet/Houses: Houses: 0", shows[0]);
        Assert.Contains("Owned/HasSet/Houses: Houses: 1", shows[1]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $2330", shows[1]);
        Assert.StartsWith("Houses\n  House1\n  House2 (inactive)", shows[2]);
    }

    [Fact]
    public void Landing_on_your_own_property_shows_it_owned()
    {
        // Alice is at Brown0, Bob's 7 takes his turn, and Alice's 40 is a full lap back to Brown0,
        // so no rent is owed.
        var shows = Shows(Play(Start + Roll(1) + Buy + EndTurn + Roll(7) + EndTurn + Roll(40) + "show\n"));
        Assert.Contains("Owned/NoSet/Text: Owned by you", shows[0]);
        Assert.Contains("Piece of Alice: Brown0", shows[0]);
        Assert.DoesNotContain("Owes", shows[0]);
    }

    [Fact]
    public void Doubles_roll_again_until_the_third()
    {
        // Each X press is a forced double. After the first two Alice keeps the turn; the third
        // ends it, and Bob is announced 1.6 s after EndTurnButton.
        var shows = Shows(Play(Start + "key X\nwait 1\nshow\nwait 2\nclick EndTurnButton\nwait 3\nkey X\nwait 1\nshow\nwait 2\n" + Buy + EndTurn +
            "key X\nwait 1\nshow\nwait 2\nclick BuyPropertyButton\nwait 0.1\nclick EndTurnButton\nwait 1.6\nshow\n"));
        Assert.Contains("Alice hit snake eyes!", shows[0]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $2500", shows[0]);
        Assert.Contains("Alice hit doubles!", shows[1]);
        Assert.Contains("Alice hit max doubles!", shows[2]);
        Assert.Contains("It is now Bob's turn!", shows[3]);
    }

    [Fact]
    public void Ending_the_turn_hides_its_screens_and_passes_it_on()
    {
        // EndTurnButton does nothing while the trade screen is open; after the screen is closed
        // and the square is bought, the same click passes the turn.
        var shows = Shows(Play(Start + Roll(1) + "click TradeButton\nclick EndTurnButton\nwait 1\nshow\nclick CloseTradeButton\nclick BuyPropertyButton\nwait 0.1\nclick EndTurnButton\nwait 1.6\nshow\n"));
        Assert.DoesNotContain("It is now Bob's turn!", shows[0]);
        Assert.Contains("It is now Bob's turn!", shows[1]);
        Assert.DoesNotContain("EndTurnButton", shows[1]);
        Assert.DoesNotContain("MainUi/Cards", shows[1]);
    }

    [Fact]
    public void Browsing_opens_the_other_cards_read_only()
    {
        // Bob views cards starting from Brown1, square 3. Two LeftArrow presses reach square 1,
        // Brown0, which is owned. NextCardButton goes to square 2, CommunityChest0. RightArrow and
        // five more clicks reach 2 + 6 = 8, LightBlue1, which is unowned.
        var shows = Shows(Play(Start + Roll(1) + Buy + EndTurn + Roll(3) +
            "click BuyPropertyButton\nkey LeftArrow\nkey LeftArrow\nshow\nclick NextCardButton\nshow\nkey RightArrow\n" + Click("NextCardButton", 5) + "show\n"));
        Assert.Contains("ColorPanel/Name: Harvey Milk Blvd", shows[0]);
        Assert.Contains("OwnedJustLooking/Text: Owned by 0", shows[0]);
        Assert.Contains("Panels/CommunityChestPanel(Clone)/Name: Community Chest", shows[1]);
        Assert.Contains("Panels/ColorCardPanel(Clone)/ColorPanel/Name: CSGO Roll", shows[2]);
        Assert.Contains("UnownedJustLooking/Text: Not owned", shows[2]);
    }

    [Fact]
    public void Browsing_your_own_set_shows_the_house_buttons()
    {
        // Two steps left from Brown1 reach Brown0. Alice owns the whole set, so the house button
        // is shown instead of the read-only text.
        var shows = Shows(Play(BrownSet + "key LeftArrow\nkey LeftArrow\nshow\n"));
        Assert.Contains("ColorPanel/Name: Harvey Milk Blvd", shows[0]);
        Assert.Contains("Owned/HasSet/BuyHouseButton/Text: -$50", shows[0]);
        Assert.DoesNotContain("OwnedJustLooking", shows[0]);
    }

    [Fact]
    public void Toggle_button_shows_and_hides_the_property_screen()
    {
        // The button text always names the next action: while the screen is hidden it offers to
        // enable the screen.
        var shows = Shows(Play(Start + Roll(1) + "click ToggleButton\nshow\nclick ToggleButton\nshow\n"));
        Assert.Contains("ToggleButton/Text: Enable Property Management UI", shows[0]);
        Assert.DoesNotContain("MainUi", shows[0]);
        Assert.Contains("ToggleButton/Text: Disable Property Management UI", shows[1]);
        Assert.Contains("ColorPanel/Name: Harvey Milk Blvd", shows[1]);
    }

    [Fact]
    public void Trade_moves_properties_and_money_when_accepted()
    {
        // Alice starts with $1500 − $60 = $1440 and pays the $10 added on her side, leaving $1430.
        // Her Brown0 box then prints another owner's colour and Railroad0 prints black.
        var shows = Shows(Play(BobTradesWithAlice +
            "click OtherPropertyInfo/Brown0\nclick YourPropertyInfo/Railroad0\nclick OtherPropertyInfo/Add10\n" +
            "click FinishOfferButton\nshow\nwait 0.1\nshow\nclick AcceptButton\nwait 0.1\nshow\nclick PlayerCard1/ViewAllBoxesButton\n" +
            "show PlayerCard1/Brown0\nshow PlayerCard1/Railroad0\n"));
        Assert.DoesNotContain("TradeUi", shows[0]);
        Assert.Contains("ReceivingOffer/AcceptButton/Text: Accept", shows[1]);
        Assert.Contains("OtherPropertyInfo/MoneyObject/CurrentAmountText: $10", shows[1]);
        Assert.DoesNotContain("TradeUi", shows[2]);
        Assert.Contains("PlayerCard1/PlayerMoneyText: $1430", shows[2]);
        Assert.Contains("Brown0 " + OwnedByOther, shows[3]);
        Assert.Contains("Railroad0 RGBA(0.000, 0.000, 0.000, 1.000)", shows[4]);
    }

    [Fact]
    public void View_all_boxes_shows_and_hides_the_boxes()
    {
        // Each click flips whether Boxes is active and paints the button grey (0.8) while the
        // boxes are open, or white when they are closed.
        var shows = Shows(Play(Start + "click PlayerCard1/ViewAllBoxesButton\nshow PlayerCard1/PlayerPropertiesPanel\nclick PlayerCard1/ViewAllBoxesButton\nshow PlayerCard1/PlayerPropertiesPanel\n"));
        Assert.StartsWith("PlayerPropertiesPanel\n  Boxes\n", shows[0]);
        Assert.Contains("ViewAllBoxesButton RGBA(0.800, 0.800, 0.800, 1.000)", shows[0]);
        Assert.StartsWith("PlayerPropertiesPanel\n  Boxes (inactive)\n", shows[1]);
        Assert.Contains("ViewAllBoxesButton RGBA(1.000, 1.000, 1.000, 1.000)", shows[1]);
    }

    [Fact]
    public void Popups_fade_in_stay_fade_out_and_go()
    {
        // The shows fall 1.3, 1.9, 2.75 and 3.25 s after the click: the popup is fading in, then
        // fully at alpha 0.8, then fading out, then gone.
        var shows = Shows(Play("join Alice\nclick StartButton\nwait 1\nwait 0.3\nshow Popups\nwait 0.6\nshow Popups\nwait 0.85\nshow Popups\nwait 0.5\nshow Popups\n"));
        Assert.InRange(Alpha(shows[0]), 0.05, 0.75);
        Assert.Contains("Popup(Clone) RGBA(0.000, 0.000, 0.000, 0.800)\n    Text: Starting game in 2 seconds!", shows[1]);
        Assert.InRange(Alpha(shows[2]), 0.05, 0.75);
        Assert.DoesNotContain("Popup(Clone)", shows[3]);
    }

    [Fact]
    public void Board_labels_and_the_camera_follow_the_game()
    {
        // The camera starts straight above the centre at a height of 25. After a roll of 5 and 1.2
        // s, its height is in the teens and z is between −40 and −59.99.
        var shows = Shows(Play(Start + "show Properties/Brown0\nshow Main Camera\nkey BackQuote\ntype ConsoleInput forceRoll 5\nkey BackQuote\nwait 1.2\nshow Main Camera\n"));
        Assert.Contains("Label: Harvey Milk Blvd", shows[0]);
        Assert.Contains("Main Camera at (0.00, 25.00, 0.00)", shows[1]);
        Assert.Matches(@"Main Camera at \(\d+\.\d\d, 1\d\.\d\d, -[45]\d\.\d\d\)", shows[2]);
    }

    /// <summary>
    /// Reads the fourth RGBA component, the alpha, from the first popup line in a shown block.
    /// </summary>
    static double Alpha(string shown) => double.Parse(Regex.Match(shown, @"Popup\(Clone\) RGBA\([^,]+, [^,]+, [^,]+, ([\d.]+)\)").Groups[1].Value);

    /// <summary>
    /// Squares in board order from Go, so Board[n] is where a piece lands n spots from Go on a
    /// first lap; the 25 entries cover the at most 12 spots of a held throw.
    /// </summary>
    static readonly string[] Board =
    {
        "Go", "Brown0", "CommunityChest0", "Brown1", "Tax0", "Railroad0", "LightBlue0", "Chance0", "LightBlue1", "LightBlue2",
        "Jail", "Pink0", "Utility0", "Pink1", "Pink2", "Railroad1", "Orange0", "CommunityChest1", "Orange1", "Orange2",
        "FreeParking", "Red0", "Chance1", "Red1", "Red2"
    };
}
