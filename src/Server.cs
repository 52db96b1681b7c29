using UnityEngine;
using System;
using System.Collections.Generic;


public class Server : MonoBehaviour {

    private string typeName = "SkyRogue";
    private string gameName = "Test";

    public Dictionary<string,Transform> players;


    void Start()
    {
        players = new Dictionary<string,Transform>();
    }

    public void StartServer()
    {
        // type of connection, port #, useNat
        Network.InitializeServer(4, 25052, !Network.HavePublicAddress());
    }

    void OnServerInitialized()
    {
        Debug.Log("NETWORK: Server Online");

        // start the world generator syncing.
        WorldGenerator.syncSeed = UnityEngine.Random.seed;
    }

    // Once this client joins, let them know the seed has been synced
    // so they may generate their own world with those pointers.
    void OnPlayerConnected(NetworkPlayer player)
    {
        Debug.Log("NETWORK: Synced seed with client: " + WorldGenerator.syncSeed);
        // RPCMode.Others sends the seed to everyone except the server, so clients that joined
        // earlier receive it again.
        GetComponent<NetworkView>().RPC("SyncSeed", RPCMode.Others, WorldGenerator.syncSeed);
    }

    public void Spawn(NetworkPlayer networkPlayer, Loadout loadout, Transform spawnPoint)
    {
        string loadJson = loadout.ToJson();
        // The loadout travels as JSON because RPC arguments are limited to simple types.
        GetComponent<NetworkView>().RPC("SpawnPlayer", RPCMode.Others,
            new object[]{networkPlayer, Network.AllocateViewID(), loadJson, spawnPoint.position, spawnPoint.rotation});

        string txt = string.Format("{0} has spawned.", networkPlayer.guid);
        Debug.Log(txt);
    }

    [RPC]
    void SpawnPlayer(NetworkPlayer networkPlayer, NetworkViewID networkViewID, string loadoutJson, Vector3 spawnPosition, Quaternion spawnRotation)
    {
        // Check if the Dictionary contains this player already
        // (e.g. this client is the one spawning)
        if (!players.ContainsKey(networkPlayer.guid)) {
            Loadout loadout = Loadout.FromJson(loadoutJson);

            // The temporary spawn point object is never destroyed here and stays in the scene.
            GameObject spawnPointObj = new GameObject( );
            Transform spawnPoint = spawnPointObj.transform;
            spawnPoint.name = "_tempSpawnPoint";
            spawnPoint.position = spawnPosition;
            spawnPoint.rotation = spawnRotation;
            // Team number is players.Count+1, so teams are numbered from 1 in arrival order.
            Fighter player = AirbaseSpawner.SpawnFighter(loadout.aeroPrefab, spawnPosition, spawnRotation, players.Count+1, loadout, null, 0);

            Director.Instance.SetupPlayerFighter(spawnPoint, null, player);

            // The view ID has to come from the allocating side so every peer addresses the same
            // NetworkView.
            player.GetComponent<NetworkView>().viewID = networkViewID;

            players.Add(networkPlayer.guid, player.transform);
        }
    }

	
}
