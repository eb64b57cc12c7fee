// Stand-in for FishNet's managers (FishNet, FishNet.Connection, FishNet.Managing...): a host on this
// machine to which the example adds seats; spawning and scene loading start network behaviours.
using System.Collections.Generic;
using System.Linq;
using FishNet.Connection;
using FishNet.Managing.Scened;
using FishNet.Managing.Server;
using FishNet.Object;
using UnityEngine;

namespace FishNet
{
    public static class InstanceFinder
    {
        public static ServerManager ServerManager { get; } = new ServerManager();
        public static SceneManager SceneManager { get; } = new SceneManager();
    }
}

namespace FishNet.Connection
{
    public class NetworkConnection
    {
        public int ClientId { get; }
        public NetworkConnection(int clientId) { ClientId = clientId; }
        public override string ToString() => "Id [" + ClientId + "]";
    }
}

namespace FishNet.Managing
{
    public class NetworkManager : MonoBehaviour
    {
        /// <summary>The player object spawned for each seat that joins, owned by that seat.</summary>
        public NetworkObject playerPrefab;

        /// <summary>Starts the server (with its clients on this machine) and the scenes already loaded.</summary>
        public void StartHost()
        {
            InstanceFinder.ServerManager.Started = true;
            foreach (string scene in new List<string>(EngineLoop.LoadedScenes)) SceneManager.StartSceneObjects(scene);
        }

        /// <summary>A seat joins: a new connection, and its player object spawned for it.</summary>
        public NetworkConnection AddSeat()
        {
            ServerManager server = InstanceFinder.ServerManager;
            var conn = new NetworkConnection(server.Clients.Count);
            server.Clients[conn.ClientId] = conn;
            server.Spawn(Instantiate(playerPrefab), conn);
            return conn;
        }
    }
}

namespace FishNet.Managing.Server
{
    public class ServerManager
    {
        public Dictionary<int, NetworkConnection> Clients { get; } = new Dictionary<int, NetworkConnection>();
        internal bool Started;

        public void Spawn(NetworkObject nob, NetworkConnection ownerConnection = null) => Spawn(nob.gameObject, ownerConnection);

        public void Spawn(GameObject go, NetworkConnection ownerConnection = null)
            => NetworkBehaviour.Start(new List<NetworkBehaviour>(Behaviours(go)), ownerConnection, true);

        internal static IEnumerable<NetworkBehaviour> Behaviours(GameObject go)
        {
            foreach (Component c in go.GetComponentsInTree())
                if (c is NetworkBehaviour nb) yield return nb;
        }
    }
}

namespace FishNet.Managing.Scened
{
    public class SceneLoadData
    {
        public string[] SceneNames;
        public SceneLoadData(string sceneName) { SceneNames = new[] { sceneName }; }
    }

    public class SceneManager
    {
        public void LoadConnectionScenes(NetworkConnection[] conns, SceneLoadData sceneLoadData)
        {
            foreach (string scene in sceneLoadData.SceneNames)
            {
                if (EngineLoop.LoadedScenes.Contains(scene)) continue;
                UnityEngine.SceneManagement.SceneManager.LoadScene(scene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
                if (InstanceFinder.ServerManager.Started) StartSceneObjects(scene);
            }
        }

        internal static void StartSceneObjects(string scene)
        {
            var behaviours = new List<NetworkBehaviour>();
            foreach (GameObject go in EngineLoop.SceneObjects(scene))
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is NetworkBehaviour nb) behaviours.Add(nb);
            NetworkBehaviour.Start(behaviours, null, false);
        }
    }
}
