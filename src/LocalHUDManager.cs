/*
 * Fills and updates the local HUD's player cards and colours their property grids. The local
 * player's card goes into container child 0 as soon as that player is initialized. When the
 * game-start list arrives, each other player gets the next child. If the start event comes before
 * the local player exists, the list is stored and card creation waits until InitOwnPlayerCard
 * runs. playerCards and gameObjectPlayerCardPlayers are built in step, so index i of one belongs
 * to index i of the other.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

public class LocalHUDManager : MonoBehaviour
{
	[SerializeField] Transform playerCardsContainer;
	Player2 localPlayer;

	bool _setOtherPlayerCardsQueued = false;
	List<Player2> _queuedPlayerList;
	GameObject localPlayerCard;
	List<GameObject> playerCards = new List<GameObject>();
	List<Player2> gameObjectPlayerCardPlayers = new List<Player2>();

	private void Awake()
	{
		PlayerManager2.PlayerInitializedServer += InitOwnPlayerCard;
		GameManager2.OnGameStarted += OnGameStarted;

		NetworkedLocalUIEvents.PlayerPropertyOwnershipEvent += OnPlayerOwnsProperty;
	}

	private void OnDestroy()
	{
		PlayerManager2.PlayerInitializedServer -= InitOwnPlayerCard;
		GameManager2.OnGameStarted -= OnGameStarted;

		NetworkedLocalUIEvents.PlayerPropertyOwnershipEvent -= OnPlayerOwnsProperty;
	}

	GameObject InitPlayerCard(int transformIndex, Player2 player)
	{
		Transform card = playerCardsContainer.GetChild(transformIndex);
		card.gameObject.SetActive(true);

		TMP_Text playerNameText = card.Find("PlayerNameText").gameObject.GetComponent<TMP_Text>();
		TMP_Text playerMoneyText = card.Find("PlayerMoneyText").gameObject.GetComponent<TMP_Text>();
		playerNameText.text = player.steamDisplayName.Value;
		playerNameText.color = player.color.Value;

		playerMoneyText.text = "$" + player.money.Value.ToString();
		// Keeps the money text matching the synced value after the initial fill.
		player.money.OnChange += (prev, next, asServer) => playerMoneyText.text = "$" + next.ToString();

		return card.gameObject;
	}

	void InitOwnPlayerCard(Player2 player)
	{
		localPlayer = player;

		localPlayerCard = InitPlayerCard(0, player);

		if (_setOtherPlayerCardsQueued)
		{
			_setOtherPlayerCardsQueued = false;
			Debug.Log("Handling CreateAllPlayerCards now since it was queued.");
			CreateAllPlayerCards();
		}
	}

	void OnGameStarted(List<Player2> Players)
	{
		// Stored even when deferred, because CreateAllPlayerCards reads this field rather than a
		// parameter.
		_queuedPlayerList = Players;

		if (localPlayer == null)
		{
			Debug.Log("Tried creating other Player's cards before self card was created.");
			Debug.Log("Queueing CreateAllPlayerCards for after InitOwnPlayerCard is called.");
			_setOtherPlayerCardsQueued = true;
			return;
		}

		CreateAllPlayerCards();
	}

	void CreateAllPlayerCards()
	{
		int localPlayerCardIndex = 0;

		for (int i = 0; i < _queuedPlayerList.Count; i++)
		{
			Player2 player = _queuedPlayerList[i];

			if (player == localPlayer)
			{
				Debug.Log(player.color.Value);
				localPlayerCard.transform.Find("PlayerNameText").gameObject.GetComponent<TMP_Text>().color = player.color.Value;
				playerCards.Add(localPlayerCard);
				gameObjectPlayerCardPlayers.Add(player);
				continue;
			}

			// Other players take children 1, 2, … in list order, skipping the local player; e.g.
			// [A, Local, B] puts A at 1 and B at 2.
			localPlayerCardIndex++;

			var pcard = InitPlayerCard(localPlayerCardIndex, _queuedPlayerList[i]);
			playerCards.Add(pcard);
			gameObjectPlayerCardPlayers.Add(player);
		}
	}

	void OnPlayerOwnsProperty(Player2 player, Property property)
	{
		string type = property.propertyType;
		int relativeIndex = int.Parse(property.transform.name[^1].ToString()); // last character from #whateverProp#
		Color ownerColor = new Color(0.5f, 1f, 0f);
		Color tileColor;

		if (property.propertyType == "Utility")
			tileColor = new Color(1f, 1f, 1f);
		else if (property.propertyType == "Railroad")
			tileColor = new Color(0f, 0f, 0f);
		else
		{
			var cProp = property as ColorProperty;
			tileColor = ColorCardPanel2.ColorDict[cProp.PropertyColor];
			// Colour properties are grouped by colour name, so the panel looked up below is e.g.
			// RedColumnPanel.
			type = cProp.PropertyColor;
		}


		for (int i = 0; i < playerCards.Count; i++)
		{
			Player2 cardPlayer = gameObjectPlayerCardPlayers[i];
			var cardImage = playerCards[i].transform.Find("PlayerPropertiesPanel").GetChild(0).GetChild(0).Find(type + "ColumnPanel").GetChild(relativeIndex).gameObject;

			// The owner's card shows the tile colour; every other card marks the slot with the
			// fixed colour (0.5, 1, 0).
			if (player == cardPlayer)
			{
				cardImage.GetComponent<Image>().color = tileColor;
				continue;
			}

			cardImage.GetComponent<Image>().color = ownerColor;
		}

	}
}
