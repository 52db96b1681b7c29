using UnityEngine;

/// <summary>
/// Scrolls a long menu: moves content (a child of this viewport) up or down so that an item
/// sits at the viewport's centre.
/// </summary>
public class GUIMenuScroller : MonoBehaviour
{
	public RectTransform content;

	public void CenterToItem(RectTransform item)
	{
		if (item == null || content == null) {
			return;
		}
		RectTransform viewport = (RectTransform)transform;
		float offset = viewport.rect.center.y - viewport.InverseTransformPoint(item.position).y;
		content.anchoredPosition += new Vector2(0f, offset);
	}
}
