/*
 * Builds, on the server, one CProperty per board spot from the children of GameManager.Properties,
 * keeping their child order. Each spot is classified by its transform name and given the matching
 * entry from PropertiesScriptableObject. Ownership is recorded in each CProperty's ownerServerId
 * and also, for utilities, railroads and colours, in synced slot lists indexed by the digit that
 * ends the property's name. GameManager reads spots through GetCPropertyFromSpot and asks about
 * complete colour sets through DoesPlayerOwnPropertySet.
 */
using FishNet.Object;
using FishNet.Object.Synchronizing;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public class PropertiesManager : NetworkBehaviour
{
    public readonly SyncList<CProperty> properties = new SyncList<CProperty>();
    public PropertiesManagerProperties PropertiesScriptableObject;
    private static PropertiesManager instance = null;

    /// <summary>
    /// Slot i holds the owner of the utility whose name ends in digit i; null means unowned.
    /// </summary>
    public readonly SyncList<Player> _ownedUtilities = new SyncList<Player>() { null, null };

    public readonly SyncList<Player> _ownedRailroads = new SyncList<Player>() { null, null, null, null };

    /// <summary>
    /// Keyed by colour, with one slot per property of that colour, filled by SetPropertyOwner. The
    /// lists hold 2 slots for Brown and DarkBlue and 3 for the other colours.
    /// </summary>
    public readonly SyncDictionary<PropertyColor, List<Player>> _ownedColorUtilities = new SyncDictionary<PropertyColor, List<Player>>()
    {
        [PropertyColor.Brown] = new List<Player>() { null, null },
        [PropertyColor.LightBlue] = new List<Player>() { null, null, null },
        [PropertyColor.Pink] = new List<Player>() { null, null, null },
        [PropertyColor.Orange] = new List<Player>() { null, null, null },
        [PropertyColor.Red] = new List<Player>() { null, null, null },
        [PropertyColor.Yellow] = new List<Player>() { null, null, null },
        [PropertyColor.Green] = new List<Player>() { null, null, null },
        [PropertyColor.DarkBlue] = new List<Player>() { null, null },
    };

    public enum PropertyType
    {
        Color,
        Go,
        Jail,
        GoToJail,
        Tax,
        Chance,
        CommunityChest,
        Utility,
        Railroad,
        FreeParking
    }

    public enum PropertyColor
    {
        Brown,
        LightBlue,
        Pink,
        Orange,
        Red,
        Yellow,
        Green,
        DarkBlue
    }

    public enum TaxType
    {
        Income,
        Luxury
    }

    /// <summary>
    /// Parses case-insensitively; Enum.Parse throws when the text names no member.
    /// </summary>
    public T ToEnum<T>(string value)
    {
        return (T)System.Enum.Parse(typeof(T), value, ignoreCase: true);
    }

    /// <summary>
    /// The info dictionary must be built before InitCProperties looks up entries in it.
    /// </summary>
    public override void OnStartServer()
    {
        base.OnStartServer();
        PropertiesScriptableObject.InitPropertiesDictionary();
        InitCProperties();
    }
    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public class CProperty
    {
        public Transform propertyTransform = null;
        public PropertyType propertyType;
        public PropertiesManagerProperties.PropertyInfo propertyInfo = null;
        /// <summary>
        /// -1 means unowned. Other values are the ids passed to SetPropertyOwner, which GameManager
        /// uses as indices into its player list.
        /// </summary>
        public int ownerServerId = -1;
        public int houses = 0;
        public bool mortgaged = false;

        public int GetOwner()
        {
            return ownerServerId;
        }
    }

    /// <summary>
    /// Splits the name into its base and trailing digit to choose a slot. For example, "Railroad2"
    /// fills _ownedRailroads[2], while "Brown1" is parsed to PropertyColor.Brown and fills slot 1
    /// of that colour's list. Dirty marks the key for resending, because the value list is changed
    /// in place rather than reassigned.
    /// </summary>
    public static void SetPropertyOwner(CProperty prop, int ownerServerId)
    {
        Player player = GameManager.GetPlayerFromServerId(ownerServerId);
        prop.ownerServerId = ownerServerId;
        var (propertyType, propertyNumber) = instance.GetPropertyNameNumber(prop.propertyTransform);
        switch (propertyType)
        {
            case "Utility":
                instance._ownedUtilities[propertyNumber] = player;
                break;
            case "Railroad":
                instance._ownedRailroads[propertyNumber] = player;
                break;
            default:
                PropertyColor _propertyType = instance.ToEnum<PropertyColor>(propertyType);
                instance._ownedColorUtilities[_propertyType][propertyNumber] = player;
                instance._ownedColorUtilities.Dirty(_propertyType);
                break;
        }
    }

    /// <summary>
    /// Exact names are checked first, then substrings, with CommunityChest and Chance tested before
    /// the numbered kinds. Tax, Utility, Railroad and colour spots are treated as ending in a
    /// number, which SetPropertyInfo uses to pick their info entry.
    /// </summary>
    void SetPropertyType(Transform propertyTransform, CProperty prop)
    {
        bool getPropertyNumber = false;

        if (propertyTransform.name == "Go")
        {
            prop.propertyType = PropertyType.Go;
        }
        else if (propertyTransform.name == "GoToJail")
        {
            prop.propertyType = PropertyType.GoToJail;
        }
        else if (propertyTransform.name == "Jail")
        {
            prop.propertyType = PropertyType.Jail;
        }
        else if (propertyTransform.name == "FreeParking")
        {
            prop.propertyType = PropertyType.FreeParking;
        }
        else if (propertyTransform.name.Contains("CommunityChest"))
        {
            prop.propertyType = PropertyType.CommunityChest;
        }
        else if (propertyTransform.name.Contains("Chance"))
        {
            prop.propertyType = PropertyType.Chance;
        }
        else
        {
            getPropertyNumber = true;
            if (propertyTransform.name.Contains("Tax"))
            {
                prop.propertyType = PropertyType.Tax;
            }
            else if (propertyTransform.name.Contains("Utility"))
            {
                prop.propertyType = PropertyType.Utility;
            }
            else if (propertyTransform.name.Contains("Railroad"))
            {
                prop.propertyType = PropertyType.Railroad;
            }
            else
            {
                prop.propertyType = PropertyType.Color;
            }
        }

        SetPropertyInfo(propertyTransform, prop, getPropertyNumber);
    }

    /// <summary>
    /// Only the last character is tested, so numbers are single digits. "Pink2" gives ("Pink", 2),
    /// and a name without a trailing digit comes back whole with -1.
    /// </summary>
    public (string propertyName, int propertyNumber) GetPropertyNameNumber(Transform propertyTransform)
    {
        string propertyName = propertyTransform.name;
        int propertyNumber = -1;
        char c = propertyTransform.name[propertyTransform.name.Length - 1];
        if (int.TryParse(c.ToString(), out int number))
        {
            propertyNumber = number;
            propertyName = propertyName[..^1];
        }
        return (propertyName, propertyNumber);
    }

    /// <summary>
    /// Numbered names, and CommunityChest or Chance names, lose their last character to form the
    /// lookup key. Numbered names index the list by the first digit run in the name, so "Railroad3"
    /// reads entry 3 of the "Railroad" list; the others read entry 0. A numbered name with no
    /// digits makes short.Parse throw.
    /// </summary>
    void SetPropertyInfo(Transform propertyTransform, CProperty prop, bool getPropertyNumber)
    {
        Debug.Log("Setting Property Info For " + propertyTransform.name);
        string propertyName = propertyTransform.name;
        if (getPropertyNumber || propertyTransform.name.Contains("CommunityChest") || propertyTransform.name.Contains("Chance"))
        {
            propertyName = propertyTransform.name.Remove(propertyTransform.name.Length - 1);
        }
        List<PropertiesManagerProperties.PropertyInfo> propertyInfos;
        int number;
        if (getPropertyNumber)
        {
            number = short.Parse(Regex.Match(propertyTransform.name, @"\d+").Value);
            propertyInfos = PropertiesScriptableObject.GetPropertyInfoList(propertyName);
        }
        else
        {
            propertyInfos = PropertiesScriptableObject.GetPropertyInfoList(propertyName);
            number = 0;
        }
        prop.propertyInfo = propertyInfos[number];
    }

    void InitCProperties()
    {
        // Expects the GameManager on this object's parent; the children of its Properties object
        // define the board spots.
        Transform _properties = transform.parent.GetComponent<GameManager>().Properties.transform;
        // Iterating with a for loop as to iterate through the properties in the same order as the board.
        for (int i = 0; i < _properties.childCount; i++)
        {
            Transform propertyTransform = _properties.GetChild(i);
            CProperty prop = new CProperty() { propertyTransform = propertyTransform };
            SetPropertyType(propertyTransform, prop);
            // Only these kinds get a label, set from the info's displayName on the first TMP_Text
            // found under the spot.
            if (prop.propertyType is PropertyType.Color or PropertyType.Utility or PropertyType.Railroad or PropertyType.Tax)
            {
                propertyTransform.gameObject.GetComponentInChildren<TMP_Text>().text = prop.propertyInfo.displayName;
            }
            properties.Add(prop);
        }
    }

    public CProperty GetCPropertyFromSpot(int spot)
    {
        return properties[spot];
    }

    /// <summary>
    /// Scans in board order and stops once the expected count is reached: 2 for Brown and DarkBlue,
    /// 3 for the other colours.
    /// </summary>
    List<CProperty> GetColorSet(PropertyColor color)
    {
        List<CProperty> props = new List<CProperty>();

        int colorMax = (color == PropertyColor.Brown || color == PropertyColor.DarkBlue) ? 2 : 3;

        for (int i = 0; i < properties.Count; i++)
        {
            if (properties[i].propertyType == PropertyType.Color)
            {
                if ((properties[i].propertyInfo as PropertiesManagerProperties.ColorPropertyInfo).propertyColor == color)
                {
                    props.Add(properties[i]);
                }
                if (props.Count >= colorMax)
                {
                    break;
                }
            }
        }
        return props;
    }

    /// <summary>
    /// Returns true only when every spot of the colour has an ownerServerId equal to the player's
    /// _serverId. An empty set also returns true.
    /// </summary>
    public bool DoesPlayerOwnPropertySet(Player plr, PropertyColor color)
    {
        foreach (CProperty property in GetColorSet(color))
        {
            if (property.ownerServerId != plr._serverId)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Any null slot, or a slot held by another player, returns false, so all four railroad slots
    /// must hold this player.
    /// </summary>
    public bool DoesPlayerOwnRailroadSet(Player player)
    {
        foreach (Player _player in _ownedRailroads)
        {
            if (player != _player)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Applies the same rule over the two utility slots.
    /// </summary>
    public bool DoesPlayerOwnUtilitySet(Player player)
    {
        foreach (Player _player in _ownedUtilities)
        {
            if (player != _player)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Uses the spot the current turn player stands on, so the turn index must already be set.
    /// </summary>
    public static CProperty GetCurrentProperty()
    {
        return instance.properties[GameManager.GetCurrentTurnPlayerStatic()._currentSpot.Value];
    }
}
