/*
 * Keeps a server-held, replicated roster of BootstrapPlayer objects and drives the move from the
 * lobby into the game scene. Static wrappers reach the one instance captured in Awake and forward
 * client calls to server RPCs. The server updates the SyncList and sends observer RPCs, which
 * raise the static events on every client. Starting the game unloads the listed scenes on clients,
 * loads the target scene for every connected client, and after a delay raises OnGameStarted
 * everywhere.
 */
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Managing.Scened;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BootstrapNetworkManager : NetworkBehaviour
{
    /// <summary>
    /// Set by the most recent Awake; every static method dereferences it, so calling one before
    /// Awake throws a null reference.
    /// </summary>
    private static BootstrapNetworkManager instance;
    /// <summary>
    /// Written only on the server; FishNet replicates its contents to clients.
    /// </summary>
    public readonly SyncList<BootstrapPlayer> _bootstrapPlayers = new SyncList<BootstrapPlayer>();

    public static Action OnGameStarted;
    public static Action<BootstrapPlayer> OnPlayerAdded;
    public static Action<BootstrapPlayer> OnPlayerRemoved;

    [SerializeField] private NetworkObject bootstrapPlayerObject;

    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    #region Player Management

    /// <summary>
    /// Copies the entries into a new list, so callers can change the result without touching the
    /// synchronized list.
    /// </summary>
    public static List<BootstrapPlayer> GetBootstrapPlayers()
    {
        List<BootstrapPlayer> list = new List<BootstrapPlayer>();
        foreach (BootstrapPlayer plr in instance._bootstrapPlayers)
        {
            list.Add(plr);
        }
        return list;
    }

    public static void AddBootstrapPlayer(BootstrapPlayer plr) // Call from client, executes on server
    {
        instance.AddBootstrapPlayerServer(plr);
    }

    /// <summary>
    /// Skips the RPC hop, so it must run on the server, where the SyncList can be written.
    /// </summary>
    public static void AddBootstrapPlayerServerStatic(BootstrapPlayer plr) // Call from server
    {
        instance._bootstrapPlayers.Add(plr);
        instance.InvokeBootstrapPlayerAddedObservers(plr);
    }
    /// <summary>
    /// RequireOwnership = false lets any client invoke this, not only the owner of this object.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void AddBootstrapPlayerServer(BootstrapPlayer plr) // Internal use only
    {
        Debug.Log("asdad");
        _bootstrapPlayers.Add(plr);
        InvokeBootstrapPlayerAddedObservers(plr);
    }

    [ObserversRpc]
    private void InvokeBootstrapPlayerAddedObservers(BootstrapPlayer plr) // Called by server to notify all clients of a new player
    {
        Debug.Log("asda");
        OnPlayerAdded?.Invoke(plr);
    }

    public static void RemoveBootstrapPlayer(BootstrapPlayer plr)
    {
        instance.RemoveBootstrapPlayerServer(plr);
    }
    [ServerRpc(RequireOwnership = false)]
    private void RemoveBootstrapPlayerServer(BootstrapPlayer plr)
    {
        _bootstrapPlayers.Remove(plr);
        InvokeBootstrapPlayerRemovedObservers(plr);
    }
    [ObserversRpc]
    private void InvokeBootstrapPlayerRemovedObservers(BootstrapPlayer plr)
    {
        OnPlayerRemoved?.Invoke(plr);
    }

    #endregion

    #region Game Management

    /// <summary>
    /// Uses ServerManager.Clients, so it runs on the server; conns is a snapshot, and clients that
    /// connect later are not given the scene.
    /// </summary>
    public static void ChangeNetworkScene(string sceneName, string[] scenesToClose)
    {
        instance.CloseScenes(scenesToClose);

        SceneLoadData data = new SceneLoadData(sceneName);
        NetworkConnection[] conns = instance.ServerManager.Clients.Values.ToArray();

        instance.SceneManager.LoadConnectionScenes(conns, data);
    }

    public static void StartGameAfter(string defaultSceneName, string[] scenesToClose, float delayTime)
    {
        instance.StartGameAfterServer(defaultSceneName, scenesToClose, delayTime);
    }

    [ServerRpc(RequireOwnership = false)]
    private void StartGameAfterServer(string defaultSceneName, string[] scenesToClose, float delayTime)
    {
        ChangeNetworkScene(defaultSceneName, scenesToClose);
        StartCoroutine(FireStartGameAfter(delayTime));
        Debug.Log("Waiting for delay!");
    }

    /// <summary>
    /// Runs on the server and waits a fixed time, without checking whether the scene load has
    /// finished.
    /// </summary>
    private IEnumerator FireStartGameAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        FireOnGameStartedServer();
        Debug.Log("Fired OnGameStarted!");
    }

    [ServerRpc(RequireOwnership = false)]
    private void FireOnGameStartedServer()
    {
        FireOnGameStartedObservers();
    }

    [ObserversRpc]
    private void FireOnGameStartedObservers()
    {
        OnGameStarted?.Invoke();
    }
    #endregion

    #region Scene Management

    [ServerRpc(RequireOwnership = false)]
    private void CloseScenes(string[] scenesToClose)
    {
        CloseScenesObserver(scenesToClose);
    }
    [ObserversRpc]
    private void CloseScenesObserver(string[] scenesToClose)
    {
        foreach (string sceneName in scenesToClose)
        {
            // Fully qualified because the inherited SceneManager property is FishNet's scene
            // manager; each unload is started and never awaited.
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(sceneName);
        }
    }

    #endregion
}
