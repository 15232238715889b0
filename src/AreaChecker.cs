/*
 * Each frame, reports in InArea whether TransformToCheck lies inside any BoxCollider on this
 * object or its children. Awake turns each collider's min and max corners into world points once,
 * through this object's transform, so the boxes keep their starting placement. Update then tests
 * the target's x and z against every box, and tests y as well only when TestY is set.
 */
using System;
using UnityEngine;

public class AreaChecker : MonoBehaviour
{
    public bool TestY;
    [NonSerialized]
    public Transform TransformToCheck;
    [NonSerialized]
    public bool InArea;

    private struct Box
    {
        public float x1;
        public float y1;
        public float z1;
        public float x2;
        public float y2;
        public float z2;
    }
    /// <summary>
    /// One entry per child BoxCollider, in GetComponentsInChildren order; with no colliders it is
    /// empty and InArea stays false.
    /// </summary>
    private Box[] Boxes;

    void Awake()
    {
        var colliders = GetComponentsInChildren<BoxCollider>();
        Boxes = new Box[colliders.Length];

        int index = 0;
        foreach (var collider in colliders)
        {
            var p1 = transform.TransformPoint(collider.center - collider.size * 0.5f);
            var p2 = transform.TransformPoint(collider.center + collider.size * 0.5f);
            Boxes[index].x1 = p1.x;
            Boxes[index].y1 = p1.y;
            Boxes[index].z1 = p1.z;
            Boxes[index].x2 = p2.x;
            Boxes[index].y2 = p2.y;
            Boxes[index].z2 = p2.z;
            ++index;
        }
    }

    protected virtual void Update()
    {
        InArea = false;
        var x = TransformToCheck.position.x;
        var y = TransformToCheck.position.y;
        var z = TransformToCheck.position.z;

        foreach (var box in Boxes)
        {
            // The comparisons are strict, so a point exactly on a box face counts as outside.
            if (x > box.x1 && z > box.z1 && x < box.x2 && z < box.z2)
            {
                if (!TestY || y > box.y1 && y < box.y2)
                {
                    InArea = true;
                    break;
                }
            }
        }
    }
}
