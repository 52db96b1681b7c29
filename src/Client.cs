/*
 * Connects to a server through Unity's legacy networking, either at a fixed local address or from
 * given host data, and takes the server's world seed by RPC.
 */
using UnityEngine;
using System;

public class Client : MonoBehaviour {

	
	void Start () {
        
	}

    ///
    /// Connections
    /// 
    public void TryConnect()
    {
        Network.Connect("127.0.0.1", 25052);
    }

    void JoinServer(HostData hostData)
    {
        Network.Connect(hostData);
    }

    void OnConnectedToServer()
    {
        Debug.Log("NETWORK: Joined server as client");
    }

    /// RPC

    [RPC]
    void SyncSeed(int newSeed)
    {
        // The global random state and the world generator both get the same seed.
        UnityEngine.Random.seed = newSeed;
        WorldGenerator.syncSeed = newSeed;

        Debug.Log("NETWORK [RPC] : SyncSeed " + newSeed);
    }

}
