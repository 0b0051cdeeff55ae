/*
 * Replaces the 2D physics raycast for UI events. A ray from the main camera through the pointer
 * hits every 2D collider along its length, and each hit becomes a RaycastResult carrying its
 * Renderer's sorting layer and order. The list is then reordered by a nested comparer, and objects
 * without a Renderer keep layer and order 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
[RequireComponent(typeof(Camera))]
public class CorrectPhysics2DRaycaster : Physics2DRaycaster
{
    public CorrectPhysics2DRaycaster()
    {
    }

    public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
    {
        Ray ray = Camera.main.ScreenPointToRay(eventData.position);
        // The infinite length means colliders at any depth along the ray are included.
        RaycastHit2D[] hits = Physics2D.GetRayIntersectionAll(ray, float.PositiveInfinity);
        foreach (RaycastHit2D hit in hits)
        {
            RaycastResult result = new RaycastResult();
            result.distance = hit.distance;
            result.gameObject = hit.collider.gameObject;
            result.screenPosition = eventData.position;
            result.worldPosition = hit.point;
            result.depth = 0;
            result.sortingOrder = 0;
            result.sortingLayer = 0;
            Renderer renderer = result.gameObject.GetComponent<Renderer>();
            if (renderer)
            {
                // The sorter puts higher values first, so higher sorting
                // layers and orders on screen win.
                result.sortingOrder = renderer.sortingOrder;
                result.sortingLayer = renderer.sortingLayerID;
            }
            result.worldNormal = Vector3.forward;
            result.module = this;
            result.index = 0;
            resultAppendList.Add(result);
        }
        // Sorts the whole list passed in, including any entries already in it before this call.
        resultAppendList.Sort(new RaycasterDistanceSorter());
    }

    private class RaycasterDistanceSorter : IComparer<RaycastResult>
    {
        /// <summary>
        /// The tie-break order is higher sortingLayer first, then higher sortingOrder, then smaller
        /// distance. For example, layer 1 order 5 comes before layer 1 order 2 at any distance.
        /// </summary>
        public int Compare(RaycastResult x, RaycastResult y)
        {

            if (x.sortingLayer < y.sortingLayer)
            {
                return 1;
            }
            if (x.sortingLayer > y.sortingLayer)
            {
                return -1;
            }
            if (x.sortingOrder < y.sortingOrder)
            {
                return 1;
            }
            if (x.sortingOrder > y.sortingOrder)
            {
                return -1;
            }
            if (x.distance < y.distance)
            {
                return -1;
            }
            if (x.distance > y.distance)
            {
                return 1;
            }
            return 0;
        }
    } ;
}
