/*
 * Plays a staggered entrance for the debriefing screen with DOTween: each From tween starts an
 * element displaced and eases it back to its placed position. The title comes in from 1920 units
 * left, and the subtitle from 1920 units right half a second later. The details rise from 1080
 * units below at one second, and the instructions grow from zero scale at 1.5 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class DebriefingAnimation : MonoBehaviour {

    public RectTransform title;
    public RectTransform subTitle;
    public RectTransform details;
    public RectTransform instructions;
	
	void Start ()
    {
        Vector2 titleDestination = title.anchoredPosition - Vector2.right * 1920f;
        title.DOAnchorPos(titleDestination, 0.5f).From().SetEase(Ease.OutExpo);

        Vector2 subTitleDestination = subTitle.anchoredPosition + Vector2.right * 1920f;
        subTitle.DOAnchorPos(subTitleDestination, 0.5f).From().SetEase(Ease.OutExpo).SetDelay(0.5f);

        Vector2 detailsDestination = details.anchoredPosition - Vector2.up * 1080f;
        details.DOAnchorPos(detailsDestination, 0.5f).From().SetEase(Ease.OutExpo).SetDelay(1f);
        instructions.DOScale(Vector3.zero, 0.5f).From().SetEase(Ease.OutExpo).SetDelay(1.5f);
    }
}
