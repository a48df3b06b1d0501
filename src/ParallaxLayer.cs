/*
 * Shifts a background layer against the given movement in proportion to its factors, and rescales
 * it relative to its scale at Start.
 */
using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
    private Vector3 initialScale;
    public float parallaxFactorX;
    public float parallaxFactorY;
    public bool zoom;

    void Start()
    {
        initialScale = transform.localScale;
    }

    public void Move(float deltaX, float deltaY)
    {
        Vector3 newPos = transform.localPosition;
        // deltaX 2 with factor 0.5 moves the layer 1 unit to the left.
        newPos.x -= deltaX * parallaxFactorX;
        newPos.y -= deltaY * parallaxFactorY;
        transform.localPosition = newPos;
    }

    public void Zoom(float scaleFactor)
    {
        if (zoom)
        {
            // Scaling starts from initialScale, so repeated calls don't compound, and z stays
            // unchanged.
            Vector3 newScale = initialScale;
            newScale.x = initialScale.x * scaleFactor;
            newScale.y = initialScale.y * scaleFactor;
            transform.localScale = newScale;
        }
    }
}
