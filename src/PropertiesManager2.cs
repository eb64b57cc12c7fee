/*
 * Holds the board's properties and their rent rules in static fields. On Awake, each of the ten
 * groups is filled by finding board objects named group plus index (Brown0, Brown1, …). These are
 * then flattened into PropertiesArray in dictionary order. Ownership checks compare each
 * property's synced ownerServerId with a player's serverId. Rent combines those checks with the
 * owner's railroad count, the last dice roll or the set's house count.
 */
using System.Collections.Generic;
using UnityEngine;
using FishNet.Object;
using FishNet;

public class PropertiesManager2 : NetworkBehaviour
{
	static PropertiesManager2 instance;
	public static Dictionary<string, List<Property>> PropertiesDictionary = new Dictionary<string, List<Property>>();
	public static List<Property> PropertiesArray = new List<Property>();

	public static List<int> RailroadLandedPrices = new List<int>
	{
		25,
		50,
		100,
		200
	};

	public static List<int> DiceLandedMultipliers = new List<int>
	{
		4,
		10
	};


	public override void Awake()
	{
		base.Awake();
		instance = this;

		PropertiesDictionary = new Dictionary<string, List<Property>>()
		{ // Unity version 2021 doesn't support serialization for dictionaries
            { "Brown", new List<Property>() },
			{ "LightBlue", new List<Property>() },
			{ "Pink", new List<Property>() },
			{ "Orange", new List<Property>() },
			{ "Red", new List<Property>() },
			{ "Yellow", new List<Property>() },
			{ "Green", new List<Property>() },
			{ "DarkBlue", new List<Property>() },
			{ "Railroad", new List<Property>() },
			{ "Utility", new List<Property>() }
		};

		#region InitPropertySets
		InitPropertySet("Brown", 2);
		InitPropertySet("LightBlue", 3);
		InitPropertySet("Pink", 3);
		InitPropertySet("Orange", 3);
		InitPropertySet("Red", 3);
		InitPropertySet("Yellow", 3);
		InitPropertySet("Green", 3);
		InitPropertySet("DarkBlue", 2);
		InitPropertySet("Railroad", 4);
		InitPropertySet("Utility", 2);
		#endregion

		//	Useful for other scripts
		PropertiesArray = new List<Property>();
		foreach (KeyValuePair<string, List<Property>> pair in PropertiesDictionary)
			foreach (Property prop in pair.Value)
				PropertiesArray.Add(prop);
	}

	GameObject GetBoardPlanePropertyObject(string name, int number)
		=> GameManager2.PropertiesGameObjectsContainer.transform.Find(name + number.ToString()).gameObject;

	/// <summary>
	/// totalNeededForSet is both how many board objects are read and the set size used by ownership
	/// checks.
	/// </summary>
	void InitPropertySet(string type, int totalNeededForSet)
	{
		for (int i = 0; i < totalNeededForSet; i++)
		{
			Property prop = GetBoardPlanePropertyObject(type, i).GetComponent<Property>();
			PropertiesDictionary[type].Insert(i, prop);
		}
	}

	public static (string, int) GetPropertyNameAndNumber(string transformName)
	{
		string name = transformName, number;

		// Only the last character is taken as the number, e.g. "Railroad3" gives ("Railroad", 3).
		name = name.Substring(0, name.Length - 1);
		number = transformName[^1..];

		return (name, int.Parse(number));
	}

	public static bool DoesPlayerOwnPropertySet(Player2 player, string propertyName)
	{
		int id = player.serverId.Value;
		foreach (var prop in PropertiesDictionary[propertyName])
			if (prop.ownerServerId.Value != id)
				return false;

		return true;
	}

	public static int AmountOfRailroadsPlayerOwns(Player2 player)
	{
		int id = player.serverId.Value;
		int amount = 0;

		foreach(var prop in PropertiesDictionary["Railroad"])
			if (prop.ownerServerId.Value == id)
				amount++;

		// Never below 1; the rent switch maps 1–3 to the first three prices and anything higher to
		// the last.
		return Mathf.Max(1, amount);
	}

	public static int GetPropertyBasePrice(Property property, int houses = 0)
	{
		string type = property.propertyType;
		// Railroads and utilities have fixed prices; colour properties read their own basePrice.
		if (type == "Railroad")
			return 200;
		if (type == "Utility")
			return 150;

		ColorProperty colProp = property as ColorProperty;
		return colProp.basePrice;
	}

	public static int GetPropertyRentPrice(Property property)
	{
		string type = property.propertyType;
		if (type == "Railroad")
		{
			// E.g. an owner with three railroads pays out RailroadLandedPrices[2] = 100.
			switch (AmountOfRailroadsPlayerOwns(PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value)))
			{
				case 1:
					return RailroadLandedPrices[0];
				case 2:
					return RailroadLandedPrices[1];
				case 3:
					return RailroadLandedPrices[2];
				default:
					return RailroadLandedPrices[3];
			}
		}

		// Multiplier is 4 unless the owner holds both utilities, then 10; a roll of 7 gives 28 or
		// 70.
		if (type == "Utility")
			return GameManager2.GetLastDiceRollAmount() * DiceLandedMultipliers[DoesPlayerOwnPropertySet(PlayerManager2.GetPlayerFromServerId(property.ownerServerId.Value), "Utility") ? 1 : 0];

		ColorProperty colProp = property as ColorProperty;
		bool isSet = true;
		int houseAmount = colProp.houses.Value;

		foreach (Property prop in PropertiesDictionary[colProp.PropertyColor])
			if (prop.ownerServerId.Value != colProp.ownerServerId.Value)
			{
				isSet = false;
				break;
			}

		// Partial set charges playerLandedPrice, full set without houses playerLandedPriceSet, and
		// n houses entry n−1 of playerLandedPricePerHouse.
		if (!isSet)
			return colProp.playerLandedPrice;

		if (houseAmount == 0)
			return colProp.playerLandedPriceSet;

		return colProp.playerLandedPricePerHouse[houseAmount - 1];
	}

	public static List<Property> GetProperties() => PropertiesArray;
}
