/*
 * Networked player. On its owning client it binds the scene's DiceCanvas and calls
 * GameManager.InitializePlayer each frame until the server's targeted ServerInit call marks it
 * initialized. Other clients disable the component, so their copies never run Update.
 */
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;

public class Player : NetworkBehaviour
{
	public readonly SyncVar<int> _currentSpot = new SyncVar<int>();
	/// <summary>
	/// Money starts at 1500.
	/// </summary>
	public readonly SyncVar<int> _money = new SyncVar<int>(1500);
	public readonly SyncVar<PropertiesManager.CProperty> _ownedProperties = new SyncVar<PropertiesManager.CProperty>();

    public int _serverId = -1;
    bool _isInit = false;
    DiceCanvas diceCanvas = null;
    public GameObject piece = null;

    public override void OnStartClient()
    {
        base.OnStartClient();
        diceCanvas = GameObject.Find("DiceCanvas").GetComponent<DiceCanvas>();

        if (!base.IsOwner)
        {
            enabled = false;
            return;
        }
        diceCanvas.InitDiceCanvas(this);
        diceCanvas.Disable();
    }

    /// <summary>
    /// Sent by the server to initialize this player on its owner's client
    /// </summary>
    [TargetRpc]
    public void ServerInit(NetworkConnection conn, int serverId, GameObject _piece)
    {
        // Ignores the call unless it targets this object's owning connection.
        if (conn != base.Owner)
        {
            Debug.Log("Attempted to initialize Player from different Target");
            return;
        }
        _isInit = true;
        _serverId = serverId;
        piece = _piece;
        Debug.Log("Server initialized player " + base.OwnerId);
    }

    [TargetRpc]
    public void GetDiceRoll(NetworkConnection conn)
    {
        // Passing its own id makes DiceCanvas set isTurn true on this client.
        diceCanvas.Enable(_serverId);
    }

    private void Update()
    {
        if (!_isInit)
            GameManager.InitializePlayer(this);
    }
}
