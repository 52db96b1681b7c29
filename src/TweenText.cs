/*
 * Slides text displays in from the left and out to the right with iTween. Print and PrintDialog
 * show timed messages that leave by themselves; PrintCustom and HideCustom show and hide any
 * display by hand. Every coroutine starts on this component, so its object must be active.
 */
using UnityEngine;
using System.Collections;

public class TweenText : MonoBehaviour
{

    public TextMesh waveDisplay;
    public Transform dialogBoxRoot;
    public float dialogBoxOffset = 3;

    public void Print(string text, float time)
    {
        // Returns early when inactive, because StartCoroutine fails on an inactive object.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        waveDisplay.gameObject.SetActive(true);

        waveDisplay.text = text;
        // The first child's TextMesh, if any, gets the same text, so both meshes show one string.
        if (waveDisplay.transform.childCount > 0)
        {
            TextMesh textMesh = waveDisplay.transform.GetChild(0).GetComponent<TextMesh>();

            if (textMesh != null)
            {
                textMesh.text = text;
            }
        }

        // Resets the display to a fixed local position before sliding, so a repeated Print starts
        // from the same spot.
        waveDisplay.transform.localPosition = Vector3.forward;

        StartCoroutine(doTween(waveDisplay.transform, time));
    }

    public void PrintDialog(string text, float time)
    {
        dialogBoxRoot.gameObject.SetActive(true);

        dialogBoxRoot.GetComponentInChildren<UnityEngine.UI.Text>().text = text;

        StartCoroutine(doTween(dialogBoxRoot.transform, time));
    }

    public void PrintCustom(Transform display)
    {
        display.gameObject.SetActive(true);
        StartCoroutine(doTween(display, 0));
    }

    public void HideCustom(Transform display)
    {
        StartCoroutine(TweenTextOut(display, 1));
    }

    public void Hide()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(TweenTextOut(waveDisplay.transform, 1));
    }

    /// <summary>
    /// Splits time into two-thirds sliding in and one-third sliding out. For example, 3 seconds
    /// gives 1.998 in and 0.999 out. A time of 0 or less slides in over 2 seconds and stays shown
    /// until hidden.
    /// </summary>
    IEnumerator doTween(Transform display, float time)
    {
        float textInTime = time * 0.666f;
        float textOutTime = time * 0.333f;

        if (time <= 0)
        {
            textInTime = 2;
            textOutTime = 0;
        }

        // New way of doing things
        StartCoroutine(TweenTextIn(display, textInTime));

        if (textOutTime > 0)
        {

            yield return new WaitForSeconds(textInTime);

            // New way of doing things
            StartCoroutine(TweenTextOut(display, textOutTime));
        }
    }

    IEnumerator TweenTextIn(Transform display, float time)
    {
        display.gameObject.SetActive(true);

        float offset = dialogBoxOffset;

        // Special scaling to account for canvas only.
        if (display.GetComponent<RectTransform>() != null)
        {
            // Canvas displays move in UI units, so the default offset of 3 becomes 1500.
            offset *= 500f;
        }

        // MoveFrom starts the display at the offset to the left and tweens it back to its current
        // position.
        iTween.MoveFrom(display.gameObject, display.position - Vector3.right * offset, time);

        yield return null;
    }

    IEnumerator TweenTextOut(Transform display, float time)
    {
        // Restore point: the start, captured before the slide.
        Vector3 originalPos = display.position;

        float offset = dialogBoxOffset;

        // Special scaling to account for canvas only.
        if (display.GetComponent<RectTransform>() != null)
        {
            offset *= 500f;
        }

        iTween.MoveTo(display.gameObject, display.position + Vector3.right * offset, time);

        yield return new WaitForSeconds(time);

        // After the slide, the display is put back at its start, any tween is stopped and the
        // display is deactivated. The next slide-in then begins from the same place.
        display.position = originalPos;

        iTween.Stop(display.gameObject);
        display.gameObject.SetActive(false);
    }
}
