/*
 * Shows the current level's danger by swapping this object's GUITexture image for one of five
 * public textures, chosen by an integer code from 1 to 5.
 */
using UnityEngine;

public class DangerDisplay : MonoBehaviour
{
    public Texture2D windTexture;
    public Texture2D shootingStarTexture;
    public Texture2D acidDropTexture;
    public Texture2D fallingRockTexture;
    public Texture2D fireflyTexture;

    /// <summary>
    /// Any code outside 1 to 5, such as 0 or 6, matches no branch and leaves the current texture
    /// unchanged. Each branch looks up the GUITexture again, so this object must carry one.
    /// </summary>
    public void SetNewTexture(int levelDangerCode)
    {
        if (levelDangerCode == 1)//"Wind"
        {
            gameObject.GetComponent<GUITexture>().texture = windTexture;
        }
        else if (levelDangerCode == 2)//"Shooting Stars"
        {
            gameObject.GetComponent<GUITexture>().texture = shootingStarTexture;
        }
        else if (levelDangerCode == 3)//"Acid Drop"
        {
            gameObject.GetComponent<GUITexture>().texture = acidDropTexture;
        }
        else if (levelDangerCode == 4)//"Falling Rock"
        {
            gameObject.GetComponent<GUITexture>().texture = fallingRockTexture;
        }
        else if (levelDangerCode == 5)//"Firefly"
        {
            gameObject.GetComponent<GUITexture>().texture = fireflyTexture;
        }
    }
}
