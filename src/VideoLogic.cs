/*
 * On start, waits 6 seconds, stops the sorcerer's Animator and waits 1 more second. It then zooms
 * the main camera out to size 5.12 in small steps while sliding the camera to x 0, y 0, keeping
 * its z. Nothing zooms if the camera is already at least that size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VideoLogic : MonoBehaviour
{

    public GameObject sorcerer;

    void Start()
    {  
        StartCoroutine(ZoomOutToSize(5.12f, 0.015f));
    }

    public IEnumerator ZoomOutToSize(float newCameraSize, float zoomSpeed)
    {
        yield return new WaitForSeconds(6.0f);
        sorcerer.GetComponent<Animator>().enabled = false;
        yield return new WaitForSeconds(1.0f);
        float oldCameraSize = Camera.main.orthographicSize;
        Vector3 cameraZoomEndingPosition = new Vector3(0, 0, Camera.main.transform.position.z);
        Vector3 cameraStartingPosition = Camera.main.transform.position;
        if (oldCameraSize < newCameraSize)
        {
            float cameraDistance = newCameraSize - oldCameraSize;
            // The count uses 0.01625 while each step adds 0.0625, so the size reaches the target
            // after about a quarter of the steps and the loop breaks there. From size 3.12 there
            // are 124 steps and the lerp divisor is 31, so the position arrives at step 31 and the
            // size is clamped to 5.12 about two steps later.
            int numberOfEvents = Mathf.CeilToInt(cameraDistance / 0.01625f);
            for (int i = 0; i < numberOfEvents; i++)
            {
                Camera.main.orthographicSize += 0.0625f;
                Camera.main.transform.position = Vector3.Lerp(cameraStartingPosition, cameraZoomEndingPosition, (i + 1) * (1.0f / (numberOfEvents/4)));

                if (Camera.main.orthographicSize > newCameraSize)
                {
                    Camera.main.orthographicSize = newCameraSize;
                    break;
                }
                else
                {
                    yield return new WaitForSeconds(zoomSpeed);
                }
            }
        }
    }
}
