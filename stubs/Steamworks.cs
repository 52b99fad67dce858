// Stand-in for Steamworks.NET, the outside Steam client wrapper LogoPresent._FetchAvatar names
// (that coroutine is never started). There is no Steam client here, so every call answers
// "no avatar": handle 0, size 0 x 0, no pixels.
namespace Steamworks
{
    /// <summary>A Steam user id.</summary>
    public struct CSteamID { }

    public static class SteamUser
    {
        /// <summary>No Steam user is signed in: the empty id.</summary>
        public static CSteamID GetSteamID() => default;
    }

    public static class SteamFriends
    {
        /// <summary>Avatar image handle: 0, "no avatar" (-1 would mean "still loading").</summary>
        public static int GetLargeFriendAvatar(CSteamID steamIDFriend) => 0;
    }

    public static class SteamUtils
    {
        /// <summary>No image behind any handle: false, 0 x 0.</summary>
        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            pnWidth = 0;
            pnHeight = 0;
            return false;
        }

        /// <summary>No image behind any handle: false, the buffer is left as it was.</summary>
        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize) => false;
    }
}
