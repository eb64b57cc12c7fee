/*
 * Networked per-connection player that acts only on its owning client: it records itself as the
 * local player, subscribes to game start, sends its Steam persona name to the server's SyncVar and
 * adds itself to the main menu list.
 */
using FishNet.Connection;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using Steamworks;
using UnityEngine;

public class BootstrapPlayer : NetworkBehaviour
{
    private static BootstrapPlayer instance;
    public readonly SyncVar<string> steamDisplayName = new SyncVar<string>();

    public override void Awake()
    {
        base.Awake();
    }

    public virtual void InitBootstrapPlayer()
    {
        SetSteamDisplayName(SteamFriends.GetPersonaName());
        MainMenuManager.AddSelfToList(this, SteamFriends.GetPersonaName());
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        // Non-owned copies are disabled, so instance and the event subscription always refer to
        // the local player.
        if (!IsOwner) { this.enabled = false; return; }

        instance = this;
        BootstrapNetworkManager.OnGameStarted += OnGameStarted;

        InitBootstrapPlayer();
    }

    /// <summary>
    /// With the default ownership rule, only the owning client can set this name.
    /// </summary>
    [ServerRpc]
    public void SetSteamDisplayName(string name)
    {
        steamDisplayName.Value = name;
    }

    private void OnGameStarted()
    {
        PlayerManager2.InitializePlayerFromSteam(this);
    }

    public static BootstrapPlayer GetLocalPlayer()
    {
        return instance;
    }
}
