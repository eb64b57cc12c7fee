// Stand-in for Steamworks.NET's SteamFriends: no sign-in is checked or faked. Each seat stands for one
// machine signed in to one account; the example sets the persona of the seat that is joining.
namespace Steamworks
{
    public static class SteamFriends
    {
        /// <summary>Stand-in only: the persona name of the seat that is joining, set by the example.</summary>
        public static string JoiningPersona = "";

        public static string GetPersonaName() => JoiningPersona;
    }
}
