using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

// NOTE: Raycasts the 3D world under a pointer, with a layer mask (the ground for placing elements). Headless the screen
// is a top view of the ground at PIXELS_PER_UNIT: the pointer's ground point is the world position where it was pressed
// on a world object, moved by the pointer's travel since (screen x to world x, screen y to world z). The hits are the
// colliders straight under that point, nearest first. A press on the UI has no ground point.
public class WorldRaycaster : PhysicsRaycaster
{
    public const float PIXELS_PER_UNIT = 100f;

    private const float RAY_HEIGHT = 100f;

    public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
    {
        Raycast(eventData, resultAppendList, eventMask);
    }

    public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList, int layerMask)
    {
        Vector3 point;
        if (eventData == null || !TryGetGroundPoint(eventData, out point))
        {
            return;
        }

        Ray ray = new Ray(point + Vector3.up * RAY_HEIGHT, Vector3.down);
        foreach (RaycastHit hit in Physics.RaycastAll(ray, RAY_HEIGHT * 2f, layerMask))
        {
            RaycastResult result = new RaycastResult();
            result.gameObject = hit.collider.gameObject;
            result.module = this;
            result.distance = hit.distance;
            result.index = resultAppendList.Count;
            result.worldPosition = hit.point;
            result.worldNormal = hit.normal;
            result.screenPosition = eventData.position;
            resultAppendList.Add(result);
        }
    }

    private static bool TryGetGroundPoint(PointerEventData eventData, out Vector3 point)
    {
        RaycastResult press = eventData.pointerPressRaycast;
        if (press.gameObject == null || press.gameObject.transform is RectTransform)
        {
            point = Vector3.zero;
            return false;
        }

        Vector2 travel = (eventData.position - eventData.pressPosition) / PIXELS_PER_UNIT;
        point = press.worldPosition + new Vector3(travel.x, 0f, travel.y);
        return true;
    }
}
