/*
 * Moves a selection marker among the children of root from one player's menu input. Each
 * directional press picks the nearest child lying in that direction. Cancel hands control back to
 * the parent MenuList.
 */
using UnityEngine;

public class LoadoutChooser : MonoBehaviour
{
    public Chooser selectedSlotChooser;
    public Chooser primaryWeaponChooser;
    public Chooser[] secondaryWeaponChoosers;
    public Chooser aeromodChooser;
    public TextMesh label_stats;
    public TextMesh label_cost;
    public TextMesh label_player_scrap;

    public Transform selected;

    public Transform root;

    public Transform currentControl;

    public Transform upExit;
    public Transform downExit;
    public Transform leftExit;
    public Transform rightExit;

    protected int playerNumber;

    void Start()
    {
        // The player number comes from HackMenuPlayer for this transform and selects whose input
        // is read.
        playerNumber = HackMenuPlayer.GetPlayerNumber(transform);
    }

    void Update()
    {
        MenuAction menuAction = ControlInput.GetMenuAction(playerNumber);

        // begin at index [0] if no default control is set
        if (currentControl == null)
        {
            // root must have at least one child, or GetChild throws.
            currentControl = root.GetChild(0);
        }

        if (currentControl == upExit && menuAction == MenuAction.Up)
        {
        }
        else if (currentControl == downExit && menuAction == MenuAction.Down)
        {
        }
        else if (currentControl == leftExit && menuAction == MenuAction.Left)
        {
        }
        else if (currentControl == rightExit && menuAction == MenuAction.Right)
        {
        }

        // a default we can move to, off the grid
        Transform setControlTo = null;

        if (menuAction == MenuAction.Cancel)
        {
            // Cancel maps to no direction, so FindNextControl below gets a zero stick, returns
            // null and the marker stays put.
            transform.GetComponentInParent<MenuList>().NextChooser(-1);
        }

        if (menuAction != MenuAction.None)
        {
            setControlTo = FindNextControl(menuAction, currentControl, root);
        }

        // no way to track a null transform, but i put this here anyway, for security
        if (setControlTo != null)
        {
            currentControl = setControlTo;
            // The marker takes the control's x and y but keeps its own z depth.
            selected.position = new Vector3(setControlTo.position.x, setControlTo.position.y, selected.position.z);
        }
    }

    public Transform FindNextControl(MenuAction action, Transform currentControl, Transform controlRoot)
    {
        // Actions other than the four directions leave the stick at zero.
        Vector2 menuStick = Vector2.zero;

        if (action == MenuAction.Up)
        {
            menuStick.y = 1;
        }
        else if (action == MenuAction.Down)
        {
            menuStick.y = -1;
        }
        else if (action == MenuAction.Right)
        {
            menuStick.x = 1;
        }
        else if (action == MenuAction.Left)
        {
            menuStick.x = -1;
        }

        return FindNextControl(menuStick, currentControl, controlRoot);
    }

    /// <summary>
    /// Picks the nearest sibling by squared distance whose offset agrees in sign with the stick on
    /// either axis. Example: from (0,0) pressing Right, candidates (2,5) and (3,0) have squared
    /// distances 29 and 9, both with positive x, so (3,0) wins; (-1,0) is closer but lies the wrong
    /// way. It returns null when nothing qualifies.
    /// </summary>
    public Transform FindNextControl(Vector2 menuStick, Transform currentControl, Transform controlRoot)
    {
        // a default we can move to, off the grid
        Transform setControlTo = null;

        // just compare the distances between all children of current root
        float dist = float.PositiveInfinity;

        foreach (Transform potentialControl in controlRoot)
        {
            if (potentialControl == currentControl)
            {
                continue;
            }
            Vector3 directionVector = potentialControl.position - currentControl.position;

            float currentDist = directionVector.sqrMagnitude;
            // The direction test runs only for candidates closer than the best so far.
            if (currentDist < dist)
            {
                // menu directions/menuStick and potentialControl direction match?
                // A zero offset lies neither way (Sign(0) is 1).
                if (menuStick.x != 0 && directionVector.x != 0 && Mathf.Sign(directionVector.x) == Mathf.Sign(menuStick.x)
                || menuStick.y != 0 && directionVector.y != 0 && Mathf.Sign(directionVector.y) == Mathf.Sign(menuStick.y))
                {
                    dist = currentDist;
                    setControlTo = potentialControl;
                }
            }
        }
        return setControlTo;
    }

    public void OnActivate()
    {
    }

	public void Submit () {
	}
}
