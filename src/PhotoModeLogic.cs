/*
 * Fades groups of sprites by changing only the alpha of their colour, driven either by camera size
 * or by a direct alpha value. Start caches the SpriteRenderers under four assigned root objects.
 * FadeObjects and SetAlphaValues then apply one alpha to three groups and its complement to the
 * dynamic normal foreground, so that group appears as the others fade. Start must have run before
 * either method, because the arrays are filled only there.
 */
using UnityEngine;

public class PhotoModeLogic : MonoBehaviour
{
    /// <summary>
    /// These arrays are filled once in Start, so renderers added under the roots later are not
    /// included.
    /// </summary>
    SpriteRenderer[] backgroundRenderer;
    SpriteRenderer[] foregroundRenderer;
    SpriteRenderer[] dynamicForegroundPhotoRenderer;
    SpriteRenderer[] dynamicForegroundNormalRenderer;

    public GameObject backgroundStuff;
    public GameObject staticForegroundStuff;
    public GameObject dynamicForegroundPhotoStuff;
    public GameObject dynamicForegroundNormalStuff;

    //Find all Spriterenderers and add them to an array of Spriterenderers
    void Start()
    {
        backgroundRenderer = backgroundStuff.GetComponentsInChildren<SpriteRenderer>();
        foregroundRenderer = staticForegroundStuff.GetComponentsInChildren<SpriteRenderer>();
        dynamicForegroundPhotoRenderer = dynamicForegroundPhotoStuff.GetComponentsInChildren<SpriteRenderer>();
        dynamicForegroundNormalRenderer = dynamicForegroundNormalStuff.GetComponentsInChildren<SpriteRenderer>();
    }

    //Fade out objects (only alpha values not the actual gameobjects)
    public void FadeObjects(float cameraSize, float photoEndFadeSize)
    {
        // Alpha drops by 0.1 for each unit the camera size is below photoEndFadeSize. For example,
        // an end size of 15 and a camera size of 10 give 1 - 5/10 = 0.5, and equal sizes give 1.
        float calculatedAlphaValue = 1- ((photoEndFadeSize - cameraSize) / 10);

        //Background objects
        foreach (var _spriteRenderer in backgroundRenderer)
        {
            SetAlpha(_spriteRenderer, calculatedAlphaValue);
        }

        //Foreground objects
        foreach (var _spriteRenderer in foregroundRenderer)
        {
            SetAlpha(_spriteRenderer, calculatedAlphaValue);
        }

        //Foreground objects
        foreach (var _spriteRenderer in dynamicForegroundPhotoRenderer)
        {
            SetAlpha(_spriteRenderer, calculatedAlphaValue);
        }

        foreach(var _spriteRenderer in dynamicForegroundNormalRenderer)
        {
            // This is the complement of the other groups: at 0.5 both sides are half visible, and
            // at 1 this group is fully transparent.
            SetAlpha(_spriteRenderer, 1-calculatedAlphaValue);
        }
    }

    public void SetAlphaValues(float alphaValue)
    {
        //Background objects
        foreach (var _spriteRenderer in backgroundRenderer)
        {
            SetAlpha(_spriteRenderer, alphaValue);
        }

        //Foreground objects
        foreach (var _spriteRenderer in foregroundRenderer)
        {
            SetAlpha(_spriteRenderer, alphaValue);
        }

        //Foreground objects
        foreach (var _spriteRenderer in dynamicForegroundPhotoRenderer)
        {
            SetAlpha(_spriteRenderer, alphaValue);
        }

        foreach (var _spriteRenderer in dynamicForegroundNormalRenderer)
        {
            SetAlpha(_spriteRenderer, 1-alphaValue);
        }
    }

    void SetAlpha(SpriteRenderer spriteRenderer, float alphaValue)
    {
        var color = spriteRenderer.color;
        // Color is a struct, so the changed copy must be assigned back for the new alpha to take
        // effect.
        color.a = alphaValue;
        spriteRenderer.color = color;
    }
}
