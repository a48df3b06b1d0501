/*
 * Simulates a water surface as a row of spring points, one for each child transform in child
 * order. Start records each child's world x and resting local y. TriggerSplash adds velocity to
 * the point nearest a given x. Each FixedUpdate steps every spring, passes height differences to
 * the neighbouring indices and then moves the children to their new heights.
 */
using UnityEngine;

// Sits on the water object whose children carry a WaterDetector. Each child marks a point of the
// surface; the points are springs that settle back and pass a wave on to their neighbours.
public class ReactiveWater : MonoBehaviour
{
    public float springConstant = 0.02f;
    public float damping = 0.04f;
    public float spread = 0.05f;

    private float[] xPositions;
    private float[] restHeights;
    private float[] heights;
    private float[] velocities;

    void Start()
    {
        int count = transform.childCount;
        xPositions = new float[count];
        heights = new float[count];
        velocities = new float[count];
        restHeights = new float[count];
        for (int i = 0; i < count; i++)
        {
            xPositions[i] = transform.GetChild(i).position.x;
            // x is in world space, for matching splash positions, while the rest height is local,
            // because heights are written back to localPosition.
            restHeights[i] = transform.GetChild(i).localPosition.y;
        }
    }

    /// <summary>
    /// Disturbs the surface point nearest xpos by velocity.
    /// </summary>
    public void TriggerSplash(float xpos, float velocity)
    {
        int nearest = -1;
        for (int i = 0; i < xPositions.Length; i++)
        {
            // On a tie, the earlier index is kept. With no children, nearest stays -1 and the
            // splash is dropped.
            if (nearest < 0 || Mathf.Abs(xPositions[i] - xpos) < Mathf.Abs(xPositions[nearest] - xpos))
            {
                nearest = i;
            }
        }
        if (nearest >= 0)
        {
            velocities[nearest] += velocity;
        }
    }

    void FixedUpdate()
    {
        for (int i = 0; i < heights.Length; i++)
        {
            // The force pulls the height back toward 0 and damps the velocity. For example, height
            // 1 and velocity 0 give a force of -0.02, so the velocity becomes -0.02 and the height
            // 0.98.
            float force = -springConstant * heights[i] - damping * velocities[i];
            velocities[i] += force;
            heights[i] += velocities[i];
        }
        // Deltas are kept so that heights change only after every delta has been worked out from
        // this step's heights; the result then does not depend on loop order.
        float[] leftDeltas = new float[heights.Length];
        float[] rightDeltas = new float[heights.Length];
        for (int i = 0; i < heights.Length; i++)
        {
            if (i > 0)
            {
                leftDeltas[i] = spread * (heights[i] - heights[i - 1]);
                velocities[i - 1] += leftDeltas[i];
            }
            if (i < heights.Length - 1)
            {
                rightDeltas[i] = spread * (heights[i] - heights[i + 1]);
                velocities[i + 1] += rightDeltas[i];
            }
        }
        for (int i = 0; i < heights.Length; i++)
        {
            if (i > 0)
            {
                heights[i - 1] += leftDeltas[i];
            }
            if (i < heights.Length - 1)
            {
                heights[i + 1] += rightDeltas[i];
            }
        }
        // Each surface point shows its height.
        for (int i = 0; i < heights.Length; i++)
        {
            // Assumes the children are the same ones, in the same order, as in Start.
            Vector3 position = transform.GetChild(i).localPosition;
            transform.GetChild(i).localPosition = new Vector3(position.x, restHeights[i] + heights[i], position.z);
        }
    }
}
