/*
 * Lays out children vertically while collapsing them toward the top by an Expansion factor between
 * 0 and 1. Dragging vertically changes Expansion directly, and releasing starts Animate, which
 * runs it to fully open or closed. Every change to Expansion marks the layout for rebuild, and
 * children registered through AddDragging keep their anchored position across vertical layout
 * passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class Bar : HorizontalOrVerticalLayoutGroup, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    Canvas canvas;
    float speed;
    [Range(0,1)]
    [SerializeField]
    protected float expansion = 1;
    public float normalizedContractedPadding = 0.1f;
    public float Expansion { 
        get
        {
            return expansion;
        } 
        set
        {
            expansion = value;
            LayoutRebuilder.MarkLayoutForRebuild((RectTransform) transform);
        } 
    }
    /// <summary>
    /// Children being dragged elsewhere; SetLayoutVertical restores their positions after laying
    /// out.
    /// </summary>
    HashSet<RectTransform> dragging = new HashSet<RectTransform>();

    public float minimumSpeed = 0.1f;

    protected Bar()
    {
    }

    public void AddDragging(RectTransform drag)
    {
        dragging.Add(drag);
    }

    public void RemoveDragging(RectTransform drag)
    {
        dragging.Remove(drag);
        LayoutRebuilder.MarkLayoutForRebuild(drag);
        LayoutRebuilder.MarkLayoutForRebuild((RectTransform)transform);
    }

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
        CalcAlongAxis(0, true);
    }

    public override void CalculateLayoutInputVertical()
    {
        CalcAlongAxis(1, true);
    }

    public override void SetLayoutHorizontal()
    {
        SetChildrenAlongAxis(0, true);
    }

    public override void SetLayoutVertical()
    {
        // Dragged children's positions are saved before layout so they can be put back unchanged
        // afterwards.
        var l = dragging.ToList();
        var v = l.Select(c => c.anchoredPosition).ToList();
        SetChildrenAlongAxis(1, true);
        foreach (var d in rectChildren)
        {
            var a = d.anchoredPosition;
            // Expansion 0 places a child at half its height times one plus the padding; with
            // height 100 and padding 0.1 that is 55, while Expansion 1 keeps the laid-out
            // position.
            a.y = Mathf.Lerp(d.sizeDelta.y * 0.5f * (1 + normalizedContractedPadding), d.anchoredPosition.y, Expansion);
            d.anchoredPosition = a;
        }
        for (int i = 0; i < l.Count; i++)
        {
            l[i].anchoredPosition = v[i];
        }
    }

    protected override void Start()
    {
        base.Start();
        canvas = GetComponentInParent<Canvas>().rootCanvas;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stopping by name works because Animate is started by name in OnEndDrag.
        StopCoroutine("Animate");
        speed = 0;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Drag is measured as a fraction of the bar's pixel height, so dragging upward reduces
        // Expansion.
        speed = eventData.delta.y / RectTransformUtility.PixelAdjustRect((RectTransform)transform, canvas).height;
        Expansion = Mathf.Clamp01(Expansion - speed);
        // Converted to a per-second rate so Animate can continue at the drag's pace.
        speed /= Time.deltaTime;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        StartCoroutine("Animate");
    }

    protected IEnumerator Animate()
    {
        // Releasing past halfway opens the bar, otherwise it closes, at the drag's speed in either
        // direction; the speed is at least minimumSpeed, so the animation always finishes.
        bool expand = Expansion > .5f;
        speed = Mathf.Max(Mathf.Abs(speed), minimumSpeed);
        while((expand ? Expansion < 1 : Expansion > 0))
        {
            yield return null;
            Expansion += (expand ? 1 : -1) * Time.deltaTime * speed;
        }
        Expansion = expand ? 1 : 0;
    }
}
