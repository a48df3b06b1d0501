/*
 * Fades a sprite, UI text, GUITexture or UI image from a given start color back to the color it
 * had when the pass began. It repeats a set number of times or endlessly, and can destroy its own
 * GameObject afterwards. Each public Blink method stores the count and speed in shared fields,
 * then starts a coroutine that runs one pass and starts the next pass itself. All four kinds share
 * one blinking flag, count, speed and endColor, so only one pass runs at a time per component. A
 * request made during a pass starts a coroutine that exits at once, yet its count and speed
 * replace those of the running blink. StopBlinking ends the current pass and restores endColor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BlinkingObject : MonoBehaviour
{
    /// <summary>
    /// True while any pass runs; a coroutine that starts while it is set does nothing.
    /// </summary>
    bool blinking = false;
    /// <summary>
    /// -1 repeats forever. Otherwise it counts down once per pass, so 0 and 1 both give a single
    /// pass and 3 gives three.
    /// </summary>
    int repetitionsLeft = 0;
    /// <summary>
    /// 1 sprite, 2 text, 3 GUITexture, 4 image; picks the target that StopBlinking resets. Set when
    /// a blink actually starts, so a request that exits at once leaves the running target's kind.
    /// 0 until the first blink.
    /// </summary>
    int objectType = 0;
    SpriteRenderer activeSprite;
    Text activeText;
    GUITexture activeTexture;
    Image activeImage;
    /// <summary>
    /// The target's color when the current pass began. The pass fades to it and StopBlinking
    /// restores it.
    /// </summary>
    Color endColor;
    /// <summary>
    /// Number of 0.015 s steps per pass, read when a pass starts.
    /// </summary>
    int blinkingSpeed = 0;
    /// <summary>
    /// Checked once per step. StopBlinking sets it, and only the next Blink call clears it.
    /// </summary>
    bool blinkingInterrupted = false;
    /// <summary>
    /// Handle of the latest pass for each kind. It is replaced on every restart, so StopBlinking
    /// stops the pass that is actually running.
    /// </summary>
    Coroutine coroutineSprite;
    Coroutine coroutineText;
    Coroutine coroutineGUITexture;
    Coroutine coroutineImage;

    public void StopBlinking() {
        // The flags are set before stopping, so a pass that is not stopped here ends at its next
        // step without restarting.
        repetitionsLeft = 0;
        blinkingInterrupted = true;
        blinking = false;
        // With objectType 0 no blink has started and nothing is reset.
        switch(objectType) {
            case 1:
                activeSprite.color = endColor;
                if (coroutineSprite != null)
                    StopCoroutine(coroutineSprite);
                break;
            case 2:
                activeText.color = endColor;
                if (coroutineText != null)
                    StopCoroutine(coroutineText);
                break;
            case 3:
                activeTexture.color = endColor;
                if (coroutineGUITexture != null)
                    StopCoroutine(coroutineGUITexture);
                break;
            case 4:
                activeImage.color = endColor;
                if (coroutineImage != null)
                    StopCoroutine(coroutineImage);
                break;
        }
    }

    public void BlinkSprite(SpriteRenderer sprite, Color startColor, bool keepAlpha, int repetitions, bool destroyAfterBlinking, int speed)
    {
        // Requests are ignored while this object or the target is inactive; coroutines cannot
        // start on an inactive object.
        if (gameObject.activeInHierarchy && sprite.gameObject.activeInHierarchy)
        {
            // Clearing the interrupt flag lets a blink run again after StopBlinking.
            blinkingInterrupted = false;
            repetitionsLeft = repetitions;
            blinkingSpeed = speed;
            coroutineSprite = StartCoroutine(HandleSpriteBlinkingProcess(sprite, startColor, keepAlpha, destroyAfterBlinking));
        }
    }

    public void BlinkText(Text text, Color startColor, bool keepAlpha, int repetitions, bool destroyAfterBlinking, int speed)
    {
        if (gameObject.activeInHierarchy && text.gameObject.activeInHierarchy)
        {
            blinkingInterrupted = false;
            repetitionsLeft = repetitions;
            blinkingSpeed = speed;
            coroutineText = StartCoroutine(HandleTextBlinkingProcess(text, startColor, keepAlpha, destroyAfterBlinking));
        }
    }

    public void BlinkGUITexture(GUITexture texture, Color startColor, bool keepAlpha, int repetitions, bool destroyAfterBlinking, int speed)
    {
        if (gameObject.activeInHierarchy && texture.gameObject.activeInHierarchy)
        {
            blinkingInterrupted = false;
            repetitionsLeft = repetitions;
            blinkingSpeed = speed;
            coroutineGUITexture = StartCoroutine(HandleGUITextureBlinkingProcess(texture, startColor, keepAlpha, destroyAfterBlinking));
        }
    }

    public void BlinkImage(Image image, Color startColor, bool keepAlpha, int repetitions, bool destroyAfterBlinking, int speed)
    {
        if (gameObject.activeInHierarchy && image.gameObject.activeInHierarchy)
        {
            blinkingInterrupted = false;
            repetitionsLeft = repetitions;
            blinkingSpeed = speed;
            coroutineImage = StartCoroutine(HandleImageBlinkingProcess(image, startColor, keepAlpha, destroyAfterBlinking));
        }
    }

    private IEnumerator HandleSpriteBlinkingProcess(SpriteRenderer sprite, Color startColor, bool keepAlpha, bool destroyAfterBlinking)
    {
        // A pass runs only if no other pass, of any kind, is active.
        if (!blinking)
        {
            blinking = true;
            // -1 is left as is, so the endless case never reaches the stop condition.
            if (repetitionsLeft > 0)
                repetitionsLeft--;
            activeSprite = sprite;
            objectType = 1;
            int timeSteps = blinkingSpeed;
            // With blinkingSpeed 10, expiredTime takes 0, 0.1 … 0.9, and the final 1.0 is applied
            // after the loop. With 0 the loop runs no steps and the color is set straight to
            // endColor.
            float stepValue = 1.0f / timeSteps;
            float expiredTime = 0.0f;
            Color adjustedStartColor = startColor;
            Color currentColor = sprite.color;
            endColor = sprite.color;

            // keepAlpha gives the start color the target's current alpha, so only the RGB channels
            // flash.
            if (keepAlpha)
            {
                adjustedStartColor = new Color(startColor.r, startColor.g, startColor.b, sprite.color.a);
            }

            for (int i = 0; i < timeSteps; i++)
            {
                if (blinkingInterrupted) yield break;
                // If something else changed the target's alpha since the last step, both ends
                // adopt the new alpha, so the fade does not undo that change.
                if (currentColor.a != sprite.color.a)
                {
                    adjustedStartColor = new Color(adjustedStartColor.r, adjustedStartColor.g, adjustedStartColor.b, sprite.color.a);
                    endColor = new Color(endColor.r, endColor.g, endColor.b, sprite.color.a);
                }
                sprite.color = Color.Lerp(adjustedStartColor, endColor, expiredTime);
                currentColor = sprite.color;
                expiredTime += stepValue;
                // Each step waits at least 0.015 s of scaled time. Ten steps last at least 0.15 s,
                // and the blink pauses while the time scale is 0.
                yield return new WaitForSeconds(0.015f);
            }

            if (blinking)
            {
                sprite.color = endColor;
                blinking = false;
                // The next pass is started as a new coroutine and stored in the handle. When no
                // repetitions remain, destroyAfterBlinking removes the GameObject this component
                // is on, which need not be the target's.
                if (repetitionsLeft > 0 || repetitionsLeft == -1)
                {
                    coroutineSprite = StartCoroutine(HandleSpriteBlinkingProcess(sprite, startColor, keepAlpha, destroyAfterBlinking));
                }
                else if (destroyAfterBlinking)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Same pass logic as the sprite version, applied to a UI Text.
    /// </summary>
    private IEnumerator HandleTextBlinkingProcess(Text text, Color startColor, bool keepAlpha, bool destroyAfterBlinking)
    {
        if (!blinking) {
            blinking = true;
            if (repetitionsLeft > 0)
                repetitionsLeft--;
            activeText = text;
            objectType = 2;
            int timeSteps = blinkingSpeed;
            float stepValue = 1.0f / timeSteps;
            float expiredTime = 0.0f;
            Color adjustedStartColor = startColor;
            Color currentColor = text.color;
            endColor = text.color;

            if (keepAlpha)
            {
                adjustedStartColor = new Color(startColor.r, startColor.g, startColor.b, text.color.a);
            }

            for (int i = 0; i < timeSteps; i++)
            {
                if (blinkingInterrupted) yield break;
                if (currentColor.a != text.color.a)
                {
                    adjustedStartColor = new Color(adjustedStartColor.r, adjustedStartColor.g, adjustedStartColor.b, text.color.a);
                    endColor = new Color(endColor.r, endColor.g, endColor.b, text.color.a);
                }

                text.color = Color.Lerp(adjustedStartColor, endColor, expiredTime);
                currentColor = text.color;
                expiredTime += stepValue;
                yield return new WaitForSeconds(0.015f);
            }

            if (blinking)
            {
                text.color = endColor;
                blinking = false;
                if (repetitionsLeft > 0 || repetitionsLeft == -1)
                {
                    coroutineText = StartCoroutine(HandleTextBlinkingProcess(text, startColor, keepAlpha, destroyAfterBlinking));
                }
                else if (destroyAfterBlinking)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Same pass logic for a GUITexture, sharing the flags and counters with the other kinds.
    /// </summary>
    private IEnumerator HandleGUITextureBlinkingProcess(GUITexture texture, Color startColor, bool keepAlpha, bool destroyAfterBlinking)
    {
        if (!blinking)
        {
            blinking = true;
            if (repetitionsLeft > 0)
                repetitionsLeft--;
            activeTexture = texture;
            objectType = 3;
            int timeSteps = blinkingSpeed;
            float stepValue = 1.0f / timeSteps;
            float expiredTime = 0.0f;
            Color adjustedStartColor = startColor;
            Color currentColor = texture.color;
            endColor = texture.color;

            if (keepAlpha)
            {
                adjustedStartColor = new Color(startColor.r, startColor.g, startColor.b, texture.color.a);
            }

            for (int i = 0; i < timeSteps; i++)
            {
                if (blinkingInterrupted) yield break;
                if (currentColor.a != texture.color.a)
                {
                    adjustedStartColor = new Color(adjustedStartColor.r, adjustedStartColor.g, adjustedStartColor.b, texture.color.a);
                    endColor = new Color(endColor.r, endColor.g, endColor.b, texture.color.a);
                }
                texture.color = Color.Lerp(adjustedStartColor, endColor, expiredTime);
                currentColor = texture.color;
                expiredTime += stepValue;
                yield return new WaitForSeconds(0.015f);
            }

            if (blinking)
            {
                texture.color = endColor;
                blinking = false;
                if (repetitionsLeft > 0 || repetitionsLeft == -1)
                {
                    coroutineGUITexture = StartCoroutine(HandleGUITextureBlinkingProcess(texture, startColor, keepAlpha, destroyAfterBlinking));
                }
                else if (destroyAfterBlinking)
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Same pass logic for a UI Image, except that its steps wait in real time.
    /// </summary>
    private IEnumerator HandleImageBlinkingProcess(Image image, Color startColor, bool keepAlpha, bool destroyAfterBlinking)
    {
        if (!blinking)
        {
            blinking = true;
            if (repetitionsLeft > 0)
                repetitionsLeft--;
            activeImage = image;
            objectType = 4;
            int timeSteps = blinkingSpeed;
            float stepValue = 1.0f / timeSteps;
            float expiredTime = 0.0f;
            Color adjustedStartColor = startColor;
            Color currentColor = image.color;
            endColor = image.color;

            if (keepAlpha)
            {
                adjustedStartColor = new Color(startColor.r, startColor.g, startColor.b, image.color.a);
            }

            for (int i = 0; i < timeSteps; i++)
            {
                if (blinkingInterrupted) yield break;
                if (currentColor.a != image.color.a)
                {
                    adjustedStartColor = new Color(adjustedStartColor.r, adjustedStartColor.g, adjustedStartColor.b, image.color.a);
                    endColor = new Color(endColor.r, endColor.g, endColor.b, image.color.a);
                }
                image.color = Color.Lerp(adjustedStartColor, endColor, expiredTime);
                currentColor = image.color;
                expiredTime += stepValue;
                // Realtime waits keep the image blinking while Time.timeScale is 0.
                yield return new WaitForSecondsRealtime(0.015f);
            }

            if (blinking)
            {
                image.color = endColor;
                blinking = false;
                if (repetitionsLeft > 0 || repetitionsLeft == -1)
                {
                    // Stored so that StopBlinking stops the new pass rather than the finished one.
                    coroutineImage = StartCoroutine(HandleImageBlinkingProcess(image, startColor, keepAlpha, destroyAfterBlinking));
                }
                else if (destroyAfterBlinking)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
