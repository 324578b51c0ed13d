/*
 * Lays a container's children out along a circular arc, like a hand of cards. FanChildren counts
 * the active children, then asks getFanTransform for a position and tilt for each slot index; the
 * results are symmetric around the middle slot. It runs on enable and can be called again after
 * the hand changes.
 */
using UnityEngine;

namespace iron.match.renderers.cards
{
public class FanViewRenderer : MonoBehaviour
{
    [SerializeField] private float childSpacing = 80;
    [SerializeField] private float positionRadius = 500;
    [SerializeField] private float rotationRadius = 10;
    [SerializeField] private float rotationSpacing = 1;
    [SerializeField] private float zSpacing = 0.05f;
    [SerializeField] private Vector3 fanAxis = Vector3.down;

    [SerializeField] private Transform container;
    
    private void OnEnable()
    {
        FanChildren();
    }

    public void FanChildren()
    {
        int count = 0;

        for (int i = 0; i < container.childCount; i++)
        {
            Transform child = container.GetChild(i);

            if (child.gameObject.activeSelf)
            {
                count++;
            }
        }
        
        for (int i = 0; i < count; i++)
        {
            Transform child = container.GetChild(i);
          
            Vector3 pos;
            Quaternion rot;
            getFanTransform(i, count, out pos, out rot);
            child.localPosition = pos;
            child.localScale = Vector3.one;
            child.localRotation = rot;
        }
    }
    
    private void getFanTransform(int index, int total, out Vector3 pos, out Quaternion rot)
    {
        // Offset from the middle slot: 4 children give -1.5, -0.5, 0.5, 1.5, and 3 children give
        // -1, 0, 1.
        float radOffset = (index - total / 2.0f + 0.5f);
        // Arc length divided by radius gives the angle in radians; with the defaults 80 / 500,
        // each step is 0.16 rad.
        float radChange = radOffset * childSpacing / positionRadius;
        float radRotation = radOffset * rotationSpacing / rotationRadius;

        Vector3 originPos = Vector3.zero;

        //Need to do this to get the center point right
        originPos = new Vector3(Mathf.Sin(radChange), Mathf.Cos(radChange), 0);
        originPos *= positionRadius;
        // With the default down axis, the middle slot lands on the origin: (0, 500, 0) + (0, -500,
        // 0) = 0, and a slot at offset 1 sits near (79.7, -6.4).
        originPos += fanAxis * positionRadius;
        originPos.z = zSpacing * radOffset;

        pos = originPos;

        // Radians are converted to degrees; with the defaults, each slot step adds about 5.7
        // degrees of tilt.
        rot = Quaternion.AngleAxis((radRotation * 180 / Mathf.PI), Vector3.back);
    }
}
}
