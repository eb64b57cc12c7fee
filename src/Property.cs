/*
 * Networked board space holding a display name, type and synced owner id; each frame it copies the
 * name into the child text label found at server or client start.
 */
using FishNet.Managing.Scened;
using FishNet.Object;
using TMPro;
using UnityEngine;
using static FishNet.Connection.NetworkConnection;
using FishNet.Object.Synchronizing;

public class Property : NetworkBehaviour
{
    public string displayName;
    public string propertyType;
    TMP_Text textLabel;

    /// <summary>
    /// Stays -1 until SetOwnerServerId sets it.
    /// </summary>
    public readonly SyncVar<int> ownerServerId = new SyncVar<int>(-1);

    void InitText()
    {
        if (transform.childCount == 0) { return; }
        if(transform.GetChild(0) != null ) {
            textLabel = GetComponentInChildren<TMP_Text>();
        }
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        InitText();
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        InitText();
    }

    [ServerRpc(RequireOwnership = false)]
    public void SetOwnerServerId(int serverId)
    {
        ownerServerId.Value = serverId;
    }

    // Update is called once per frame
    void Update()
    {
        if (textLabel == null) { return; }
        // Writes only on a difference, so later displayName changes still reach the label.
        if (textLabel.text != displayName)
        {
            textLabel.text = displayName;
        }
    }
}
