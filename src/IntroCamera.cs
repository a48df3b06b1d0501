/*
 * Drives the intro camera. A one-pointer drag pans the view, and the scroll wheel or a two-finger
 * pinch changes orthographicSize between minZoom and maxZoom. LateUpdate then keeps the visible
 * area inside the four borders and passes any movement to the two parallax layers. All input is
 * ignored while introLogic.menuActive is set. Zoom works only before the simulation starts and
 * when zoomingAllowed is set, and panning needs movementAllowed. pinchZooming and
 * singleMouseButtonDownRegistered carry state across frames, so a drag needs a fresh press after a
 * pinch.
 */
using UnityEngine;

public class IntroCamera : MonoBehaviour
{
    public float leftCameraBorder;
    public float rightCameraBorder;
    public float topCameraBorder;
    public float bottomCameraBorder;
    public float startingSize = 80.0f;
    public float minZoom = 1.0f;
    public float maxZoom = 80.0f;
    public bool useParallaxBackground = true;
    /// <summary>
    /// World point under the pointer at the last press. Every drag frame moves the camera so this
    /// point stays under the pointer.
    /// </summary>
    public Vector3 initialPosition = new Vector3(0f, 0f, 0f);
    private Vector3 lastPosition = new Vector3();
    public ParallaxBackground parallaxBackground;
    public ParallaxBackground parallaxForeground;
    public IntroLogic introLogic;
    public bool movementAllowed;
    public bool zoomingAllowed;

    /// <summary>
    /// Zoom target built up over the frames of one pinch, kept as a float and clamped to
    /// minZoom..maxZoom.
    /// </summary>
    private float pinchedSize;
    private bool pinchZooming;
    private bool singleMouseButtonDownRegistered;

    private void Start()
    {
        Camera.main.orthographicSize = startingSize;
        pinchedSize = startingSize;
        // The first LateUpdate measures parallax movement from this fixed point. If the camera
        // starts elsewhere, the layers are shifted by the difference once.
        lastPosition = new Vector3(-2.0f, 37.0f, -10.0f);
    }

    void Update()
    {
        if (!introLogic.menuActive)
        {
            // Zero touches, as with a mouse, also takes this branch.
            if (Input.touchCount <= 1)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // A new press ends pinch mode. Until then, lifting one pinch finger leaves
                    // pinchZooming true, which blocks panning and the wheel.
                    pinchZooming = false;
                    initialPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
                    initialPosition = GetComponent<Camera>().ScreenToWorldPoint(initialPosition);
                    singleMouseButtonDownRegistered = true;
                }
                if (pinchZooming == false)
                {
                    if (Input.GetMouseButton(0) && singleMouseButtonDownRegistered && movementAllowed)
                    {
                        Vector3 targetPosition = new Vector3(Input.mousePosition.x,
                            Input.mousePosition.y, 0);
                        targetPosition = GetComponent<Camera>().ScreenToWorldPoint(targetPosition);
                        // If the press was at world x 10 and the pointer is now over world x 12,
                        // the camera moves by -2, which puts x 10 back under the pointer.
                        transform.position += initialPosition - targetPosition;
                    }
                    if (!introLogic.simulationStarted && zoomingAllowed)
                    {
                        // The limit is checked before the 1-unit step, so a non-integer size can
                        // overshoot maxZoom or minZoom by less than 1.
                        if (Input.GetAxis("Mouse ScrollWheel") < 0 && Camera.main.orthographicSize < maxZoom)
                        {
                            Camera.main.orthographicSize += 1;
                        }
                        if (Input.GetAxis("Mouse ScrollWheel") > 0 && Camera.main.orthographicSize > minZoom)
                        {
                            Camera.main.orthographicSize -= 1;
                        }
                    }
                }
                if (Input.GetMouseButtonUp(0))
                {
                    singleMouseButtonDownRegistered = false;
                }
            }
            else if (Input.touchCount == 2)
            {
                if (!introLogic.simulationStarted && zoomingAllowed)
                {

                    // Store both touches.
                    Touch touchZero = Input.GetTouch(0);
                    Touch touchOne = Input.GetTouch(1);
                    float oldCameraSize = Camera.main.orthographicSize;
                    if (pinchZooming == false)
                    {
                        pinchZooming = true;
                        // A pinch starts from the current size, so the zoom does not jump.
                        pinchedSize = Camera.main.orthographicSize;
                    }

                    // Find the position in the previous frame of each touch.
                    Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                    Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                    // Find the magnitude of the vector (the distance) between the touches in each frame.
                    float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                    float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                    // Find the difference in the distances between each frame.
                    float deltaMagnitudeDiff = (touchDeltaMag - prevTouchDeltaMag) / 2.0f;
                    // Half the change in finger distance, in screen pixels, is taken off the size:
                    // spreading the fingers by 20 pixels lowers the size by 10 units.
                    pinchedSize -= deltaMagnitudeDiff;

                    if (pinchedSize < minZoom)
                    {
                        pinchedSize = minZoom;
                    }
                    else if (pinchedSize > maxZoom)
                    {
                        pinchedSize = maxZoom;
                    }
                    float zoomDifferenceInt = pinchedSize - oldCameraSize;

                    if (Mathf.Abs(zoomDifferenceInt) > 4)
                    {
                        if (zoomDifferenceInt < 0)
                        {
                            zoomDifferenceInt = Mathf.Floor(Mathf.Abs(zoomDifferenceInt));
                            for (int i = 0; i < zoomDifferenceInt; i++)
                            {
                                Camera.main.orthographicSize -= 1;
                            }
                        }
                        else
                        {
                            zoomDifferenceInt = Mathf.Floor(Mathf.Abs(zoomDifferenceInt));
                            for (int i = 0; i < zoomDifferenceInt; i++)
                            {
                                Camera.main.orthographicSize += 1;
                            }
                        }
                    }
                    // The frame ends at the clamped pinchedSize. For example, a target of 90 with
                    // maxZoom 80 gives 80.
                    Camera.main.orthographicSize = pinchedSize;
                }
            }
        }
    }

    /// <summary>
    /// Runs after Update, so the clamp applies to this frame's pan and zoom. Half the visible width
    /// is size*aspect and half the height is size: with size 10, aspect 1.6, left border -50 and x
    /// -40, the left edge is -56, so x becomes -34. Left is checked before right and top before
    /// bottom, so if the view is larger than the borders, left and top win.
    /// </summary>
    void LateUpdate()
    {
        Vector3 tempPosition = transform.position;
        if (transform.position.x - (GetComponent<Camera>().orthographicSize *
            GetComponent<Camera>().aspect) < (leftCameraBorder))
        {
            tempPosition.x = leftCameraBorder + (GetComponent<Camera>().orthographicSize *
                GetComponent<Camera>().aspect);
        }
        else if (transform.position.x + (GetComponent<Camera>().orthographicSize *
            GetComponent<Camera>().aspect) > (rightCameraBorder))
        {
            tempPosition.x = rightCameraBorder - (GetComponent<Camera>().orthographicSize *
                GetComponent<Camera>().aspect);
        }
        if (transform.position.y + (GetComponent<Camera>().orthographicSize) > (topCameraBorder))
        {
            tempPosition.y = topCameraBorder - GetComponent<Camera>().orthographicSize;
        }
        else if (transform.position.y - (GetComponent<Camera>().orthographicSize) < (bottomCameraBorder))
        {
            tempPosition.y = bottomCameraBorder + GetComponent<Camera>().orthographicSize;
        }
        transform.position = tempPosition;

        if (useParallaxBackground)
        {
            // The delta is last minus current, the opposite sign of the camera's move. It is sent
            // only when x or y changed.
            if (lastPosition.x != transform.position.x || lastPosition.y != transform.position.y)
            {
                float dx = lastPosition.x - transform.position.x;
                float dy = lastPosition.y - transform.position.y;
                parallaxBackground.Move(dx, dy);
                parallaxForeground.Move(dx, dy);
                lastPosition = transform.position;
            }
        }
    }
}
