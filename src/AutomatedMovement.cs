/*
 * Moves the object at a constant velocity each frame. When looping, it recycles its rendered
 * children like a conveyor: the rightmost child that passes rightResetBorder is placed left of the
 * leftmost one. layerParts is kept ordered from rightmost to leftmost, so its head and tail are
 * the two ends of the row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AutomatedMovement : MonoBehaviour
{
    public Vector2 speed = new Vector2(1, 0);
    public Vector2 direction = new Vector2(1, 0);
    public bool isLooping = true;
    public int rightResetBorder = 15;
    public bool useCustomXStart = false;
    public float customXStart = 0;

    private List<Transform> layerParts;

    void Start()
    {
        if (isLooping)
        {
            layerParts = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.GetComponent<Renderer>() != null)
                {
                    layerParts.Add(child);
                }
            }
            // Sorted by world x, highest first. Only direct children with a Renderer take part,
            // and the list is built once, so children added later are ignored.
            layerParts = layerParts.OrderByDescending(t => t.position.x).ToList();
        }
    }

    void Update()
    {
        Vector3 movement = new Vector3(speed.x * direction.x, speed.y * direction.y, 0);

        movement *= Time.deltaTime;
        // Without a Space argument, Translate moves along the object's own axes.
        transform.Translate(movement);

        if (isLooping)
        {
            Transform lastChild = layerParts.FirstOrDefault();

            if (lastChild != null)
            {
                Vector3 lastPosition = lastChild.position;

                if (lastPosition.x > rightResetBorder)
                {
                    Transform firstChild = layerParts.LastOrDefault();
                    Vector3 firstPos = firstChild.transform.position;
                    // Only the x of this bounds size is used. A leftmost child at x = -10 that is
                    // 20 wide sends the recycled child to x = -30.
                    Vector3 objSizeX = firstChild.GetComponent<Renderer>().bounds.max - firstChild.GetComponent<Renderer>().bounds.min;

                    if (useCustomXStart)
                    {
                        lastChild.position = new Vector3(customXStart, lastChild.position.y, lastChild.position.z);
                    }
                    else
                    {
                        lastChild.position = new Vector3(firstPos.x - objSizeX.x, lastChild.position.y, lastChild.position.z);
                    }
                    // Moving it to the tail keeps the rightmost-first order.
                    layerParts.Remove(lastChild);
                    layerParts.Add(lastChild);
                }
            }
        }
    }
}
