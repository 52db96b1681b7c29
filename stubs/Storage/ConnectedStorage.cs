// Stand-in for the Xbox connected storage API (namespace Storage): containers of named buffers kept in memory for the run.
using System;
using System.Collections.Generic;

namespace Storage {
	public static class StorageManager {
		internal static bool created;

		public static void Create() {
			created = true;
		}
	}

	public class CreateConnectedStorageOp {
		public bool Success { get; internal set; }
	}

	public class SubmitDataMapUpdatesAsyncOp {
		public bool Success { get; internal set; }
	}

	public class GetDataMapViewAsyncOp {
		public bool Success { get; internal set; }
	}

	/// <summary>Buffers to write, by name.</summary>
	public class DataMap {
		internal readonly Dictionary<string, byte[]> buffers = new Dictionary<string, byte[]>();

		public static DataMap Create() {
			return new DataMap();
		}

		public void AddOrReplaceBuffer(string name, byte[] data) {
			buffers[name] = (byte[])data.Clone();
		}
	}

	/// <summary>Buffers read back from a container.</summary>
	public class DataMapView {
		readonly Dictionary<string, byte[]> buffers;

		internal DataMapView(Dictionary<string, byte[]> buffers) {
			this.buffers = buffers;
		}

		public byte[] GetBuffer(string name) {
			byte[] b;
			return buffers.TryGetValue(name, out b) ? (byte[])b.Clone() : null;
		}
	}

	public class ContainerContext {
		internal readonly Dictionary<string, byte[]> buffers = new Dictionary<string, byte[]>();

		/// <summary>Writes the updates, removes the named deletes (may be null), then calls back.</summary>
		public void SubmitUpdatesAsync(DataMap updates, string[] deletes, Action<ContainerContext, SubmitDataMapUpdatesAsyncOp> callback) {
			foreach (KeyValuePair<string, byte[]> b in updates.buffers) buffers[b.Key] = b.Value;
			if (deletes != null) {
				foreach (string d in deletes) buffers.Remove(d);
			}
			callback(this, new SubmitDataMapUpdatesAsyncOp { Success = true });
		}

		/// <summary>Reads the named buffers; fails when one of them was never written.</summary>
		public void GetAsync(string[] names, Action<ContainerContext, GetDataMapViewAsyncOp, DataMapView> callback) {
			Dictionary<string, byte[]> found = new Dictionary<string, byte[]>();
			bool ok = true;
			foreach (string n in names) {
				byte[] b;
				if (buffers.TryGetValue(n, out b)) found[n] = b;
				else ok = false;
			}
			callback(this, new GetDataMapViewAsyncOp { Success = ok }, ok ? new DataMapView(found) : null);
		}
	}

	/// <summary>One user's storage space; spaces and their containers live until the engine resets.</summary>
	public class ConnectedStorage {
		static readonly Dictionary<string, ConnectedStorage> spaces = new Dictionary<string, ConnectedStorage>();
		readonly Dictionary<string, ContainerContext> containers = new Dictionary<string, ContainerContext>();

		/// <summary>Opens the user's named space; fails if StorageManager.Create was not called.</summary>
		public static void CreateAsync(int userId, string name, Action<ConnectedStorage, CreateConnectedStorageOp> callback) {
			ConnectedStorage s = null;
			if (StorageManager.created) {
				string key = userId + "/" + name;
				if (!spaces.TryGetValue(key, out s)) spaces[key] = s = new ConnectedStorage();
			}
			callback(s, new CreateConnectedStorageOp { Success = s != null });
		}

		public ContainerContext OpenOrCreateContainer(string name) {
			ContainerContext c;
			if (!containers.TryGetValue(name, out c)) containers[name] = c = new ContainerContext();
			return c;
		}
	}
}
