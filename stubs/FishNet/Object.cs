// Stand-in for FishNet (FishNet.Object): network behaviours, RPC attributes and RPC delivery.
// Every seat is a client on this one machine, which is also the server ("hot seat").
using System;
using System.Collections.Generic;
using System.Reflection;
using FishNet.Connection;
using UnityEngine;

namespace FishNet.Object
{
    [AttributeUsage(AttributeTargets.Method)] public sealed class ServerRpcAttribute : Attribute { public bool RequireOwnership = true; }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ObserversRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class TargetRpcAttribute : Attribute { }

    public sealed class NetworkObject : MonoBehaviour { }

    public abstract class NetworkBehaviour : MonoBehaviour
    {
        internal NetworkConnection owner;
        internal bool startedServer, startedClient;

        public virtual void Awake() { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }

        /// <summary>All seats are local: true for an object that any seat owns.</summary>
        public bool IsOwner => owner != null;
        public bool IsServerInitialized => startedServer;
        public NetworkConnection Owner => owner;
        public int OwnerId => owner?.ClientId ?? -1;
        public FishNet.Managing.Server.ServerManager ServerManager => InstanceFinder.ServerManager;
        public FishNet.Managing.Scened.SceneManager SceneManager => InstanceFinder.SceneManager;

        /// <summary>Network start: OnStartServer for every behaviour, then OnStartClient for every behaviour.</summary>
        internal static void Start(List<NetworkBehaviour> behaviours, NetworkConnection owner, bool setOwner)
        {
            foreach (NetworkBehaviour nb in behaviours)
            {
                if (setOwner) nb.owner = owner;
                if (nb.startedServer) continue;
                nb.startedServer = true;
                Call(nb.OnStartServer);
            }
            foreach (NetworkBehaviour nb in behaviours)
            {
                if (nb.startedClient || nb == null) continue;
                nb.startedClient = true;
                Call(nb.OnStartClient);
            }
        }

        static void Call(Action message)
        {
            try { message(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>
    /// RPC delivery. The weaver turns each call of an RPC method into Enqueue; each frame, before
    /// Update, the calls queued before that frame began run in order.
    /// </summary>
    public static class RpcQueue
    {
        static readonly List<(object target, MethodBase method, object[] args)> queue = new List<(object, MethodBase, object[])>();

        static RpcQueue()
        {
            EngineLoop.PreUpdate += RunFrame;
        }

        public static void Enqueue(object target, RuntimeMethodHandle method, object[] args)
            => queue.Add((target, MethodBase.GetMethodFromHandle(method), args));

        static void RunFrame()
        {
            var due = queue.ToArray();
            queue.Clear();
            foreach (var (target, method, args) in due)
            {
                if (target is UnityEngine.Object o && o == null) continue;
                try { method.Invoke(target, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }
    }
}
