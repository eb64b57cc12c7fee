/*
 * Keeps a networked list of bootstrap players and routes player changes, scene changes and game
 * start through server RPCs that then broadcast to all observers. Static wrappers reach the one
 * instance stored in Awake, so Awake must run before any static call. On server start, all
 * connected clients are moved to the board scene. Starting a game closes the given scenes on each
 * observer, loads the new scene for all current clients, and after a delay fires the game-started
 * event on observers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using FishNet.Connection;
using FishNet.Managing.Scened;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine.SceneManagement;

public class TestBootstrapNetworkManager : NetworkBehaviour
{
    static TestBootstrapNetworkManager instance;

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

    public override void OnStartServer()
    {
        base.OnStartServer();
        // Empty, so no scene is unloaded before this first load.
        string[] scenes = new string[] { };
        ChangeNetworkScene("BoardSceneNew", scenes);
    }

    /// <summary>
    /// Copies the synced list into a new List, so callers can change the result without touching
    /// synced state.
    /// </summary>
    public static List<BootstrapPlayer> GetBootstrapPlayers()
    {
        List<BootstrapPlayer> plrs = new List<BootstrapPlayer>();
        foreach (var item in instance._bootstrapPlayers)
        {
            plrs.Add(item);
        }
        return plrs;
    }

    public static void AddBootstrapPlayer(BootstrapPlayer plr)
    {
        instance.AddBootstrapPlayerServer(plr);
    }

    /// <summary>
    /// Unlike AddBootstrapPlayer, writes the synced list directly instead of going through the
    /// server RPC.
    /// </summary>
    public static void AddBootstrapPlayerServerStatic(BootstrapPlayer plr)
    {
        instance._bootstrapPlayers.Add(plr);
        instance.InvokeBootstrapPlayerAddedObservers(plr);
    }

    /// <summary>
    /// RequireOwnership false lets any client call this, not just the object's owner.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    public void AddBootstrapPlayerServer(BootstrapPlayer plr)
    {
        Debug.Log("asdad");
        _bootstrapPlayers.Add(plr);
        InvokeBootstrapPlayerAddedObservers(plr);
    }
    [ObserversRpc]
    void InvokeBootstrapPlayerAddedObservers(BootstrapPlayer plr)
    {
        Debug.Log("asda");
        OnPlayerAdded?.Invoke(plr);
    }

    public static void RemoveBootstrapPlayer(BootstrapPlayer plr)
    {
        instance.RemoveBootstrapPlayerServer(plr);
    }

    [ServerRpc(RequireOwnership = false)]
    void RemoveBootstrapPlayerServer(BootstrapPlayer plr)
    {
        _bootstrapPlayers.Remove(plr);
        InvokeBootstrapPlayerRemovedObservers(plr);
    }
    [ObserversRpc]
    void InvokeBootstrapPlayerRemovedObservers(BootstrapPlayer plr)
    {
        OnPlayerRemoved?.Invoke(plr);
    }

    public static void ChangeNetworkScene(string sceneName, string[] scenesToClose)
    {
        instance.CloseScenes(scenesToClose);
        SceneLoadData data = new SceneLoadData(sceneName);
        // Snapshot of the clients connected at call time; clients that join later are not part of
        // this load.
        NetworkConnection[] conns = instance.ServerManager.Clients.Values.ToArray();
        instance.SceneManager.LoadConnectionScenes(conns, data);
    }

    public static void StartGameAfter(string defaultSceneName, string[] scenesToClose, float delayTime)
    {
        instance.StartGameAfterServer(defaultSceneName, scenesToClose, delayTime);
    }

    [ServerRpc(RequireOwnership = false)]
    void StartGameAfterServer(string defaultSceneName, string[] scenesToClose, float delayTime)
    {
        ChangeNetworkScene(defaultSceneName, scenesToClose);
        // The coroutine runs on the server, so the delay is counted there before observers receive
        // the event.
        StartCoroutine(FireStartGameAfter(delayTime));
        Debug.Log("Waiting for delay!");
    }

    IEnumerator FireStartGameAfter(float delay)
    {
        // For example, a delay of 3 fires the event about three seconds of scaled game time after
        // the scene load is requested.
        yield return new WaitForSeconds(delay);
        FireOnGameStartedServer();
        Debug.Log("Fired OnGameStarted!");
    }

    public static void FireOnGameStartedServerStatic()
    {
        instance.FireOnGameStartedServer();
    }

    [ServerRpc(RequireOwnership = false)]
    void FireOnGameStartedServer()
    {
        FireOnGameStartedObservers();
    }

    [ObserversRpc]
    void FireOnGameStartedObservers()
    {
        BootstrapNetworkManager.OnGameStarted?.Invoke();
    }

    [ServerRpc(RequireOwnership = false)]
    void CloseScenes(string[] scenesToClose)
    {
        CloseScenesObserver(scenesToClose);
    }
    [ObserversRpc]
    void CloseScenesObserver(string[] scenesToClose)
    {
        foreach (string scene in scenesToClose)
        {
            // Unloads by name through Unity's own scene manager on each observer, not through
            // FishNet's scene loading.
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(scene);
        }
    }
}
