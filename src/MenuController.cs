/*
 * Moves a selection marker between UI controls under root in response to one player's menu
 * actions, and forwards submit and cancel to the selected control. Update reads an action, picks
 * the next control by sibling order, by a NextMenuControl component or by nearest position in the
 * pressed direction, and hands up and down overflow to menuList's neighbouring chooser.
 * SelectControl updates currentControl, the marker tween, the scroller and onControlSelected
 * together.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
	public event MenuController.OnControlSelected onControlSelected;

	/// <summary>
	/// Sibling index of the selected control, or -1 when none is selected.
	/// </summary>
	public int CurrentIndex
	{
		get
		{
			if (this.currentControl != null)
			{
				return this.currentControl.GetSiblingIndex();
			}
			return -1;
		}
	}

	private void Awake()
	{
	}

	private void Start()
	{
		this.playerNumber = HackMenuPlayer.GetPlayerNumber(base.transform);
		if (this.currentControl != null)
		{
			this.SelectControl(this.currentControl);
		}
	}

	private void Update()
	{
		// Set by OnGUIFocus, this drops input for exactly one frame after the menu gains focus.
		if (this.resetInput)
		{
			this.resetInput = false;
			return;
		}
		if (Time.timeScale <= 0f || Prompt.IsActive)
		{
			return;
		}
		MenuAction menuAction = ControlInput.GetMenuAction(this.playerNumber);
		Transform nextControl = null;
		if (menuAction != MenuAction.None)
		{
			// selectControlsInSiblingOrder overrides findMethod; the component method needs a
			// NextMenuControl on the current control.
			if (this.selectControlsInSiblingOrder || this.findMethod == MenuController.MenuControllerFindMethod.SiblingOrder)
			{
				nextControl = this.GetNextControlInList(menuAction, this.currentControl, this.root);
			}
			else if (this.findMethod == MenuController.MenuControllerFindMethod.NextMenuControlComponent)
			{
				NextMenuControl nextMenuControl = this.currentControl.GetComponent<NextMenuControl>();
				nextControl = nextMenuControl.GetNextControl(menuAction);
			}
			else
			{
				nextControl = this.FindNextControl(menuAction, this.currentControl, this.root);
			}
		}
		// The exit controls hand up or down to the adjacent chooser even when a next control was
		// found.
		if (this.currentControl == this.upExit && menuAction == MenuAction.Up)
		{
			this.menuList.NextChooser(-1);
			return;
		}
		if (this.currentControl == this.downExit && menuAction == MenuAction.Down)
		{
			this.menuList.NextChooser(1);
			return;
		}
		if (nextControl != null)
		{
			this.SelectControl(nextControl);
			GUIAudio.Play(GUIAudioKey.Move);
		}
		else if (this.menuList != null)
		{
			if (menuAction == MenuAction.Up)
			{
				this.menuList.NextChooser(-1);
				return;
			}
			if (menuAction == MenuAction.Down)
			{
				this.menuList.NextChooser(1);
				return;
			}
		}
		if (menuAction == MenuAction.Submit)
		{
			this.Submit();
		}
		else if (menuAction == MenuAction.Cancel)
		{
			this.Cancel();
		}
		// The slider is looked up under currentControl after any move made this frame, and each
		// left or right press shifts its value by 0.1.
		if (this.currentControl != null)
		{
			Slider slider = this.currentControl.GetComponentInChildren<Slider>();
			if (slider != null)
			{
				float step = 0.1f;
				if (menuAction == MenuAction.Right)
				{
					slider.value += step;
				}
				if (menuAction == MenuAction.Left)
				{
					slider.value -= step;
				}
			}
		}
	}

	private void SelectControl(Transform nextControl)
	{
		this.currentControl = nextControl;
		if (this.scroller != null)
		{
			this.scroller.CenterToItem(nextControl.GetComponent<RectTransform>());
		}
		// The marker keeps its own depth and takes the control's world x and y, converted into its
		// parent's local space because the tween runs with islocal.
		Vector3 markerPosition = new Vector3(nextControl.position.x, nextControl.position.y, this.selected.position.z);
		markerPosition = this.selected.parent.InverseTransformPoint(markerPosition);
		iTween.MoveTo(this.selected.gameObject, iTween.Hash(new object[]
		{
			"position",
			markerPosition,
			"time",
			0.05f,
			"islocal",
			true
		}));
		if (this.onControlSelected != null)
		{
			this.onControlSelected(nextControl);
		}
	}

	private Transform GetNextControlInList(MenuAction action, Transform currentControl, Transform controlRoot)
	{
		int siblingIndex = currentControl.GetSiblingIndex();
		int index = siblingIndex;
		int step = 0;
		if (action == MenuAction.Up)
		{
			step = -1;
		}
		else if (action == MenuAction.Down)
		{
			step = 1;
		}
		index += step;
		// Actions other than Up and Down leave step at 0 and return null.
		if (index == siblingIndex)
		{
			return null;
		}
		// With 3 children, Down from index 2 wraps to 0 when cyclical; otherwise it clamps to 2
		// and returns the current control itself, which is then selected again.
		if (this.cyclical)
		{
			if (index >= controlRoot.childCount)
			{
				index = 0;
			}
			else if (index < 0)
			{
				index = controlRoot.childCount - 1;
			}
		}
		else
		{
			index = Mathf.Clamp(index, 0, controlRoot.childCount - 1);
		}
		Transform child = controlRoot.GetChild(index);
		return child;
	}

	public Transform FindNextControl(MenuAction action, Transform currentControl, Transform controlRoot)
	{
		Vector2 menuStick = Vector2.zero;
		if (action == MenuAction.Up)
		{
			menuStick.y = 1f;
		}
		else if (action == MenuAction.Down)
		{
			menuStick.y = -1f;
		}
		else if (action == MenuAction.Right)
		{
			menuStick.x = 1f;
		}
		else if (action == MenuAction.Left)
		{
			menuStick.x = -1f;
		}
		return this.FindNextControl(menuStick, currentControl, controlRoot);
	}

	public Transform FindNextControl(Vector2 menuStick, Transform currentControl, Transform controlRoot)
	{
		Transform closest = null;
		float closestSqrDistance = float.PositiveInfinity;
		float minSqrDistance = 0.01f;
		// Only direct children are scanned. A candidate must be more than 0.1 units away and lie
		// on the pressed side of a pressed axis; the sign alone counts, so from (0,0) pressing Up
		// picks B at (0,3), squared 9, over A at (5,1), squared 26.
		foreach (Transform child in controlRoot)
		{
			if (!(child == currentControl))
			{
				Vector3 offset = child.position - currentControl.position;
				float sqrMagnitude = offset.sqrMagnitude;
				if (sqrMagnitude > minSqrDistance && sqrMagnitude < closestSqrDistance && ((menuStick.x != 0f && offset.x != 0f && Mathf.Sign(offset.x) == Mathf.Sign(menuStick.x)) || (menuStick.y != 0f && offset.y != 0f && Mathf.Sign(offset.y) == Mathf.Sign(menuStick.y))))
				{
					closestSqrDistance = sqrMagnitude;
					closest = child;
				}
			}
		}
		string foundName = "null";
		if (closest != null)
		{
			foundName = closest.name;
		}
		Debug.Log("Trying to move cursor: " + menuStick.ToString() + " found " + foundName);
		return closest;
	}

	public void OnGUIFocus()
	{
		base.gameObject.SetActive(true);
		base.enabled = true;
		// Skips the next Update's input, and falls back to root's first child when nothing was
		// selected.
		this.resetInput = true;
		if (this.currentControl == null)
		{
			this.currentControl = this.root.GetChild(0);
		}
		this.SelectControl(this.currentControl);
	}

	public void OnGUILoseFocus()
	{
		base.enabled = false;
	}

	public void Submit()
	{
		Debug.Log("menu chooser submit!");
		// SendMessage without options requires a receiver, so Unity reports an error if the
		// control has no OnGUISubmit.
		this.currentControl.gameObject.SendMessage("OnGUISubmit");
	}

	public void Cancel()
	{
		if (this.sendMessageOnCancel)
		{
			this.currentControl.gameObject.SendMessage("OnGUICancel");
		}
		else
		{
			ExecuteEvents.Execute<ICancelHandler>(base.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.cancelHandler);
		}
	}

	public MenuController parentMenu;

	public MenuList menuList;

	/// <summary>
	/// Marker tweened onto the selected control.
	/// </summary>
	public Transform selected;

	/// <summary>
	/// Parent whose direct children are the selectable controls.
	/// </summary>
	public Transform root;

	public Transform currentControl;

	public Transform upExit;

	public Transform downExit;

	public Transform leftExit;

	public Transform rightExit;

	public GUIMenuScroller scroller;

	public AudioClip moveSound;

	public MenuController.MenuControllerFindMethod findMethod;

	public bool sendMessageOnCancel;

	public bool selectControlsInSiblingOrder;

	[Tooltip("Choosing the next button at the end of the menu loops back to the beginning (and vice versa)")]
	public bool cyclical;

	private bool resetInput;

	private Rewired.Player rewiredMenuInput;

	private int playerNumber;

	public enum MenuControllerFindMethod
	{
		Closest,
		SiblingOrder,
		NextMenuControlComponent
	}

	public delegate void OnControlSelected(Transform nextControl);
}
