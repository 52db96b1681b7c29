// Stand-in for Steamworks.NET's SteamUserStats: there is no Steam client here, so no achievement is set or stored.
namespace Steamworks {
	public static class SteamUserStats {
		public static bool SetAchievement(string pchName) { return false; }

		public static bool StoreStats() { return false; }
	}
}
