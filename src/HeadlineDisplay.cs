/*
 * Puts a two-line chapter title on the two Text children: child 0 holds the chapter number and
 * child 1 the chapter name. ShowChapterHeadlines first makes both texts fully opaque, then picks
 * the wording from WorldDataHandler.worldDataHandler.currentWorld and the chapter number. It then
 * starts FadeOutHeadlines, which waits, lowers both alphas step by step and finally deactivates
 * this object. Since the coroutine runs on this object, the object must be active when
 * ShowChapterHeadlines is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeadlineDisplay : MonoBehaviour
{
    private void Start()
    {
    }

    /// <summary>
    /// Each step subtracts 1/numSteps from the current alpha, so starting from 1 the texts reach
    /// about 0 after numSteps steps. If numSteps is 0 the step becomes infinity, the loop does not
    /// run, and the object is just deactivated after the wait.
    /// </summary>
    public IEnumerator FadeOutHeadlines(float fadingSpeed, int numSteps, float waitingPeriod)
    {
        // This is checked only once. Deactivating the object later also stops the coroutine.
        if (gameObject.activeSelf == true)
        {
            Color tempColor = new Color();
            float alphaValue = 1.0f / numSteps;
            yield return new WaitForSeconds(waitingPeriod);
            for (int i = 0; i < numSteps; i++)
            {
                tempColor = transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().color;
                tempColor.a -= alphaValue;
                transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().color = tempColor;
                tempColor = transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().color;
                // Reads the same alpha again and gives the same result as the child 0 step:
                // current alpha minus one step.
                tempColor.a = transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().color.a - alphaValue;
                transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().color = tempColor;
                yield return new WaitForSeconds(fadingSpeed);
            }
            // Deactivation is what hides the headline at the end, whatever alpha the texts have
            // reached.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Chapters outside 1 to 6 fall through to the default case and show chapter one. A world other
    /// than 1 or 2 keeps the previous wording but still resets the alpha and fades it out.
    /// </summary>
    public void ShowChapterHeadlines(int chapter)
    {
        // Alpha is reset because an earlier fade leaves it near 0. Without this, the new text
        // would stay invisible.
        Color tempColor = transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().color;
        tempColor.a = 1.0f;
        transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().color = tempColor;
        tempColor = transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().color;
        tempColor.a = 1.0f;
        transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().color = tempColor;
        if (WorldDataHandler.worldDataHandler.currentWorld == 1)
        {
            switch (chapter)
            {
                case 1:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter One";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "First Steps";
                    break;
                case 2:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter Two";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Windy Heights";
                    break;
                case 3:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter Three";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Reaching for the Stars";
                    break;
                case 4:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter Four";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "The Dark Night Rises";
                    break;
                case 5:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter Five";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Outer Space";
                    break;
                case 6:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter Six";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Epilogue";
                    break;
                default:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter One";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "First Steps";
                    break;
            }
        }
        else if (WorldDataHandler.worldDataHandler.currentWorld == 2)
        {
            switch (chapter)
            {
                case 1:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter One";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Entering the Desert";
                    break;
                case 2:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter Two";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Sand and Rocks";
                    break;
                case 3:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter Three";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Sandstorm";
                    break;
                case 4:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter Four";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Friendly Fireflies";
                    break;
                case 5:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter Five";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Small Enemies";
                    break;
                case 6:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter Six";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Epilogue";
                    break;
                default:
                    transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Chapter One";
                    transform.GetChild(1).gameObject.GetComponent<UnityEngine.UI.Text>().text = "Entering the Desert";
                    break;
            }
        }
        // Waits 1 second, then runs 60 steps of about 0.0167 alpha each, at least 0.015 seconds
        // apart, so the fade takes roughly 0.9 seconds or more.
        StartCoroutine(FadeOutHeadlines(0.015f, 60, 1.0f));
    }
}
