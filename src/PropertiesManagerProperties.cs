/*
 * Holds the fixed board data as lists of PropertyInfo records, one public list per kind of space
 * or colour group, each built by field initializers when the asset instance is created.
 * InitPropertiesDictionary files those lists under short string keys in
 * EfficientPropertyDictionary and then points the static EfficientPropertyDictionaryStatic at that
 * same dictionary, so code without a reference to the asset can read it. GetPropertyInfoList reads
 * by those keys, while the indexer reaches fields by their C# names through reflection.
 * InitPropertiesDictionary has to run before either dictionary lookup; until then both
 * dictionaries are empty.
 */
using UnityEngine;
using System.Collections.Generic;

// Create asset menu
[CreateAssetMenu(menuName = "Monopoly/PropertiesManagerProperties")]




public class PropertiesManagerProperties : ScriptableObject
{
    // declare a static dictionary with string as key and list of PropertyInfo as value
    public static Dictionary<string, List<PropertyInfo>> EfficientPropertyDictionaryStatic =
        new Dictionary<string, List<PropertyInfo>>();

    /// <summary>
    /// Filled only by InitPropertiesDictionary, with keys such as "Brown" or "GoToJail" each mapped
    /// to the list object held by the matching field, so editing an entry through the dictionary or
    /// the field changes the same object.
    /// </summary>
    public Dictionary<string, List<PropertyInfo>> EfficientPropertyDictionary =
        new Dictionary<string, List<PropertyInfo>>();


    /// <summary>
    /// Corner and card spaces are plain PropertyInfo entries with only a display name; their
    /// propertyType is never assigned, so it keeps the enum's default (zero) value.
    /// </summary>
    public List<PropertyInfo> GoPropertyInfo = new List<PropertyInfo>
    {
        new()
        {
            displayName = "Go"
        }
    };

    public List<PropertyInfo> GoToJailPropertyInfo = new List<PropertyInfo>
    {
        new()
        {
            displayName = "Go To Jail"
        }
    };

    public List<PropertyInfo> CommunityChestPropertyInfo = new List<PropertyInfo>
    {
        new()
        {
            displayName = "Community Chest"
        }
    };

    public List<PropertyInfo> ChancePropertyInfo = new List<PropertyInfo>
    {
        new()
        {
            displayName = "Chance"
        }
    };

    public List<PropertyInfo> JailPropertyInfo = new List<PropertyInfo>
    {
        new()
        {
            displayName = "Jail"
        }
    };

    public List<PropertyInfo> FreeParkingPropertyInfo = new List<PropertyInfo>
    {
        new()
        {
            displayName = "FreeParking"
        }
    };

    /// <summary>
    /// Both entries get propertyType Tax from the TTaxPropertyInfo constructor; taxType is not
    /// given here, so both keep the TaxType default and differ only in name and taxAmount (100 and
    /// 200).
    /// </summary>
    public List<PropertyInfo> TaxPropertyInfo = new List<PropertyInfo>
    {
        new TTaxPropertyInfo
        {
            displayName = "Plug Tax",
            taxAmount = 100
        },
        new TTaxPropertyInfo
        {
            displayName = "UCO Luxury Tax",
            taxAmount = 200
        }
    };

    /// <summary>
    /// No price is set here, so both utilities take the class default basePrice of 150.
    /// </summary>
    public List<PropertyInfo> UtilityPropertyInfo = new List<PropertyInfo>
    {
        new TUtilityPropertyInfo
        {
            displayName = "Kickapoo Casino"
        },
        new TUtilityPropertyInfo
        {
            displayName = "Riverwind Casino"
        }
    };

    /// <summary>
    /// Only names are given; basePrice 200 and the rent list come from the TRailroadPropertyInfo
    /// constructor, which runs before these object initializers, so a value set here would override
    /// it.
    /// </summary>
    public List<PropertyInfo> RailroadPropertyInfo = new List<PropertyInfo>
    {
        new TRailroadPropertyInfo
        {
            displayName = "Season Railroad"
        },
        new TRailroadPropertyInfo
        {
            displayName = "Train Railroad"
        },
        new TRailroadPropertyInfo
        {
            displayName = "Cobblestone Railroad"
        },
        new TRailroadPropertyInfo
        {
            displayName = "Cache Railroad"
        }
    };

    /// <summary>
    /// Colour entries set price, house cost, five rent values and the two site rents; hotelPrice
    /// and all mortgage fields are left at 0, and propertyType stays at the enum default because
    /// ColorPropertyInfo has no constructor setting it.
    /// </summary>
    public List<PropertyInfo> BrownPropertyInfo = new List<PropertyInfo>
    {
        new ColorPropertyInfo
        {
            // In every colour entry playerLandedPriceSiteSet is twice playerLandedPriceSite, here
            // 2 and 4.
            displayName = "Harvey Milk Blvd",
            propertyColor = PropertiesManager.PropertyColor.Brown,
            basePrice = 60,
            housePrice = 50,
            playerLandedPricePayedPerHouse = new List<int> { 10, 30, 90, 160, 250 },
            playerLandedPriceSite = 2,
            playerLandedPriceSiteSet = 4
        },
        new ColorPropertyInfo
        {
            displayName = "Chiraq",
            propertyColor = PropertiesManager.PropertyColor.Brown,
            basePrice = 60,
            housePrice = 50,
            playerLandedPricePayedPerHouse = new List<int> { 20, 60, 180, 320, 450 },
            playerLandedPriceSite = 4,
            playerLandedPriceSiteSet = 8
        }
    };

    /// <summary>
    /// Three entries as in most groups; only Brown and DarkBlue have two. The last entry of each
    /// three-entry group costs 20 more than the first two (120 against 100 here) and has higher
    /// rents.
    /// </summary>
    public List<PropertyInfo> LightBluePropertyInfo = new List<PropertyInfo>
    {
        new ColorPropertyInfo
        {
            displayName = "CSGO Blackjack",
            propertyColor = PropertiesManager.PropertyColor.LightBlue,
            basePrice = 100,
            housePrice = 50,
            playerLandedPricePayedPerHouse = new List<int> { 30, 90, 270, 400, 550 },
            playerLandedPriceSite = 6,
            playerLandedPriceSiteSet = 12
        },
        new ColorPropertyInfo
        {
            displayName = "CSGO Roll",
            propertyColor = PropertiesManager.PropertyColor.LightBlue,
            basePrice = 100,
            housePrice = 50,
            playerLandedPricePayedPerHouse = new List<int> { 30, 90, 270, 400, 550 },
            playerLandedPriceSite = 6,
            playerLandedPriceSiteSet = 12
        },
        new ColorPropertyInfo
        {
            displayName = "CSGO Wild",
            propertyColor = PropertiesManager.PropertyColor.LightBlue,
            basePrice = 120,
            housePrice = 50,
            playerLandedPricePayedPerHouse = new List<int> { 40, 100, 300, 450, 600 },
            playerLandedPriceSite = 8,
            playerLandedPriceSiteSet = 16
        }
    };

    public List<PropertyInfo> PinkPropertyInfo = new List<PropertyInfo>
    {
        new ColorPropertyInfo
        {
            displayName = "Jordan\'s Skunky Dungeon",
            propertyColor = PropertiesManager.PropertyColor.Pink,
            basePrice = 140,
            housePrice = 100,
            playerLandedPricePayedPerHouse = new List<int> { 50, 150, 450, 625, 750 },
            playerLandedPriceSite = 10,
            playerLandedPriceSiteSet = 20
        },
        new ColorPropertyInfo
        {
            displayName = "Morgan\'s FN FREEHAND",
            propertyColor = PropertiesManager.PropertyColor.Pink,
            basePrice = 140,
            housePrice = 100,
            playerLandedPricePayedPerHouse = new List<int> { 50, 150, 450, 625, 750 },
            playerLandedPriceSite = 10,
            playerLandedPriceSiteSet = 20
        },
        new ColorPropertyInfo
        {
            displayName = "Riley\'s Goon Cave",
            propertyColor = PropertiesManager.PropertyColor.Pink,
            basePrice = 160,
            housePrice = 100,
            playerLandedPricePayedPerHouse = new List<int> { 60, 180, 500, 700, 900 },
            playerLandedPriceSite = 12,
            playerLandedPriceSiteSet = 24
        }
    };


    /// <summary>
    /// housePrice steps up by pairs of groups: 50 for Brown and LightBlue, 100 for Pink and Orange,
    /// 150 for Red and Yellow, 200 for Green and DarkBlue.
    /// </summary>
    public List<PropertyInfo> OrangePropertyInfo = new List<PropertyInfo>
    {
        new ColorPropertyInfo
        {
            displayName = "Yodie-Land",
            propertyColor = PropertiesManager.PropertyColor.Orange,
            basePrice = 180,
            housePrice = 100,
            playerLandedPricePayedPerHouse = new List<int> { 70, 200, 550, 750, 950 },
            playerLandedPriceSite = 14,
            playerLandedPriceSiteSet = 28
        },
        new ColorPropertyInfo
        {
            displayName = "Section 80",
            propertyColor = PropertiesManager.PropertyColor.Orange,
            basePrice = 180,
            housePrice = 100,
            playerLandedPricePayedPerHouse = new List<int> { 70, 200, 550, 750, 950 },
            playerLandedPriceSite = 14,
            playerLandedPriceSiteSet = 28
        },
        new ColorPropertyInfo
        {
            displayName = "The Liqo Sto",
            propertyColor = PropertiesManager.PropertyColor.Orange,
            basePrice = 200,
            housePrice = 100,
            playerLandedPricePayedPerHouse = new List<int> { 80, 220, 600, 800, 1000 },
            playerLandedPriceSite = 16,
            playerLandedPriceSiteSet = 32
        }
    };

    public List<PropertyInfo> RedPropertyInfo = new List<PropertyInfo>
    {
        new ColorPropertyInfo
        {
            displayName = "Taylor's Room",
            propertyColor = PropertiesManager.PropertyColor.Red,
            basePrice = 220,
            housePrice = 150,
            playerLandedPricePayedPerHouse = new List<int> { 90, 250, 700, 875, 1050 },
            playerLandedPriceSite = 18,
            playerLandedPriceSiteSet = 36
        },
        new ColorPropertyInfo
        {
            displayName = "Casey\'s Cockhouse",
            propertyColor = PropertiesManager.PropertyColor.Red,
            basePrice = 220,
            housePrice = 150,
            playerLandedPricePayedPerHouse = new List<int> { 90, 250, 700, 875, 1050 },
            playerLandedPriceSite = 18,
            playerLandedPriceSiteSet = 36
        },
        new ColorPropertyInfo
        {
            displayName = "Quinn",
            propertyColor = PropertiesManager.PropertyColor.Red,
            basePrice = 240,
            housePrice = 150,
            playerLandedPricePayedPerHouse = new List<int> { 100, 300, 750, 925, 1100 },
            playerLandedPriceSite = 20,
            playerLandedPriceSiteSet = 40
        }
    };

    public List<PropertyInfo> YellowPropertyInfo = new List<PropertyInfo>
    {
        new ColorPropertyInfo
        {
            displayName = "The Co-Op",
            propertyColor = PropertiesManager.PropertyColor.Yellow,
            basePrice = 260,
            housePrice = 150,
            playerLandedPricePayedPerHouse = new List<int> { 110, 330, 800, 975, 1150 },
            playerLandedPriceSite = 22,
            playerLandedPriceSiteSet = 44
        },
        new ColorPropertyInfo
        {
            displayName = "Sam\'s Place",
            propertyColor = PropertiesManager.PropertyColor.Yellow,
            basePrice = 260,
            housePrice = 150,
            playerLandedPricePayedPerHouse = new List<int> { 110, 330, 800, 975, 1150 },
            playerLandedPriceSite = 22,
            playerLandedPriceSiteSet = 44
        },
        new ColorPropertyInfo
        {
            displayName = "Shrine Auditorium",
            propertyColor = PropertiesManager.PropertyColor.Yellow,
            basePrice = 280,
            housePrice = 150,
            playerLandedPricePayedPerHouse = new List<int> { 120, 360, 850, 1025, 1200 },
            playerLandedPriceSite = 24,
            playerLandedPriceSiteSet = 48
        }
    };


    public List<PropertyInfo> GreenPropertyInfo = new List<PropertyInfo>
    {
        new ColorPropertyInfo
        {
            displayName = "Avery",
            propertyColor = PropertiesManager.PropertyColor.Green,
            basePrice = 300,
            housePrice = 200,
            playerLandedPricePayedPerHouse = new List<int> { 130, 390, 900, 1100, 1275 },
            playerLandedPriceSite = 26,
            playerLandedPriceSiteSet = 52
        },
        new ColorPropertyInfo
        {
            displayName = "Troop",
            propertyColor = PropertiesManager.PropertyColor.Green,
            basePrice = 300,
            housePrice = 200,
            playerLandedPricePayedPerHouse = new List<int> { 130, 390, 900, 1100, 1275 },
            playerLandedPriceSite = 26,
            playerLandedPriceSiteSet = 52
        },
        new ColorPropertyInfo
        {
            displayName = "Drew\'s Giant Balls",
            propertyColor = PropertiesManager.PropertyColor.Green,
            basePrice = 320,
            housePrice = 200,
            playerLandedPricePayedPerHouse = new List<int> { 150, 450, 1000, 1200, 1400 },
            playerLandedPriceSite = 28,
            playerLandedPriceSiteSet = 56
        }
    };


    /// <summary>
    /// The two DarkBlue entries differ in every price: 350 and 400 base, site rent 35 and 50.
    /// </summary>
    public List<PropertyInfo> DarkBluePropertyInfo = new List<PropertyInfo>
    {
        new ColorPropertyInfo
        {
            displayName = "The Mos Eisley Cantina",
            propertyColor = PropertiesManager.PropertyColor.DarkBlue,
            basePrice = 350,
            housePrice = 200,
            playerLandedPricePayedPerHouse = new List<int> { 175, 500, 1100, 1300, 1500 },
            playerLandedPriceSite = 35,
            playerLandedPriceSiteSet = 70
        },
        new ColorPropertyInfo
        {
            displayName = "The Grand Casino",
            propertyColor = PropertiesManager.PropertyColor.DarkBlue,
            basePrice = 400,
            housePrice = 200,
            playerLandedPricePayedPerHouse = new List<int> { 200, 600, 1400, 1700, 2000 },
            playerLandedPriceSite = 50,
            playerLandedPriceSiteSet = 100
        }
    };


    /// <summary>
    /// Base record shared by every list; the lists are typed List&lt;PropertyInfo&gt;, so code
    /// reading them must cast an entry to TTaxPropertyInfo, TRailroadPropertyInfo,
    /// TUtilityPropertyInfo or ColorPropertyInfo to reach its prices.
    /// </summary>
    public class PropertyInfo
    {
        public string displayName;
        /// <summary>
        /// Set only by the TTaxPropertyInfo, TUtilityPropertyInfo and TRailroadPropertyInfo
        /// constructors; plain and colour entries all keep the default value, so this field alone
        /// does not tell a colour space from Go or Jail, while the runtime type does.
        /// </summary>
        public PropertiesManager.PropertyType propertyType;
    }

    public class TTaxPropertyInfo : PropertyInfo
    {
        public int taxAmount;
        public PropertiesManager.TaxType taxType;

        public TTaxPropertyInfo() { propertyType = PropertiesManager.PropertyType.Tax; }
    }

    public class TUtilityPropertyInfo : PropertyInfo
    {
        /// <summary>
        /// Field initializer, so every utility costs 150 unless an object initializer sets another
        /// value.
        /// </summary>
        public int basePrice = 150;

        public TUtilityPropertyInfo() { propertyType = PropertiesManager.PropertyType.Utility; }
    }

    public class TRailroadPropertyInfo : PropertyInfo
    {
        public int basePrice;


        public List<int> playerLandedPricePayedPerRailroad;

        /// <summary>
        /// Each instance builds its own rent list, so changing one railroad's list leaves the
        /// others untouched; the four rents double from 25 to 200.
        /// </summary>
        public TRailroadPropertyInfo()
        {
            basePrice = 200;
            playerLandedPricePayedPerRailroad = new List<int> { 25, 50, 100, 200 };
            propertyType = PropertiesManager.PropertyType.Railroad;
        }
    }

    public class ColorPropertyInfo : PropertyInfo
    {
        public int basePrice;
        public int housePrice;
        public int hotelPrice;
        public int houseMortgagePrice;
        public int hotelMortgagePrice;
        public int baseMortgagePrice;

        /// <summary>
        /// Five values in every entry of this file, each larger than the one before.
        /// </summary>
        public List<int> playerLandedPricePayedPerHouse;


        public int playerLandedPriceSite;
        public int playerLandedPriceSiteSet;


        public PropertiesManager.PropertyColor propertyColor;
    }

    /// <summary>
    /// Stores each category list under its key; assignment through the dictionary indexer replaces
    /// an existing key, so calling this again re-registers the same lists rather than throwing. The
    /// keys are not the field names: "GoToJail" maps to GoToJailPropertyInfo and "Brown" to
    /// BrownPropertyInfo.
    /// </summary>
    public void InitPropertiesDictionary()
    {
        EfficientPropertyDictionary["Go"] = GoPropertyInfo;
        EfficientPropertyDictionary["GoToJail"] = GoToJailPropertyInfo;
        EfficientPropertyDictionary["CommunityChest"] = CommunityChestPropertyInfo;
        EfficientPropertyDictionary["Chance"] = ChancePropertyInfo;
        EfficientPropertyDictionary["Tax"] = TaxPropertyInfo;
        EfficientPropertyDictionary["Utility"] = UtilityPropertyInfo;
        EfficientPropertyDictionary["Jail"] = JailPropertyInfo;
        EfficientPropertyDictionary["FreeParking"] = FreeParkingPropertyInfo;
        EfficientPropertyDictionary["Railroad"] = RailroadPropertyInfo;
        EfficientPropertyDictionary["Brown"] = BrownPropertyInfo;
        EfficientPropertyDictionary["LightBlue"] = LightBluePropertyInfo;
        EfficientPropertyDictionary["Pink"] = PinkPropertyInfo;
        EfficientPropertyDictionary["Orange"] = OrangePropertyInfo;
        EfficientPropertyDictionary["Red"] = RedPropertyInfo;
        EfficientPropertyDictionary["Yellow"] = YellowPropertyInfo;
        EfficientPropertyDictionary["Green"] = GreenPropertyInfo;
        EfficientPropertyDictionary["DarkBlue"] = DarkBluePropertyInfo;

        // Copies the reference, not the contents: both names then denote one dictionary, so later
        // changes through either are seen by both, and another asset calling this method takes the
        // static name over.
        EfficientPropertyDictionaryStatic = EfficientPropertyDictionary;
    }
    // call the getter
    public List<PropertyInfo> GetPropertyInfoList(string propertyName)
    {
        // Uses the dictionary indexer, so an unknown key, or any key before
        // InitPropertiesDictionary has run, throws KeyNotFoundException instead of returning null.
        return EfficientPropertyDictionary[propertyName];
    }

    // Indexer
    public object this[string propertyName]
    {
        // Looks up a public field by its C# name, such as "BrownPropertyInfo" rather than the
        // dictionary key "Brown"; GetField returns null for an unknown name, so the call then
        // throws NullReferenceException.
        get => typeof(PropertiesManagerProperties).GetField(propertyName).GetValue(this);
        // SetValue throws ArgumentException when the value's type cannot be assigned to the field,
        // for example a string given for a list field.
        set => typeof(PropertiesManagerProperties).GetField(propertyName).SetValue(this, value);
    }
}
