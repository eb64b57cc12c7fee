/*
 * Server-side player registry. A player object is spawned for a bootstrap connection. When a
 * player registers, a board piece is spawned at the board plane and the player is appended to the
 * synced Players list. Its turn index and colour come from its position in that list. The owning
 * client is told through a target RPC, which raises PlayerInitializedServer there. Once
 * MIN_PLAYERS have registered, the start is announced and triggered two seconds later.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using FishNet.Connection;
using FishNet.Object.Synchronizing;
using FishNet.Object;
using FishNet;
using UnityEngine;

public class PlayerManager2 : NetworkBehaviour
{
	static PlayerManager2 instance;
	public readonly SyncList<Player2> Players = new SyncList<Player2>();
	public static Action<Player2> PlayerInitializedServer;

	[SerializeField] GameObject pieceTemplate;
	[SerializeField] NetworkObject playerTemplate;


	int MIN_PLAYERS = 1;
	bool _started = false;

	List<Color> playerColors = new List<Color> {
		new Color(0, 1, 0),
		new Color(0, 0, 1),
		new Color(1, 0, 0),
		new Color(1, 0, 1),
		new Color(0, 1, 1),
		new Color(1, 1, 0),
		new Color(0, 0, 0),
		new Color(1, 1, 1)
	};

	#region INIT
	public override void Awake()
	{
		base.Awake();
		instance = this;
	}

	public static void InitializePlayer(Player2 player)
	{
		instance.InitializePlayerServer(player);
	}

	public static void InitializePlayerFromSteam(BootstrapPlayer bplr)
	{
		instance.InitializePlayerFromSteamServer(bplr);
	}

	[ServerRpc(RequireOwnership = false)]
	void InitializePlayerFromSteamServer(BootstrapPlayer bplr)
	{
		NetworkObject player = Instantiate(playerTemplate);
		player.GetComponent<Player2>().steamDisplayName.Value = bplr.steamDisplayName.Value;
		
		ServerManager.Spawn(player, bplr.Owner);
	}

	[ServerRpc(RequireOwnership = false)]
	void InitializePlayerServer(Player2 player)
	{
		// A repeated registration returns here, so no player gets a second piece, index or colour.
		if (Players.Contains(player))
			return;

		// PLAYER PIECE INIT
		Transform startTileTransform = GameManager2.BoardPlane.transform;
		GameObject newPiece = Instantiate(pieceTemplate, startTileTransform.position, Quaternion.identity);
		ServerManager.Spawn(newPiece);
		// Index and colour below come from the list size after Add: the first player gets serverId
		// 0 and colour (0, 1, 0), the second 1 and (0, 0, 1).
		player.piece.Value = newPiece;

		// ADD PLAYER
		Players.Add(player);

		// PLAYER INDEX (INITIALIZED) (TURN ORDER)
		player.serverId.Value = Players.Count - 1;

		// PLAYER COLOR
		player.color.Value = playerColors[Players.Count - 1];

		// FINISH
		PlayerInitializedServerTarget(player.Owner, player);

		// AUTO STARTING GAME TEMP
		if (Players.Count >= MIN_PLAYERS && !_started)
		{
			// Set before the delay so players registering during the wait do not start another
			// countdown.
			_started = true;
			NetworkedLocalUIEvents.InvokeSpawnPopupEventAllPlayers("Starting game in 2 seconds!", 2);
			StartCoroutine(StartGameTEMPAfter(2));
		}
	}

	IEnumerator StartGameTEMPAfter(float sec)
	{
		yield return new WaitForSeconds(sec);
		GameManager2.StartGameTEMP();
	}

	[TargetRpc]
	void PlayerInitializedServerTarget(NetworkConnection conn, Player2 player)
	{
		PlayerInitializedServer?.Invoke(player);
	}

	#endregion


	#region GETTERS/SETTERS/STATICS

	/// <summary>
	/// serverId equals the player's position in Players, so the id indexes the list directly.
	/// </summary>
	public static Player2 GetPlayerFromServerId(int id) => instance.Players[id];

	public static void PrintPlayers()
	{
		foreach (Player2 player in instance.Players)
			Debug.Log(player);
	}

	public static SyncList<Player2> GetPlayers() => instance.Players;

	#endregion
}
