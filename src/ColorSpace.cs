/*
 * Samples the colour under the pointer from this object's GUITexture image on every GUI event and
 * writes it to TimerLogic.chosenColor, tinting a second GUITexture as a preview.
 * TimerLogic.colorFieldActive is true only while the pointer is over the image. Start caches the
 * lookups and the screen-to-texture mapping that OnGUI relies on. A click on the image closes the
 * picker through the button component and clears the flag.
 */
using UnityEngine;

public class ColorSpace : MonoBehaviour
{
    private Color tempColor;
    private GUITexture colorSpaceGUITexture;
    private GUITexture colorDisplayGUITexture;
    private Texture2D colorSpace2DTexture;
    private Vector3 textureLowerLeftCornerVector;
    private Vector3 textureShrinkFactorsVector;
    private AdvancedBuildingBlockButton colorPickerButton;
    private TimerLogic timerLogic;

    public GameObject colorPickerButtonPrefab;
    public GameObject colorDisplay;

    // Use this for initialization
    void Start()
    {
        GameObject scriptsGameObject = GameObject.Find("Scripts");
        timerLogic = scriptsGameObject.GetComponent<TimerLogic>();
        colorPickerButton = colorPickerButtonPrefab.GetComponent<AdvancedBuildingBlockButton>();
        colorSpaceGUITexture = gameObject.GetComponent<GUITexture>();
        colorSpace2DTexture = (Texture2D)colorSpaceGUITexture.texture;
        colorDisplayGUITexture = colorDisplay.GetComponent<GUITexture>();
        Vector3 colorSpacePos = Camera.main.ViewportToScreenPoint(transform.position);
        // Texture pixels per screen pixel on each axis: a 256-pixel-wide texture drawn 128 pixels
        // wide gives 2. This is set only here, so a later change in drawn size is not picked up.
        textureShrinkFactorsVector = new Vector3(colorSpace2DTexture.width /
            colorSpaceGUITexture.GetScreenRect().width, colorSpace2DTexture.height /
            colorSpaceGUITexture.GetScreenRect().height, 0);
        // Screen position of the image's lower-left corner, taking the transform position (as
        // viewport coordinates) as the image centre and subtracting half the drawn size.
        textureLowerLeftCornerVector = new Vector3(colorSpacePos.x -
            colorSpaceGUITexture.GetScreenRect().width / 2, colorSpacePos.y -
            colorSpaceGUITexture.GetScreenRect().height / 2, 0);
    }

    public void OnGUI()
    {
        Event e = Event.current;
        Rect rect = colorSpaceGUITexture.GetScreenRect();
        // Event.mousePosition counts y from the top, while GetScreenRect counts from the bottom,
        // so y is flipped before the hit test.
        if (rect.Contains(new Vector2(e.mousePosition.x, Screen.height - e.mousePosition.y)))
        {
            Vector3 globalMousePosVector = Input.mousePosition -
                textureLowerLeftCornerVector;
            // Pointer at (300,200) with corner (236,136) gives (64,64); with factors 2 that is
            // texture pixel (128,128).
            Vector2 pixelUV = Vector3.Scale(globalMousePosVector,
                textureShrinkFactorsVector);
            Color theColor = colorSpace2DTexture.GetPixel((int)pixelUV.x, (int)pixelUV.y);
            timerLogic.chosenColor = theColor;
            // The preview halves every channel, alpha included.
            colorDisplayGUITexture.color = new Color(theColor.r/2, theColor.g/2, theColor.b/2, theColor.a/2);
            if (!timerLogic.colorFieldActive)
            {
                timerLogic.colorFieldActive = true;
            }
        }
        else
        {
            if (timerLogic.colorFieldActive)
            {
                timerLogic.colorFieldActive = false;
            }
        }
    }

    /// <summary>
    /// Unity raises this on release only when the press began on the same object.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        colorPickerButton.CloseColorPicker();
        timerLogic.colorFieldActive = false;
    }
}
