/*
 * Scrolls a vertical layout by dragging. It does not move the content: it drives the
 * VerticalLayoutGroup's top padding negative and forces an immediate layout rebuild. Each
 * following object is shifted by the same amount from the position it had at Start. OnBeginDrag
 * snapshots the heights that OnDrag relies on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(VerticalLayoutGroup))]
public class ScrollArea : MonoBehaviour, IBeginDragHandler, IDragHandler {

    public RectTransform[] followingObjects;

    private VerticalLayoutGroup verticalLayoutGroup;

    private float height;
    private int startingPoint;
    private float delta;

    private KeyValuePair<RectTransform, float>[] followingStartY;
    private float areaHeight;

    void Start() {
        verticalLayoutGroup = GetComponent<VerticalLayoutGroup>();

        followingStartY = followingObjects.Select(o => new KeyValuePair<RectTransform, float>(o, o.localPosition.y)).ToArray();
    }

    public void OnBeginDrag(PointerEventData eventData) {
        areaHeight = (transform.parent as RectTransform).rect.height;
        // Subtracting the current padding gives the content's own height, whatever the scroll
        // offset is.
        height = (transform as RectTransform).rect.height - verticalLayoutGroup.padding.top;
        startingPoint = verticalLayoutGroup.padding.top;
        delta = 0;
    }

    public void OnDrag(PointerEventData eventData) {
        // When the content fits inside the parent there is nothing to scroll.
        if (height - areaHeight <= 0) { return; }

        delta += eventData.delta.y;
        // Example: a 500 area and 800 content keep padding within -300..0. Dragging up makes the
        // padding more negative, which moves the content up. The value is truncated to int.
        verticalLayoutGroup.padding.top = (int)Mathf.Clamp(startingPoint - delta, areaHeight - height, 0);

        foreach (var obj in followingStartY) {
            obj.Key.localPosition = new Vector3(obj.Key.localPosition.x, obj.Value - verticalLayoutGroup.padding.top, obj.Key.localPosition.z);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

}
