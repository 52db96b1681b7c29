// Stand-in for Steamworks.NET's SteamUGC and PublishedFileId_t: there is no Steam client here, so this user is subscribed to no workshop items.
namespace Steamworks {
	public struct PublishedFileId_t {
		public ulong m_PublishedFileId;
	}

	public static class SteamUGC {
		public static uint GetNumSubscribedItems() { return 0; }

		/// <summary>Fills up to cMaxEntries ids and returns how many were written (none).</summary>
		public static uint GetSubscribedItems(PublishedFileId_t[] pvecPublishedFileID, uint cMaxEntries) { return 0; }
	}
}
