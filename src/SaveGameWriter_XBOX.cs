/*
 * Wraps asynchronous connected storage for one player. The constructor creates the storage manager
 * and requests a storage space, and the callback keeps it in m_storage. SaveGame and LoadGame each
 * open or create a named container and write or read a single buffer called MainBuffer. They
 * report back through the callback stored for that operation. Saving or loading has to wait until
 * storage creation has succeeded, because m_storage is used without a check.
 */
using UnityEngine;
using System;
using Storage;

public class SaveGameWriter_XBOX {
	private ConnectedStorage m_storage;

	/// <summary>
	/// Only one callback of each kind is held, so a second save started before the first completes
	/// replaces the first caller's callback.
	/// </summary>
	private Action m_onSaveCompleteEvent;
	private Action<byte[]> m_onLoadCompleteEvent;

	public SaveGameWriter_XBOX( int playerID ) {
		StorageManager.Create();
		DoLoadProfile( playerID );
	}

	protected void DoLoadProfile( int playerID ) {
		Debug.Log( "Creating Storage" );
		ConnectedStorage.CreateAsync( playerID, "Auto", OnConnectedStorageCreated );
	}
	
	private void OnConnectedStorageCreated( ConnectedStorage storage, CreateConnectedStorageOp op ) {
		if( op.Success ) {
			Debug.Log( "Creating Storage Success" );
			Debug.Log( "Try Loading Profile: Auto" );
			m_storage = storage;
		}
		else {
			Debug.Log( "Creating Storage Failed" );
		}
	}

	public void SaveGame( byte[] data, string name, Action saveGameComplete ) {
		m_onSaveCompleteEvent = saveGameComplete;
		DataMap writeMap = DataMap.Create();
		writeMap.AddOrReplaceBuffer( "MainBuffer" , data );
		// Opening or creating means saving to a new name makes a container rather than failing.
		ContainerContext container = m_storage.OpenOrCreateContainer( name );
		container.SubmitUpdatesAsync( writeMap, null, OnSubmitComplete );
	}

	private void OnSubmitComplete( ContainerContext storage, SubmitDataMapUpdatesAsyncOp op ) {
		if( op.Success ) {
			Debug.Log( "Saving Game Success" );
			if( m_onSaveCompleteEvent != null ) {
				m_onSaveCompleteEvent();
			}
		}
		else {
			// A failed save only logs; the caller's callback is not invoked.
			Debug.Log( "Saving Game Failed" );
		}
	}

	public void LoadGame( string name, Action<byte[]> loadGameComplete ) {
		m_onLoadCompleteEvent = loadGameComplete;
		ContainerContext container = m_storage.OpenOrCreateContainer( name );
		container.GetAsync( new[] { "MainBuffer" }, GetAsyncReturns );
	}

	private void GetAsyncReturns( ContainerContext storage, GetDataMapViewAsyncOp op, DataMapView view ) {
		if( op.Success ) {
			Debug.Log( "Loading Game Success" );
			if( m_onLoadCompleteEvent != null ) {
				m_onLoadCompleteEvent( view.GetBuffer( "MainBuffer" ) );
			}
		}
		else {
			Debug.Log( "Loading Game Failed" );
			if( m_onLoadCompleteEvent != null ) {
				// On failure the load callback receives null, so callers must handle a missing
				// buffer.
				m_onLoadCompleteEvent( null );
			}
		}
	}
}
