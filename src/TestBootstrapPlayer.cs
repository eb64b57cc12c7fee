/*
 * Sets the Steam display name to the owner's id number.
 */
using FishNet.Connection;
using Steamworks;

public class TestBootstrapPlayer : BootstrapPlayer
{
    public override void InitBootstrapPlayer()
    {
        SetSteamDisplayName(OwnerId.ToString());
    }
}
