/*
 * Drives the main orthographic camera from mouse drag, the scroll wheel and two-finger pinch,
 * keeping its size and position inside borders held here and on the TimerLogic found on the
 * "Scripts" object. Start works out the largest zoom that fits between the horizontal borders.
 * Update moves and resizes the camera and reports size changes to TimerLogic.OnZoom. LateUpdate
 * then pushes the view back inside the borders and moves the parallax layers by the distance the
 * camera actually travelled. Pinch state is copied into ObjectCreationLogic, and dragging switches
 * a set of objects on or off when the camera crosses a height.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchReadyCamera : MonoBehaviour {

	/// <summary>
	/// Target size built up as a float over pinch frames; it is reset to the camera's current size
	/// when a pinch begins.
	/// </summary>
	private float pinchedSize;
	/// <summary>
	/// Set on the first two-finger frame and cleared only by the next mouse-button press; while
	/// set, drag and scroll input is ignored.
	/// </summary>
	private bool pinchZooming;

	private TimerLogic timerLogic;
	private ObjectCreationLogic objectCreationLogic;

	private int maxZoom = 200; // Maximum Distance the Camera can go from the Center of the Level
	/// <summary>
	/// Scales the computed maxZoom; for example, 0.5 halves it, and the result is truncated to an
	/// int.
	/// </summary>
	public float maxZoomPercentage = 1;

	/// <summary>
	/// Drag only happens if this script saw the press, so a held button never drags against a stale
	/// initialPosition.
	/// </summary>
	private bool singleMouseButtonDownRegistered;

	public float startingSize = 80;
	public float minZoom = 1f;

	public bool useParallaxBackground = true;
	/// <summary>
	/// Camera position at the last parallax update, seeded in Start with a fixed point per world.
	/// </summary>
	private Vector3 lastPosition = new Vector3 ();
	public float leftCameraBorder;
	public float rightCameraBorder;
	public ParallaxBackground parallaxBackground;
	public ParallaxBackground parallaxForeground;

	public bool useCameraHeightLimit = true;

	public float finalBackgroundLimit = 1250f;
	private bool finalBackgroundLimitCrossed;
	public List<GameObject> finalBackgroundElements = new List<GameObject>();

	public Vector3 initialPosition = new Vector3(0,0,0);
    
    void Start()
    {
		GameObject scriptsGameObject = GameObject.Find("Scripts");
		timerLogic = scriptsGameObject.GetComponent<TimerLogic>();
		objectCreationLogic = scriptsGameObject.GetComponent<ObjectCreationLogic>();

		// Set the starting Size of the Camera //
        Camera.main.orthographicSize = startingSize;
		pinchedSize = startingSize;

		// Set the starting position of the Camera //
		if (WorldDataHandler.worldDataHandler.currentWorld == 2) {
			lastPosition = new Vector3 (-236, 37, -10);
		} else {
			lastPosition = new Vector3 (-2, 37, -10);	// Set initial Position for world 1
		}
			
		float middleX = (leftCameraBorder + rightCameraBorder) / 2;

		// Grows maxZoom while the half-width (size × aspect) on each side of the border midpoint
		// stays strictly inside both borders, up to 400, then steps back one. With borders -500
		// and 500 and aspect 2 it stops at 249; if 200 already fails, the result is 199.
		while (true) {
			if (maxZoom < 401 && middleX - (maxZoom * GetComponent<Camera> ().aspect) > leftCameraBorder && middleX + (maxZoom * GetComponent<Camera> ().aspect) < rightCameraBorder) {
				maxZoom += 1;
			} else {
				maxZoom -= 1;
				break;
			}
		}
		maxZoom = (int)(maxZoom * maxZoomPercentage);
    }

    private void Update()
    {
		if (!timerLogic.blockCameraInput && !timerLogic.colorFieldActive && Input.touchCount <= 1) {		// only use input if the input was not used already by other things
			if (Input.GetMouseButtonDown (0)) {
				pinchZooming = false;
				objectCreationLogic.pinchZooming = false;

				initialPosition = Input.mousePosition;
				initialPosition.z = 0;
				initialPosition = GetComponent<Camera> ().ScreenToWorldPoint (initialPosition);
				singleMouseButtonDownRegistered = true;
			}

			if (!pinchZooming) {
				if (!timerLogic.blockCameraScrolling && Input.GetMouseButton (0) && singleMouseButtonDownRegistered) {
					Vector3 curPosition = Input.mousePosition;
					curPosition.z = 0;
					curPosition = GetComponent<Camera> ().ScreenToWorldPoint (curPosition);
					// Each frame the same screen point maps to a new world point, so moving by
					// this difference keeps the grabbed point under the cursor: grabbed at x 10,
					// now under x 7, so the camera moves +3.
					Vector3 diff = initialPosition - curPosition;
					transform.position += diff;
					CheckFinalBackgroundElements();
				}
			
				if (!timerLogic.blockCameraZooming) {
					// Scrolling down zooms out one unit per frame, up to maxZoom.
					if (Input.GetAxis ("Mouse ScrollWheel") < 0 && Camera.main.orthographicSize < maxZoom) {
						if (!timerLogic.blockZoomingToPhotoMode || Camera.main.orthographicSize < timerLogic.photoStartFadeSize - 1) {
							// If one more unit would make the full view height exceed the floored
							// border span, the size snaps to half the current top-to-bottom span
							// instead.
							if (!useCameraHeightLimit || (Camera.main.orthographicSize + 1) * 2 <= Mathf.FloorToInt (WorldDataHandler.worldDataHandler.worldTopCameraBorder - timerLogic.currentBottomCameraBorder)) {
								Camera.main.orthographicSize += 1;
							} else {
								Camera.main.orthographicSize = Mathf.FloorToInt ((timerLogic.currentTopCameraBorder - timerLogic.currentBottomCameraBorder) / 2);
							}
						}
                        
						// Called even when the size did not change.
						timerLogic.OnZoom (Camera.main.orthographicSize);
					}

					if (Input.GetAxis ("Mouse ScrollWheel") > 0 && Camera.main.orthographicSize > minZoom) {
						Camera.main.orthographicSize -= 1;
						timerLogic.OnZoom (Camera.main.orthographicSize);
					}
				}
			}

			if (Input.GetMouseButtonUp (0)) {
				singleMouseButtonDownRegistered = false;
			}
		} else if (!timerLogic.blockCameraZooming && !timerLogic.blockCameraInput && !timerLogic.colorFieldActive && Input.touchCount == 2) { // Pinch to zoom
			// Store both touches.
			Touch touchZero = Input.GetTouch (0);
			Touch touchOne = Input.GetTouch (1);

			float previouslyPinched = Camera.main.orthographicSize;

			if (!pinchZooming) {
				pinchZooming = true;
				objectCreationLogic.pinchZooming = true;
				// first Finger Down For Zoom => Set Variables to the same as current Camera Values
				pinchedSize = Camera.main.orthographicSize;
			}

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			Vector2 curDistance = touchZero.position - touchOne.position;
			Vector2 prevDistance = touchZeroPrevPos - touchOnePrevPos;

			// Find the difference in the distances between each frame.
			float divider;

			// The divisor sets pinch sensitivity by size: 10 up to cameraZoomValue, 7 up to
			// photoEndFadeSize + 10, and 2 above. For example, fingers spreading 20 pixels with a
			// divisor of 10 shrink the size by 2.
			if (Camera.main.orthographicSize <= timerLogic.cameraZoomValue) {
				divider = 10; 
			}
			else if (Camera.main.orthographicSize <= timerLogic.photoEndFadeSize + 10) {
				divider = 7;
			}
			else {
				divider = 2; 
			}
           
			float zoomChangeAmount = (curDistance.magnitude - prevDistance.magnitude) / divider;

			// Change the orthographic size based on the change in distance between the touches.
			pinchedSize -= zoomChangeAmount;

			// Make sure the orthographic size stays within the allowed zoom range.
			if (pinchedSize < minZoom) {
				pinchedSize = minZoom;
			} else if (timerLogic.blockZoomingToPhotoMode && pinchedSize > timerLogic.photoStartFadeSize - 1) {
				pinchedSize = timerLogic.photoStartFadeSize - 1;
			} else if (pinchedSize > maxZoom) {
				pinchedSize = maxZoom;
			} else if (useCameraHeightLimit && pinchedSize * 2 > timerLogic.currentTopCameraBorder - timerLogic.currentBottomCameraBorder) {
				pinchedSize = (timerLogic.currentTopCameraBorder - timerLogic.currentBottomCameraBorder) / 2;
			}

			float dif = pinchedSize - previouslyPinched;

			if (Mathf.Abs (dif) > 4) {
				if (dif < 0) {
					dif = Mathf.Floor (Mathf.Abs (dif));
					for (int i = 0; i < dif; i++) {
						Camera.main.orthographicSize -= 1;
						timerLogic.OnZoom (Camera.main.orthographicSize);
					}
		             
				} else {
					dif = Mathf.Floor (Mathf.Abs (dif));
					for (int i = 0; i < dif; i++) {
						Camera.main.orthographicSize += 1;
						timerLogic.OnZoom (Camera.main.orthographicSize);
					}
				}
			}

			Camera.main.orthographicSize = pinchedSize;
			timerLogic.OnZoom (Camera.main.orthographicSize);

		}
    }

	private void LateUpdate()
	{
		// Set Camera borders //
		if (!timerLogic.blockCameraScrolling && !timerLogic.colorFieldActive) {
			Vector3 pos = transform.position;
			// The left border is checked first, so a view wider than the borders lines up with the
			// left edge.
			if (transform.position.x - GetComponent<Camera> ().orthographicSize * GetComponent<Camera> ().aspect < leftCameraBorder) {
				pos.x = leftCameraBorder + GetComponent<Camera> ().orthographicSize * GetComponent<Camera> ().aspect;
			} else if (transform.position.x + GetComponent<Camera> ().orthographicSize * GetComponent<Camera> ().aspect > rightCameraBorder) {
				pos.x = rightCameraBorder - GetComponent<Camera> ().orthographicSize * GetComponent<Camera> ().aspect;
			}

			// The top is enforced only with useCameraHeightLimit, while the bottom is always
			// enforced, and the top wins when both apply.
			if (useCameraHeightLimit && transform.position.y + GetComponent<Camera> ().orthographicSize > timerLogic.currentTopCameraBorder) {
				pos.y = timerLogic.currentTopCameraBorder - GetComponent<Camera> ().orthographicSize;
			} else if (transform.position.y - GetComponent<Camera> ().orthographicSize < timerLogic.currentBottomCameraBorder) {
				pos.y = timerLogic.currentBottomCameraBorder + GetComponent<Camera> ().orthographicSize;
			}

			transform.position = pos;

			// Parallax //
			if (useParallaxBackground) {
				// Runs after clamping, so the layers move opposite to the camera's real
				// displacement.
				if (lastPosition.x != transform.position.x || lastPosition.y != transform.position.y) {
					float diffX = lastPosition.x - transform.position.x;
					float diffY = lastPosition.y - transform.position.y;
					parallaxBackground.Move (diffX, diffY);
					parallaxForeground.Move (diffX, diffY);

					lastPosition = transform.position;
				}
			}
		}
	}

	public void CheckFinalBackgroundElements()
	{
		// The flag means SetActive runs only when the height is crossed, not every frame; Update
		// calls this after each drag step.
		if (transform.position.y >= finalBackgroundLimit && !finalBackgroundLimitCrossed) {
			foreach (GameObject finalBackgroundElement in finalBackgroundElements) {
				finalBackgroundElement.SetActive (true);
			}
			finalBackgroundLimitCrossed = true;
		} else if (transform.position.y < finalBackgroundLimit && finalBackgroundLimitCrossed) {
			foreach (GameObject finalBackgroundElement in finalBackgroundElements) {
				finalBackgroundElement.SetActive (false);
			}
			finalBackgroundLimitCrossed = false;
		}
	}
}
