//class that loads mods
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using System.Security.Cryptography;
using System;

/// <summary>
/// Static loader for mod packs: a root folder holds one subfolder per pack, and each pack's Aeros,
/// Skins, Meshes, Missions, Worlds, Environments, Localization and ModPack folders are read from
/// there. Loaded objects are parked under one inactive root object, and coroutines run on a hidden
/// host object, so Init must run before GetPrefab, AddResourcePrefab, audio loading or asset bundle
/// loading.
/// </summary>
public class ModLoader
{
    /// <summary>
    /// Turns a freshly loaded bundle into a ModPackContents; DoAssetBundleLoad calls it before
    /// marking the result loaded.
    /// </summary>
    public delegate ModPackContents AssetBundlePreLoad(AssetBundle bundle);
    /// <summary>
    /// Called once per bundle after its contents are built, with that same bundle and contents.
    /// </summary>
    public delegate void OnAssetBundleLoaded(AssetBundle bundle, ModPackContents contents);
    /// <summary>
    /// Receives every aero that loaded, once DoLoadAeros has gone through all packs.
    /// </summary>
    public delegate void OnLoadComplete(List<GameObject> objects);

    /// <summary>
    /// Subfolder names carry slashes on both sides because they are appended to pack paths from
    /// Directory.GetDirectories, which have no trailing slash, e.g. ".../Mod/PackA" + "/Skins/".
    /// </summary>
    public const string skinsDir = "/Skins/";
    public const string aerosDir = "/Aeros/";
    public const string meshesDir = "/Meshes/";
    public const string texturesDir = "/Textures/";
    public const string missionsDir = "/Missions/";
    public const string worldsDir = "/Worlds/";
    public const string environmentsDir = "/Environments/";
    public const string localizationDir = "/Localization/";

    /// <summary>
    /// Used in the workshop paths and as the folder name GetWorkshopRelativePath searches for.
    /// </summary>
    public const int steam_appid = 381020;//steam app id for sky rogue main game

	/// <summary>
	/// Resolves to a Mod folder beside the game's data folder.
	/// </summary>
	public static string modRootDir = Application.dataPath + "/../Mod/";    
    /// <summary>
    /// Parent of every registered prefab; null until Init or Clear builds it, and GetPrefab and
    /// AddResourcePrefab both depend on it.
    /// </summary>
    public static Transform modResourceRoot;
    public static string steamWorkshopRootDir = Application.dataPath+"/../../../workshop/content/"+steam_appid.ToString()+"/";
    /// <summary>
    /// Same workshop path, one level higher, used only when running as OSXPlayer.
    /// </summary>
    public static string steamWorkshopRootDir_Mac = Application.dataPath+"/../../../../workshop/content/"+ steam_appid.ToString()+"/";
    /// <summary>
    /// Any platform other than OSXPlayer, editors included, gets the non-Mac path.
    /// </summary>
    public static string SteamModRootDir { get {
            if(Application.platform == RuntimePlatform.OSXPlayer)
            {
                return steamWorkshopRootDir_Mac;
            }
            else
            {
                return steamWorkshopRootDir;
            }
        }
    }
    
    public static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();    
    /// <summary>
    /// Runs the coroutines started by LoadAudioClip and LoadAssetBundleAtPath; set by Init.
    /// </summary>
    private static MonoBehaviour coroutineHost;

    /// <summary>
    /// Transform.Find on the resource root matches a child name such as "skin_Red Tiger" for a skin
    /// or the aero's file name such as "jet.aero.json"; it throws if Init has not set
    /// modResourceRoot yet.
    /// </summary>
    public static GameObject GetPrefab(string name)
    {
        Transform tr = modResourceRoot.Find(name);
        if(tr!=null)
        {
            return tr.gameObject;
        }
        return null;
    }
    /// <summary>
    /// Computes the MD5 hash of the contents of this file
    /// </summary>
    /// <param name="filename"></param>
    /// <returns></returns>
    public static byte[] GenerateMD5(string filename)
    {        
        // The @ before filename is C#'s verbatim identifier prefix and changes nothing; hasher and
        // stream are both disposed, and the result is the 16-byte digest.
        using (MD5 md5 = MD5.Create())
        {
            using (var stream = File.OpenRead(@filename))
            {
                return md5.ComputeHash(stream);
            }
        }
    }
    public static void CompareFiles(string filename1, string filename2)
    {
    }

    /// <summary>
    /// The pattern needs forward slashes, so a backslash-separated path returns null; the leftmost
    /// "/&lt;appid&gt;/" wins, and the lazy group still runs to the end of the string because of
    /// the $ anchor.
    /// </summary>
    public static string GetWorkshopRelativePath(string path)
    {
        //find steam app id
        //ex c:/stuff/workshop/content/<appid>/404587/filename.whatever
        // will return 404587/filename.whatever
        Match match = Regex.Match(path, @"\/"+steam_appid.ToString()+@"\/(.+?)$");
        if (match.Success)
        {
            return match.Groups[1].ToString();
        }
        return null;
    }

    //returns the path relative to the game's /Mod/ folder
    public static string GetGameRelativePath(string path)
    {
        // Example: "D:/Game/Data/../Mod/PackA/Aeros/jet.aero.json" gives
        // "PackA/Aeros/jet.aero.json"; the first "/Mod/" is used, and backslash paths give null.
        Match match = Regex.Match(path, @"\/Mod\/(.+?)$");
        if (match.Success)
        {
            return match.Groups[1].ToString();
        }
        return null;
    }

    /// <summary>
    /// Returns the text of the pattern's first capturing group, so the pattern should define one;
    /// null when nothing matches.
    /// </summary>
    public static string GetRegex(string input, string pattern)
    {
        Match match = Regex.Match(input, pattern);
        if(match.Success)
        {
            return match.Groups[1].ToString();
        }
        return null;
    }

    /// <summary>
    /// Calling it again keeps an existing resource root but replaces the coroutine host.
    /// </summary>
    public static void Init()
    {
        //create directories if needed
        InitModDirectory();

        //create reesource root if needed
        InitModResourceRoot();
        //start coroutine host
        InitCoroutineHost();
    }

    public static void InitModDirectory()
    {
        // Creating the folder up front lets GetAllModPackRoots(modRootDir) return an empty array
        // instead of taking its DirectoryNotFoundException branch.
        if (!Directory.Exists(modRootDir))
        {
            Directory.CreateDirectory(modRootDir);
        }
    }

    public static void InitModResourceRoot()
    {
        // Repeat calls do nothing while the root exists; a destroyed root compares equal to null
        // under Unity's overloaded ==, which lets Clear rebuild it.
        if(modResourceRoot!=null)
        {
            return;
        }
        //this `GameObject` collects all loaded resources  (so GetPrefab works)
        string resourceRootName = "ModResourceRoot";
        // If a root object already exists, it is reused by name. This avoids a second root after
        // modResourceRoot has been reset. GameObject.Find skips inactive objects, and the root is
        // always inactive, so every loaded object is searched.
        GameObject resourceRoot = null;
        foreach (GameObject go in Resources.FindObjectsOfTypeAll<GameObject>())
        {
            if (go.name == resourceRootName && go.transform.parent == null) resourceRoot = go;
        }
        if (resourceRoot == null)
        {
            resourceRoot = new GameObject();
            resourceRoot.name = resourceRootName;            
            // Keeps the root, and every prefab parented under it, alive across scene loads.
            GameObject.DontDestroyOnLoad(resourceRoot);
        }
        // With the root inactive, prefabs parented to it stay inactive in the hierarchy even if
        // activated themselves.
        resourceRoot.SetActive(false);
        
        modResourceRoot = resourceRoot.transform;
    }

    /// <summary>
    /// Unloads every recorded bundle, empties Unity's bundle cache, then destroys the resource root
    /// with all prefabs under it and builds a fresh one. DestroyImmediate takes effect at once, so
    /// InitModResourceRoot's scan no longer finds the old root and creates a new one.
    /// </summary>
    public static void Clear()
    {
        // Guards a null list so the loop below always has a list to walk.
        if(loadedBundles==null)
        {
            loadedBundles = new List<AssetBundle>();
        }
        //clear loaded bundles
        for(int i=0;i<loadedBundles.Count;i++)
        {
            AssetBundle bundle = loadedBundles[i];
            if(bundle!=null)
            {
                // Unload(true) also unloads objects that were loaded from the bundle, not only the
                // bundle's file data.
                bundle.Unload(true);
                GameObject.DestroyImmediate(loadedBundles[i]);
            }    
        }
        loadedBundles.Clear();        
        Caching.CleanCache();
        
        
        if(modResourceRoot!=null) GameObject.DestroyImmediate(modResourceRoot.gameObject);
        InitModResourceRoot();
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, and coroutines on the old host stop with it, so
    /// a load started before a second Init may not finish.
    /// </summary>
    private static void InitCoroutineHost()
    {
        //destroy old coroutine host
        if (coroutineHost != null)
        {
            GameObject.Destroy(coroutineHost.gameObject);
        }
        GameObject gameObject = new GameObject();
        gameObject.name = "ModLoader";
        GameObject.DontDestroyOnLoad(gameObject);
        // The HackMenuPlayer component is what serves as the MonoBehaviour on which this class
        // starts its coroutines.
        coroutineHost = gameObject.AddComponent<HackMenuPlayer>();
    }

    /// <summary>
    /// Builds a hidden preview from basePrefab with the PNG on its "graphics" renderer and, when a
    /// matching decal exists, the decal on its "decals" renderer; basePrefab needs both children
    /// and a Description. Decal files themselves return null so callers can pass every PNG, and a
    /// texture that fails to load also gives null.
    /// </summary>
    public static GameObject LoadSkinFile(string modRoot,string path, string[] decalPaths, GameObject basePrefab)
    {        
        GameObject preview = null;
        if (path.EndsWith(@"_DECAL.png"))
        {
            return preview;
        }
        Texture2D skinTexture = Utils.LoadTextureFromFile(path);
        // PathToSkinName maps "Red_Tiger.png" to "Red Tiger", which becomes both the object name
        // "skin_Red Tiger" and the Description short name.
        string skinName = PathToSkinName(path);        
        if (skinTexture != null) {
            preview = GameObject.Instantiate(basePrefab, Vector3.zero, Quaternion.identity);
            preview.name = "skin_" + skinName;
            preview.transform.Find("graphics").GetComponent<MeshRenderer>().material.mainTexture = skinTexture;
            preview.GetComponent<Description>().shortName = skinName;            
            //load the decal if this skin has one
            bool hasDecal = false;
            //search for decal with the SAME NAME as this skin (except with ' DECAL' appended to the end)
            foreach(string p in decalPaths)
            {
                // Example: "Red_Tiger_DECAL.png" becomes "Red Tiger DECAL", then "Red Tiger",
                // matching the skin above; the first matching decal wins.
                string decalSkinName = PathToSkinName(p);                
                decalSkinName = decalSkinName.Replace(" DECAL", string.Empty);                
                if(decalSkinName==skinName)
                {
                    Texture2D decalTexture = Utils.LoadTextureFromFile(p);  
                    preview.transform.Find("decals").GetComponent<MeshRenderer>().material.mainTexture = decalTexture;
                    hasDecal = true;
                    break;
                }
            }
            if(!hasDecal)
            {                
                // Without a matching decal the "decals" child is removed; Destroy takes effect at
                // the end of the frame, so the child is still present when this method returns.
                GameObject.Destroy(preview.transform.Find("decals").gameObject);                
            }
            Debug.Log("Successfully loaded skin: " + preview.name);
            preview.SetActive(false);
        }
        return preview;
    }

    /// <summary>
    /// Scans every pack's Skins folder under rootDir, loads one preview per skin PNG and registers
    /// each under the resource root; packs without a Skins folder are skipped, and a missing
    /// rootDir yields an empty list.
    /// </summary>
    public static List<GameObject> LoadSkins(string rootDir, GameObject basePrefab)
    {
        List<GameObject> skinPrefabs = new List<GameObject>();
        
        string[] modPackDirectories = GetAllModPackRoots(rootDir);
        foreach (string modPackRoot in modPackDirectories)
        {
            string modSkinDir = modPackRoot + skinsDir;
            if (Directory.Exists(modSkinDir))
            {                
                // "*.png" also matches the "_DECAL.png" files; LoadSkinFile returns null for
                // those, so they never become skins.
                string[] skinFiles = Directory.GetFiles(modPackRoot + skinsDir, @"*.png", SearchOption.TopDirectoryOnly);
                string[] decalFiles = Directory.GetFiles(modPackRoot + skinsDir, @"*_DECAL.png", SearchOption.TopDirectoryOnly);                

                foreach (string skinFile in skinFiles)
                {
                    GameObject preview  = LoadSkinFile(modPackRoot,skinFile, decalFiles, basePrefab);
                    if(preview!=null)
                    {
                        skinPrefabs.Add(preview);
                        AddResourcePrefab(preview);
                    }
                }
            }
        }
        return skinPrefabs;
    }

    /// <summary>
    /// Parenting under the inactive root makes the object reachable through GetPrefab by its name.
    /// DontDestroyOnLoad is called while the object is still top level, as Unity applies it only to
    /// root objects; afterwards it survives through the root, which has it too.
    /// </summary>
    public static void AddResourcePrefab(GameObject prefab)
    {
        GameObject.DontDestroyOnLoad(prefab);
        prefab.transform.parent = modResourceRoot;
    }
    //parses a skin name from a file path
    public static string PathToSkinName(string path)
    {
        string name = Path.GetFileName(path);
        name = name.Replace('_', ' ');
        name = name.Replace(@".png", string.Empty);
        name = name.Replace(@".PNG", string.Empty);
        return name;
    }

    /// <summary>
    /// Returns each immediate subfolder as a pack root; only a missing baseDir is caught and turned
    /// into an empty array, other IO errors propagate.
    /// </summary>
    public static string[] GetAllModPackRoots(string baseDir)
    {
        try
        {
            return Directory.GetDirectories(baseDir);            
        }
        catch (DirectoryNotFoundException)
        {
            Debug.Log("No mods loaded, can't find modpack root: "+baseDir);
            return new string[]{};
        }                
    }

    /// <summary>
    /// Collects files matching searchPattern directly inside each pack root, not in its subfolders,
    /// in pack order.
    /// </summary>
    public static List<string> GetAllModPackFiles(string baseDir, string searchPattern)
    {
        var allFiles = new List<string>();
        string[] modPackDirectories = GetAllModPackRoots(baseDir);
        foreach (string modPackRoot in modPackDirectories)
        {                       
            allFiles.AddRange(Directory.GetFiles(modPackRoot, searchPattern, SearchOption.TopDirectoryOnly));            
        }
        return allFiles;
    }
    

    /// <summary>
    /// For every pack with a Missions folder, each "*.mission.json" is deserialized and its site
    /// paths point into the same pack, e.g. worldName "Desert" in ".../Mod/PackA" gives
    /// ".../Mod/PackA/Worlds/Desert/".
    /// </summary>
    public static List<MissionData> LoadMissions(string rootDir)
    {
        List<MissionData> missions = new List<MissionData>();

        string[] modPackDirectories = GetAllModPackRoots(rootDir);
        foreach (string modPackRoot in modPackDirectories)
        {
            string modMissionsDir = modPackRoot + missionsDir;

            string modWorldsDir = modPackRoot + worldsDir;
            string modEnvironmentsDir = modPackRoot + environmentsDir;
            if (Directory.Exists(modMissionsDir))
            {
                string[] missionFiles = Directory.GetFiles(modMissionsDir, @"*.mission.json", SearchOption.TopDirectoryOnly);

                foreach (string missionFile in missionFiles)
                {
                    // LoadMission can return null; as in LoadModPack, that file is skipped.
                    MissionData m = LoadMission(missionFile);
                    if (m == null)
                    {
                        continue;
                    }
                    m.site.fullPath = modWorldsDir + m.site.worldName + "/";
                    // An empty or missing environmentName leaves environmentFullPath null rather
                    // than pointing at the bare Environments folder.
                    if (!string.IsNullOrEmpty(m.site.environmentName))
                    {
                        m.site.environmentFullPath = modEnvironmentsDir + m.site.environmentName + "/";
                    }
                    else
                    {
                        m.site.environmentFullPath = null;
                    }
                    Debug.Log("Loaded mission: " + m.fullPath);
                    Debug.Log("Loaded mission site: " + m.site.fullPath);
                    missions.Add(m);
                }
            }
        }
        return missions;
    }

    /// <summary>
    /// Reads the file, deserializes it with TinyJSON and records fullPath on the result; errors
    /// from reading or parsing are not caught here.
    /// </summary>
    public static MissionData LoadMission(string fullPath)
    {
        string json = Utils.LoadTextFile(fullPath);
        MissionData mission = TinyJSON.JSON.Load(json).Make<MissionData>();
        if (mission != null)
        {
            mission.fullPath = fullPath;
        }
        return mission;
    }

    //Externally loading an aero file is kind of a PITA, so we provide a convenience function here    
    public static void LoadAerosAsync(string rootDir, GameObject baseAeroPrefab, MonoBehaviour host, OnLoadComplete completeHandler)
    {

        // Returns at once; the work runs as a coroutine on the caller's host, so that host must
        // stay active until completeHandler fires.
        host.StartCoroutine(DoLoadAeros(rootDir, baseAeroPrefab, completeHandler));
    }

    /// <summary>
    /// Same scan as LoadAeros, but yields until the end of the frame after each aero file, so a
    /// pack of 10 aeros spreads over at least 10 frames; completeHandler, when not null, receives
    /// the whole list once at the end.
    /// </summary>
    private static IEnumerator DoLoadAeros(string rootDir, GameObject baseAeroPrefab, OnLoadComplete completeHandler)
    {
        List<GameObject> aeros = new List<GameObject>();

        //load contents of /Mod/ directory
        string[] modPackDirectories = GetAllModPackRoots(rootDir);             
             
        foreach (string modPackRoot in modPackDirectories)
        {
            string modPackAerosDir = modPackRoot + aerosDir;            
            //look for aeros
            if (Directory.Exists(modPackAerosDir))
            {
                string[] aeroFiles = Directory.GetFiles(modPackAerosDir, @"*.aero.json", SearchOption.TopDirectoryOnly);

                //Create a GameObject per aero
                foreach (string aeroFile in aeroFiles)
                {
                    GameObject aero = LoadAeroFile(modPackRoot, aeroFile, baseAeroPrefab);
                    if(aero!=null)
                    {
                        aeros.Add(aero);
                        AddResourcePrefab(aero);
                    }
                    // Yields even when the file failed to load, so every file costs one frame.
                    yield return new WaitForEndOfFrame();
                }                
            }            
        }
        if (completeHandler != null)
        {
            completeHandler(aeros);
        }
    }
	
	/// <summary>
	/// Loads one pack folder synchronously: aeros and skins are built and registered under the
	/// resource root, missions deserialized with their site paths set, and localization files only
	/// listed by path. weapons stays empty and loaded stays false here; DoAssetBundleLoad is where
	/// loaded is set.
	/// </summary>
	public static ModPackContents LoadModPack(string modPackRoot, GameObject baseAeroPrefab, GameObject baseSkinPrefab)
	{
		ModPackContents modPackContents = new ModPackContents();
		
		string modPackAerosDir = modPackRoot + aerosDir;            
        //look for aeros
        if (Directory.Exists(modPackAerosDir))
        {
            string[] aeroFiles = Directory.GetFiles(modPackAerosDir, @"*.aero.json", SearchOption.TopDirectoryOnly);

            //Create a GameObject per aero
            foreach (string aeroFile in aeroFiles)
            {
                GameObject aero = LoadAeroFile(modPackRoot, aeroFile, baseAeroPrefab);
                if(aero!=null)
                {
                    modPackContents.aeros.Add(aero);
                    AddResourcePrefab(aero);
                }
                
            }                
        }
        //load skins
        string modSkinDir = modPackRoot + skinsDir;
        if (Directory.Exists(modSkinDir))
        {
            string[] skinFiles = Directory.GetFiles(modPackRoot + skinsDir, @"*.png", SearchOption.TopDirectoryOnly);
            string[] decalFiles = Directory.GetFiles(modPackRoot + skinsDir, @"*_DECAL.png", SearchOption.TopDirectoryOnly);                

            foreach (string skinFile in skinFiles)
            {
                GameObject preview  = LoadSkinFile(modPackRoot,skinFile, decalFiles, baseSkinPrefab);
                if(preview!=null)
                {
                    modPackContents.skins.Add(preview);
                    AddResourcePrefab(preview);
                }
            }
        }

        //load missions
        string modMissionsDir = modPackRoot + missionsDir;
        string modWorldsDir = modPackRoot + worldsDir;
        string modEnvironmentsDir = modPackRoot + environmentsDir;
        
        if (Directory.Exists(modMissionsDir))
        {
            string[] missionFiles = Directory.GetFiles(modMissionsDir, @"*.mission.json", SearchOption.TopDirectoryOnly);

            foreach (string missionFile in missionFiles)
            {
                //missions are just JSON files, load and deserialize those
                //note assigning `.fullPath` is necessary for saving missions to disk.
				string json = Utils.LoadTextFile(missionFile);
                MissionData m = TinyJSON.JSON.Load(json).Make<MissionData>();
                if (m != null)
                {
                    m.fullPath = missionFile;
                    m.site.fullPath = modWorldsDir + m.site.worldName + "/";
                    // As in LoadMissions: null means no custom environment.
                    m.site.environmentFullPath = string.IsNullOrEmpty(m.site.environmentName) ? null : modEnvironmentsDir + m.site.environmentName + "/";
                    Debug.Log("Loaded mission: " + m.fullPath);
                    Debug.Log("Loaded mission site: " + m.site.fullPath);
                    modPackContents.missions.Add(m);
                }
            }
        }

		//load localization
        string modLocalizationDir = modPackRoot + localizationDir;
        if (Directory.Exists(modLocalizationDir))
        {
            // Files are not parsed here; only their full paths are collected.
            string[] locFiles = Directory.GetFiles(modLocalizationDir, @"*.localization.json", SearchOption.TopDirectoryOnly);                            

            foreach (string locFile in locFiles)
            {                
                modPackContents.localizationPaths.Add(locFile);
            }
        }
		
		return modPackContents;
	}

    /// <summary>
    /// Synchronous form of DoLoadAeros: every pack's "*.aero.json" files become hidden aero prefabs
    /// registered under the resource root, all within one frame; files that fail to parse are
    /// skipped.
    /// </summary>
    public static List<GameObject> LoadAeros(string rootDir, GameObject baseAeroPrefab)
    {
        List<GameObject> aeros = new List<GameObject>();

        //load contents of /Mod/ directory
        string[] modPackDirectories = GetAllModPackRoots(rootDir);             
             
        foreach (string modPackRoot in modPackDirectories)
        {
            string modPackAerosDir = modPackRoot + aerosDir;            
            //look for aeros
            if (Directory.Exists(modPackAerosDir))
            {
                string[] aeroFiles = Directory.GetFiles(modPackAerosDir, @"*.aero.json", SearchOption.TopDirectoryOnly);

                //Create a GameObject per aero
                foreach (string aeroFile in aeroFiles)
                {
                    GameObject aero = LoadAeroFile(modPackRoot, aeroFile, baseAeroPrefab);
                    if(aero!=null)
                    {
                        aeros.Add(aero);
                        AddResourcePrefab(aero);
                    }
                }                
            }            
        }        
        return aeros;
    }

    //Externally loading an aero file is kind of a PITA, so we provide a convenience function here
    public static GameObject LoadAeroFile(string modPackRoot, string aeroFile, GameObject baseAeroPrefab)
    {
        // Builds an aero from one JSON description: parse into a ModdingObject, build its
        // transform tree, place it under a copy of baseAeroPrefab, copy template stats, wire
        // hardpoints and start audio loading. The timer covers only this synchronous part; audio
        // clips arrive later through coroutines.
        DateTime before = DateTime.Now;
		string json = Utils.LoadTextFile(aeroFile);                        
        ModdingObject modObj = new ModdingObject();
        // Any parse exception shows a prompt and returns null, so callers skip the file.
        try {
            TinyJSON.JSON.MakeInto(TinyJSON.JSON.Load(json), out modObj);
        }
        catch                 
        {
            Prompt.Print("Couldn't load " + aeroFile + "!\nPlease edit the file and correct any errors.", "ERROR");
            return null;
        }
        
        // LoadAero returns the transform whose proxy id is 0; it must exist, as it is dereferenced
        // below.
        Transform root = ModLoader.LoadAero(modPackRoot, modObj);
        GameObject aeroPrefab = GameObject.Instantiate<GameObject>(baseAeroPrefab, Vector3.zero, Quaternion.identity);
        // The file name, e.g. "jet.aero.json", becomes the name GetPrefab later looks up.
        aeroPrefab.name = Path.GetFileName(aeroFile);
        root.parent = aeroPrefab.transform;
        root.localPosition = Vector3.zero;
        root.localRotation = Quaternion.identity;
        root.localScale = Vector3.one;

        Description desc = aeroPrefab.GetComponent<Description>();
        desc.shortName = modObj.shortName;
        desc.fullName = modObj.fullName;
        desc.description = modObj.description;

        // The template name passes through SkyRogueModLoader.GetAlias before the Resources lookup
        // under "Aeroplane/"; when no template loads, the base prefab's own stats stay.
        string templateName = SkyRogueModLoader.GetAlias(modObj.templateName);


        GameObject template = Resources.Load("Aeroplane/" + templateName) as GameObject;
        if (template != null)
        {
            LoadTemplate(aeroPrefab, template);
        }
        
        LoadoutChassis chassis = aeroPrefab.GetComponent<LoadoutChassis>(); 
		
		chassis.defaultSkinName = modObj.skinName;
		
        // The list is a snapshot and includes root itself, whose parent is aeroPrefab, so root is
        // left alone; only its direct children move up one level, leaving root as an empty child
        // holding the Description.
        List<Transform> children = new List<Transform>(root.GetComponentsInChildren<Transform>());
        foreach (Transform t in children)
        {
            if (t.parent == root)
            {
                t.parent = aeroPrefab.transform;
            }
        }
		
        //attach to appropriate hardpoints
        Airfoil af = aeroPrefab.GetComponent<Airfoil>();
        af.afterburnerTrail = Utils.FindInHierarchy(aeroPrefab.transform, "afterburner");

        WeaponSpawner ws = aeroPrefab.GetComponent<WeaponSpawner>();
        // transform.Find without a slash checks only direct children, which is why root's children
        // were moved up; an absent hardpoint leaves that group's root null, and weaponGroups needs
        // at least five entries.
        ws.weaponGroups[0].root = aeroPrefab.transform.Find("primary");
        ws.weaponGroups[1].root = aeroPrefab.transform.Find("secondary");
        ws.weaponGroups[2].root = aeroPrefab.transform.Find("weapongroup_3");
        ws.weaponGroups[3].root = aeroPrefab.transform.Find("weapongroup_4");
        ws.weaponGroups[4].root = aeroPrefab.transform.Find("special");

        //load engine audio (if any)
        if(!string.IsNullOrEmpty(modObj.engineAudio))
        {
            // Audio paths resolve to "<pack>/Audio/<name>"; clips are assigned asynchronously, and
            // without engineAudio both sources keep whatever the prefab had.
            LoadAudioClip(modPackRoot + @"/Audio/" + modObj.engineAudio, af.engineAudio);

            //try to load a different sound to transition to at low speed (optional, if unspecified, no transition sound is used)
            if (!string.IsNullOrEmpty(modObj.engineAudioHigh))
            {
                LoadAudioClip(modPackRoot + @"/Audio/" + modObj.engineAudioHigh, af.engineAudioHigh);
            }
            else
            {
                //clear clip from airfoil
                af.engineAudioHigh.clip = null;
            }
        }
        TimeSpan after = DateTime.Now - before;
        Debug.Log("Successfully loaded aero: " + root.gameObject.name+" time elapsed (ms): "+after.TotalMilliseconds );
        aeroPrefab.SetActive(false);

        return aeroPrefab;
    }

    #region AssetBundle Modpacks
    //builds the full asset bundle root path give a platform base name (ex for ModPack/win/ the baseName is ModPack)
    public static string GetAssetBundleRoot(string baseName)
    {
        // Defaults to "win" for every platform except OSXPlayer ("mac") and LinuxPlayer ("lin"),
        // editors included; e.g. "ModPack" on Linux gives "ModPack/lin/".
        string subplatform = "win";
            
        if(Application.platform==RuntimePlatform.OSXPlayer)
        {
            subplatform = "mac";
        }
        else if(Application.platform==RuntimePlatform.LinuxPlayer)
        {
            subplatform = "lin";
        }
        return baseName + "/" + subplatform +"/";        
    }

    /// <summary>
    /// Example: ("ModPack", "weapons") on Windows gives "ModPack/win/weapons".
    /// </summary>
    public static string GetAssetBundleName(string baseName, string assetBundleName)
    {
        return GetAssetBundleRoot(baseName) + assetBundleName;
    }
    //a "Modpack" for asset bundles is actually a folder    
    //this function returns the names of bundles in this modpack    
    public static List<string> GetAssetBundleNames(string modpackRoot)
    {
        //each entry in this folder corresponds to an asset bundle
        List<string> pathsArr = new List<string>();
        //check this folder exists
        if (!Directory.Exists(modpackRoot))
        {
            return pathsArr;
        }
        
        // Directory.GetFiles returns full paths, so the list holds paths rather than bare bundle
        // names; only top-level files are taken, minus ".manifest" and ".meta".
        string[] paths = Directory.GetFiles(modpackRoot);                
        foreach (string filePath in paths)
        {
            //do not include manifests
            if(filePath.EndsWith(".manifest"))
            {
                continue;
            }
            //do not include .meta either
            if(filePath.EndsWith(".meta"))
            {
                continue;
            }
            pathsArr.Add(filePath);                        
        }
        return pathsArr;
    }
    //a ModPack's ready resources (prefabs and scriptableobjects) are all stored in a single file, the "ModPack"
    //some .. not entirely straightfoward coroutine stuff under the hood here to load all ModPacks    
    public static void LoadAssetBundleModPack(string modPackRoot, OnAssetBundleLoaded onLoaded)
    {                
        //modpack for asset bundles is just a folder
        string assetBundleModPackRoot = modPackRoot+"/"+GetAssetBundleRoot("ModPack");        
        // The folder is "<pack>/ModPack/<platform>/"; without it nothing is queued and onLoaded
        // never fires.
        if (!Directory.Exists(assetBundleModPackRoot))
        {
            return;
        }
        List<string> assetBundleModPaths = GetAssetBundleNames(assetBundleModPackRoot);                
        //load all at this path        
        for (int i = 0; i < assetBundleModPaths.Count; i++)
        {
            // Paths join a queue shared by all calls; this method returns before any bundle loads,
            // and bundles load one at a time, each finished coroutine starting the next.
            assetBundleLoadQueue.Add(assetBundleModPaths[i]);
        }
        LoadNextInQueue(onLoaded);
        
    }

    /// <summary>
    /// Takes the oldest queued path, first in first out, and starts its load; an empty queue ends
    /// the chain.
    /// </summary>
    private static void LoadNextInQueue(OnAssetBundleLoaded onLoaded)
    {
        if(assetBundleLoadQueue.Count==0)
        {
            return;
        }
        string bundleName = assetBundleLoadQueue[0];
        assetBundleLoadQueue.RemoveAt(0);
        LoadAssetBundleAtPath(bundleName, onLoaded);
    }

    /// <summary>
    /// Needs Init to have created the coroutine host; each bundle goes through
    /// SkyRogueModLoader.LoadSkyRogueAssetBundle as its AssetBundlePreLoad.
    /// </summary>
    private static void LoadAssetBundleAtPath(string bundleName, OnAssetBundleLoaded onLoaded)
    {
        if (!File.Exists(bundleName))
        {
            return;
        }        
        Debug.Log("Loading asset bundle at path: " + bundleName);
        coroutineHost.StartCoroutine(DoAssetBundleLoad(bundleName, SkyRogueModLoader.LoadSkyRogueAssetBundle, onLoaded));
    }

    /// <summary>
    /// Every bundle loaded through DoAssetBundleLoad, kept so Clear can unload them.
    /// </summary>
    private static List<AssetBundle> loadedBundles = new List<AssetBundle>();
    /// <summary>
    /// Pending bundle file paths, consumed from the front by LoadNextInQueue.
    /// </summary>
    private static List<string> assetBundleLoadQueue = new List<string>();
    private static AssetBundlePreLoad hp;

    private static IEnumerator DoAssetBundleLoad(string assetBundlePath, AssetBundlePreLoad loadFunction, OnAssetBundleLoaded onLoaded)
    {
        WWW www = new WWW("file:///" + assetBundlePath);
        yield return www;
        ModPackContents contents = loadFunction(www.assetBundle);
        contents.loaded = true;
        loadedBundles.Add(www.assetBundle);
        onLoaded(www.assetBundle, contents);
        www.Dispose();
        if (assetBundleLoadQueue.Count == 0)
        {
            Debug.Log("Finished loading all bundles in ModPack: " + assetBundlePath);
        }
        else
        {
            LoadNextInQueue(onLoaded);
        }
    }
    #endregion

    /// <summary>
    /// Replaces component T on aero with a fresh Y, copying shared fields through
    /// Utils.CopySharedFields and enabling Y; T is removed with Destroy, so both exist until the
    /// end of the frame. Without T, an error is logged only when requireComponent is true.
    /// </summary>
    public static void AddCustomComponent<T,Y>(GameObject aero, bool requireComponent =true)
        where T:Component
        where Y:Component
    {
        T customComponent = aero.GetComponent<T>();
        if(customComponent!=null)
        {
            Y com = aero.AddComponent<Y>();
            Utils.CopySharedFields(customComponent, com);
            (com as MonoBehaviour).enabled=true;
            GameObject.Destroy(customComponent);            
        }
        else if(requireComponent)
        {
            Debug.LogError("ERROR: expected component on a custom prefab: "+typeof(T).ToString());
        }
    }

    /// <summary>
    /// Copies stats from a template prefab onto host: thrust, speed, turn and throttle tuning, hit
    /// points, base avionics and payload, and upgrade data. Both objects need Airfoil, Destroyable
    /// and LoadoutChassis; upgrade data is copied only when both carry an AeroUpgrader.
    /// </summary>
    public static void LoadTemplate(GameObject host, GameObject template)
    {
        Airfoil af = template.GetComponent<Airfoil>();        
        Destroyable destructible = template.GetComponent<Destroyable>();
        LoadoutChassis loadoutChassis = template.GetComponent<LoadoutChassis>();
        
        AeroUpgrader upgr = template.GetComponent<AeroUpgrader>();
        Airfoil newAF = host.GetComponent<Airfoil>();
        newAF.maxThrust = af.maxThrust;
        newAF.maxSpeed = af.maxSpeed;
        newAF.throttleYprScalar = af.throttleYprScalar;
        newAF.yprSpeed = af.yprSpeed;
        newAF.throttleChangeSpeed = af.throttleChangeSpeed;
        
        Destroyable newDestructible = host.GetComponent<Destroyable>();
        newDestructible.hitPoints = destructible.hitPoints;

        LoadoutChassis loadout = host.GetComponent<LoadoutChassis>();
        loadout.baseAvionics = loadoutChassis.baseAvionics;
        loadout.basePayload = loadoutChassis.basePayload;
        AeroUpgrader newupgr = host.GetComponent<AeroUpgrader>();

        if (newupgr != null && upgr!=null)
        {            
            newupgr.upgradePrefabKey = upgr.upgradePrefabKey;
            newupgr.upgradeCosts = upgr.upgradeCosts;
            newupgr.aeroUpgradeStats = upgr.aeroUpgradeStats;
        }

    }
    

    /// <summary>
    /// Any exception, from a missing file to a TinyJSON parse failure, is caught and yields
    /// default(T), which is null for reference types.
    /// </summary>
    public static T LoadFromFile<T>(string path)
    {
        try
        {
            StreamReader sr = new StreamReader(path);
            string json = sr.ReadToEnd();            
            sr.Close();
            return TinyJSON.JSON.Load(json).Make<T>();
        }
        catch
        {
            Debug.LogError("Couldn't load data (file not found): " + path);
            return default(T);
        }
       
    }

    /// <summary>
    /// Adds a new Description to root with the three text fields and returns root unchanged, so the
    /// call can be chained.
    /// </summary>
    public static Transform AddDescription(ModdingObject moddingObject, Transform root) {

        Description d = root.gameObject.AddComponent<Description>();
        d.shortName = moddingObject.shortName;
        d.fullName = moddingObject.fullName;
        d.description = moddingObject.description;
        return root;
    }

    /// <summary>
    /// Two passes: first every proxy becomes a GameObject with its mesh, material and prefab
    /// spawner, then each is linked to its parent and given its local pose, since a parent may come
    /// later in the dictionary than its child. Built objects are keyed by proxy instance, which
    /// works because modObj.transforms[parentID] returns that same instance. Returns the object
    /// whose id is 0, or null if none.
    /// </summary>
    public static Transform LoadAero(string modPackRoot, ModdingObject modObj)
    {
        // Build tree
        Dictionary<TransformProxy, Transform> builtTransforms = new Dictionary<TransformProxy, Transform>();

        foreach (TransformProxy proxy in modObj.transforms.Values)
        {
            GameObject obj = new GameObject();
            obj.name = proxy.name;

            if (!string.IsNullOrEmpty(proxy.meshName))
            {
                obj.AddComponent<MeshFilter>();
                MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
                // Example: meshName "wing" in ".../Mod/PackA" loads
                // ".../Mod/PackA/Meshes/wing.obj"; the MeshFilter is added first because LoadMesh
                // writes into it.
                string fullMeshPath = modPackRoot + meshesDir + proxy.meshName + ".obj";
                LoadMesh(fullMeshPath, obj.transform);

                // Apply sample materials
                if (obj.name == "decals")
                {
                    // An object named "decals" gets the decal material from TeamSettings, any
                    // other meshed object the regular team material, both taken from index 1.
                    renderer.sharedMaterial = TeamSettings.Instance.teamDecalMaterials[1];
                }
                else
                {
                    renderer.sharedMaterial = TeamSettings.Instance.teamMaterials[1];
                }
            }

            if (!string.IsNullOrEmpty(proxy.prefabName))
            {
                PrefabSpawner spawner = obj.AddComponent<PrefabSpawner>();
                // When no such prefab exists under Resources "ModPrefabs/", the null result is
                // stored as is.
                spawner.prefab = Resources.Load("ModPrefabs/" + proxy.prefabName) as GameObject;
            }
            builtTransforms[proxy] = obj.transform;
        }

        Transform root = null;
        foreach (KeyValuePair<TransformProxy, Transform> kvp in builtTransforms)
        {
            TransformProxy proxy = kvp.Key;
            Transform t = kvp.Value;

            // Found root of the tree, apply Description component
            if (proxy.id == 0)
            {
                root = t;
                AddDescription(modObj, root);
            }

            if (proxy.HasParent())
            {
                TransformProxy parentProxy = modObj.transforms[proxy.parentID];
                Transform parent = builtTransforms[parentProxy];
                // Assigning the parent first and then overwriting local position, rotation and
                // scale makes the JSON values local to the parent; rotation values are Euler
                // angles in degrees. Proxies without a parent keep the default pose.
                t.parent = parent;
                t.localPosition = new Vector3((float)proxy.position[0], (float)proxy.position[1], (float)proxy.position[2]);
                t.localRotation = Quaternion.Euler((float)proxy.rotation[0], (float)proxy.rotation[1], (float)proxy.rotation[2]);
                t.localScale = new Vector3((float)proxy.scale[0], (float)proxy.scale[1], (float)proxy.scale[2]);
            }
        }
        return root;
    }

    /// <summary>
    /// hostTransform needs a MeshFilter, which LoadAero adds before calling. A parse exception
    /// leaves mesh null, so the null branch also prompts; on success the mesh is named after the
    /// file, e.g. "wing" for "wing.obj".
    /// </summary>
    public static void LoadMesh(string loadMeshFromFile, Transform hostTransform)
    {
        if(string.IsNullOrEmpty(loadMeshFromFile) || hostTransform==null)
        {
            return;
        }
        MeshFilter filter = hostTransform.GetComponent<MeshFilter>();        

        //load raw from file
        if (File.Exists(loadMeshFromFile))
        {
            ObjImporter importer = new ObjImporter();
            Mesh mesh = null;
            try {
                mesh = importer.ImportFile(loadMeshFromFile);
            }
            catch(Exception)
            {
                Prompt.Print("Error parsing .obj file " + loadMeshFromFile,"Mesh import error");
            }
            if (mesh == null)
            {
                Prompt.Print("Error loading .obj mesh " + loadMeshFromFile + ", make sure it's 65000 verts or less.","Mesh import error");
            }
            else
            {
                mesh.name = Path.GetFileNameWithoutExtension(loadMeshFromFile);
                filter.mesh = mesh;
            }
        }
        else
        {
            Debug.LogError("Loading mesh failed: file not found: " + loadMeshFromFile);
        }
    }

    /// <summary>
    /// Starts on the shared coroutine host, so Init must have run; returns before the clip is set.
    /// </summary>
    public static void LoadAudioClip(string path, AudioSource hostSource)
    {   
        coroutineHost.StartCoroutine(DoLoadAudioClip(path, hostSource));
    }

    /// <summary>
    /// Loads the file as Ogg Vorbis through UnityWebRequest; errors are reported with a prompt and
    /// leave hostSource unchanged. The yield sits outside the try because C# forbids yield return
    /// inside a try block that has a catch clause.
    /// </summary>
    private static IEnumerator DoLoadAudioClip(string path, AudioSource hostSource)
    {
        using (var www = UnityWebRequest.GetAudioClip(@"file:///" + path, AudioType.OGGVORBIS))
        {
            yield return www.Send();
            try
            {
                if (www.isError)
                {
                    Prompt.Print("Couldn't load modded audio file: " + path + "\n(remember: only .ogg is supported!)", "ERROR");
                }
                else
                {
                    AudioClip clip = DownloadHandlerAudioClip.GetContent(www);
                    clip.name = path;
                    hostSource.clip = clip;
                }
            }
            catch (Exception ex)
            {
                Prompt.Print("Error while loading audio file (" + path + "): " + ex.Message, "ERROR");
            }            
            
        }        
    }


    /// <summary>
    /// Returns each subfolder of every pack's Environments folder as a full path, one level deep;
    /// files there are ignored.
    /// </summary>
    public static List<string> GetEnvironmentPaths(string rootDir)
    {
        List<string> paths = new List<string>();

        string[] modPackDirectories = GetAllModPackRoots(rootDir);
        foreach (string modPackRoot in modPackDirectories)
        {
            string modEnvironmentsDir = modPackRoot + environmentsDir;            
            if (Directory.Exists(modEnvironmentsDir))
            {
                string[] eviroDirs = Directory.GetDirectories(modEnvironmentsDir);                 
                paths.AddRange(eviroDirs);                       
            }
        }
        return paths;
    }
}


//contents loaded from a modpack
public class ModPackContents
{
	/// <summary>
	/// Set true by DoAssetBundleLoad after its preload function returns; LoadModPack leaves it
	/// false.
	/// </summary>
	public bool loaded;
	/// <summary>
	/// Lists start empty rather than null, so loaders can add to them directly.
	/// </summary>
	public List<GameObject> aeros = new List<GameObject>();
	public List<GameObject> skins = new List<GameObject>();
	public List<GameObject> weapons = new List<GameObject>();
	public List<MissionData> missions = new List<MissionData>();
    public List<string> localizationPaths = new List<string>();
}
