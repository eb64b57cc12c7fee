/*
 * Holds one player's networked state as FishNet SyncVars and registers it with PlayerManager2.
 * Until the server-initialized event arrives, Update retries PlayerManager2.InitializePlayer every
 * half second, and any raise of PlayerInitializedServer stops the retries whichever player it
 * names. Only the owning client keeps the component enabled and forwards its money changes to
 * LocalUIEvents.
 */
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Managing.Server;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;

public class Player2 : NetworkBehaviour
{
    public readonly SyncVar<int> money = new(1500);

    public readonly SyncVar<GameObject> piece = new();

    /// <summary>
    /// Stays -1 until assigned; TradeHudManager matches property owners against this value.
    /// </summary>
    public readonly SyncVar<int> serverId = new(-1);
    public readonly SyncVar<int> currentSpot = new();
    public readonly SyncVar<bool> bankrupt = new();

    public readonly SyncVar<string> steamDisplayName = new("");

    public readonly SyncVar<Color> color = new(new Color(0, 1, 0));

    private bool _isInitialized;

    // Define subscriptions to Events
    void SubscribeToServerEvents() => PlayerManager2.PlayerInitializedServer += OnPlayerInitializedServer;

    void OnPlayerInitializedServer(Player2 player)
    {
        _isInitialized = true;

        Debug.Log("PlayerInitServer received on client.");
    }

    public override void OnStartClient()
    {
        base.OnStartClient();

        if (!IsOwner)
        {
            // Disabling the component also stops Update here, so after client start only the owner
            // keeps retrying initialization.
            enabled = false;
            return;
        }

        money.OnChange += OnMoneyChanged;
    }

    private void OnMoneyChanged(int prev, int next, bool asServer)
    {
        // You can broadcast to local scripts that money has changed
        // This allows any script subscribed to the LocalUIEvents to listen and react
        LocalUIEvents.InvokeMoneyChangedEvent(prev, next);
    }

    public override void Awake()
    {
        base.Awake();
        SubscribeToServerEvents();
    }

    void OnDestroy() => PlayerManager2.PlayerInitializedServer -= OnPlayerInitializedServer;

    private float _lastInitTime = 0;

    void Update()
    {
        if (!_isInitialized && Time.time > (_lastInitTime + .5f))
        {
            _lastInitTime = Time.time;
            
            PlayerManager2.InitializePlayer(this);
        }
    }
}
