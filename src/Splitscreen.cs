using UnityEngine;

using Rewired;

//The entire goal of this class is to toggle split screen if someone joins
//and set up the relevant cameras for split screen
public class Splitscreen : MonoBehaviour {
    //This player will be prepared for split screen if player 2 joins
    
    public Transform P2Stuff; //this will be enabled if player 2 involved
    
    public Transform P1CameraHolder;
    public Transform P2CameraHolder;
    
    public Camera P1GUI;
    public Camera P2GUI;
    
    //controllers joined will mean instantiation of new controllers
    public FlightController P1Controller;
    public FlightController P2Controller;

    public bool verticalSplit = false;

    private Rect P1Rect, P2Rect;

    public bool force;

    void Awake() {
        // By default player one gets the top half and player two the bottom half, in normalized
        // viewport coordinates.
        P1Rect = new Rect(0,0.5f,1,0.5f);
        P2Rect = new Rect(0,0,1,0.5f);

        verticalSplit = GameSettings.options.verticalSplit;

        if (verticalSplit) {
            // In vertical split, player one gets the left half and player two the right half.
            P1Rect = new Rect(0,0,0.5f,1);
            P2Rect = new Rect(0.5f,0,0.5f,1);
        }

        //need to determine here
        if (GameSettings.playerCount > 1 || force) {
            SetupSplitscreen();
        }
        else {
            RemoveSplitscreen();
        }
    }
    
    public void RemoveSplitscreen() {
        //any complex instantiations can be left alone because they will
        //already be destroyed.
        
        //this one, though, is technically pre-setup
        this.enabled = false;
        
        // P2Stuff must always be assigned, because it is dereferenced without a null check.
        P2Stuff.gameObject.SetActive(false);
        
        if (P2CameraHolder != null) {
            P2CameraHolder.gameObject.SetActive(false);
        }
        if (P2GUI != null) {
            P2GUI.gameObject.SetActive(false);
        }
        if (P2Controller != null) {
            P2Controller.gameObject.SetActive(false);
        }
    }
    
    private void SetupSplitscreen() {
        P2Stuff.gameObject.SetActive(true);

        if (P2GUI == null) {
            P2GUI = CloneGUICamera(P1GUI.transform);
        }
        P2GUI.gameObject.SetActive(true);
        
        //instantiate if we don't have one set-up at root config
        //NOTE: instantiation order is IMPORTANT for some reason
        if (P2Controller != null) {
            P2Controller.gameObject.SetActive(true);
        }
        // With a P2 controller present, the flight camera is cloned and wired to that controller.
        // Otherwise a generic camera is cloned for player 2.
        if (P2CameraHolder == null) {
            if (P2Controller != null) {
                P2CameraHolder = CloneFlightCamera(P1CameraHolder, P2Controller.transform, P2GUI.transform);
            }
            else {
                GameObject holder = CloneCamera(P1CameraHolder, 2);
                P2CameraHolder = holder.transform;
            }
        }
        P2CameraHolder.gameObject.SetActive(true);
        
        //enable relevant players and adjust the flight cameras
        //for now, this accounts for 2 players.
        foreach (Camera cam in P1CameraHolder.GetComponentsInChildren<Camera>()) {
            cam.rect = P1Rect;
        }
        
        foreach (Camera cam in P2CameraHolder.GetComponentsInChildren<Camera>()) {
            cam.rect = P2Rect;
        }
        
        P1GUI.rect = P1Rect;
        P2GUI.rect = P2Rect;
        Debug.Log("Splitscreen: player 1 sees " + P1Rect + ", player 2 sees " + P2Rect);

        //adjust anchors for vertical split
        if (verticalSplit) {
            foreach (Camera cam in new Camera[] { P1GUI, P2GUI} ) {
                Transform leftAnchor = cam.transform.Find("HUD/LeftAnchor");
                Transform rightAnchor = cam.transform.Find("HUD/RightAnchor");
                if (leftAnchor != null && rightAnchor != null) {
                    // Each HUD is now half as wide, so the left and right anchors move half a unit
                    // toward the centre.
                    leftAnchor.Translate(0.5f,0,0);
                    rightAnchor.Translate(-0.5f,0,0);
                }
            }
        }
    }
    
    //grab the base transform and clone it (for HUD)
    private Camera CloneGUICamera(Transform baseRoot) {
        // Offsetting the clone to the right keeps it from sitting on top of the original HUD
        // camera.
        var offsetVector = Vector3.right * 10;
        
        //dirty approach
        GameObject clone = Instantiate(baseRoot.gameObject, 
                                                   baseRoot.position + offsetVector,
                                                   baseRoot.rotation);
        return clone.GetComponent<Camera>();
    }
    
    //clone the base flight camera with specific input controllers and GUI camera
    private Transform CloneFlightCamera(Transform baseRoot, Transform flightController, Transform guiCamera) {
        // Numbered for player 2, whose camera buttons it then reads.
        GameObject c = CloneCamera(baseRoot, 2);
        //override the GUI roots
        FlightCamera cam = c.GetComponent<FlightCamera>();
        cam.goFastParticles = flightController.Find("GoFastParticles").GetComponent<ParticleSystem>();
        cam.goFastReverseParticles = flightController.Find("GoFastParticlesReverse").GetComponent<ParticleSystem>();
        // The HUD comes from the GUI camera, while the reticle and particles come from player 2's
        // controller.
        cam.guiRoots = new Transform[] {guiCamera.Find("HUD"), flightController.Find("reticle_targettingcone")};
        // Player 2's controls follow their puppet with this camera, and their HUD looks through it.
        flightController.GetComponent<FlightController>().flightCamera = cam;
        flightController.GetComponent<Telemetry>().cam = cam.WorldCamera;
        return c.transform;
    }
    
    private GameObject CloneCamera(Transform baseRoot, int playerNum) {

        GameObject c = Instantiate(baseRoot.gameObject, 
                                            baseRoot.position,
                                            baseRoot.rotation);
        // The player number is appended, so a holder named "Cam" becomes "Cam_2".
        c.name = baseRoot.gameObject.name + "_" + playerNum.ToString();
        
        //find and initialize the input controller we need
        HackMenuPlayer playerHack = c.GetComponent<HackMenuPlayer>();
        if (playerHack != null) {
            playerHack.playerNumber = playerNum;
        }
        return c;
    }

	public void Update() {
	}


}
