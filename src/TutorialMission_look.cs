using UnityEngine;

public class TutorialMission_look : TutorialMissionScript 
{
	float delta = 0f;
	Vector2 oldMousePos = Vector2.zero;
	Vector2 oldRightStick = Vector2.zero;

    void Update () 
	{
        //Rewired make this a little easier by just putting it all in one place

        //Check Right Stick
        Vector2 curRightStick = rewiredPlayer.GetAxis2D("LookHorizontal", "LookVertical");
        // Stick travel counts only while the stick is off center, so returning to center adds no
        // travel.
        if (curRightStick != Vector2.zero)
        {
            Vector2 joyDif = oldRightStick - curRightStick;
            // Weighted by 20, so a stick movement of about 0.05 is enough to finish.
            delta += joyDif.magnitude * 20f;
            oldRightStick = curRightStick;
        }

        //Check right mouse
        if (Input.GetMouseButton(1))
        {
            Vector2 curMousePos = (Vector2)Input.mousePosition;
            Vector2 mouseDif = oldMousePos - curMousePos;
            // Mouse travel counts only while the right button is held. Weighted by 0.5, so about 2
            // pixels is enough, and the first press can jump from the last stored position.
            delta += mouseDif.magnitude * 0.5f;
            oldMousePos = curMousePos;
        }

        // Travel adds up across frames and is never reset.
        if (delta > 1f)
        {
            OnTaskCompleted();
        }
	}
}
