/*
 * Collects the direct children that carry a ParallaxLayer at Start and forwards every Move and
 * Zoom call to each of them. Calls made before Start reach no layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallaxBackground : MonoBehaviour
{
    private List<ParallaxLayer> parallaxLayers = new List<ParallaxLayer>();

    void Start()
    {
        SetLayers();
    }

    private void SetLayers()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            ParallaxLayer layer = transform.GetChild(i).GetComponent<ParallaxLayer>();

            if (layer != null)
            {
                // i counts all children, so names skip numbers wherever a child has no layer.
                layer.name = "Layer" + i;
                parallaxLayers.Add(layer);
            }
        }
    }

    public void Move(float deltaX, float deltaY)
    {
        foreach (ParallaxLayer layer in parallaxLayers)
        {
            layer.Move(deltaX, deltaY);
        }
    }

    public void Zoom(float scaleFactor)
    {
        foreach (ParallaxLayer layer in parallaxLayers)
        {
            layer.Zoom(scaleFactor);
        }
    }
}
