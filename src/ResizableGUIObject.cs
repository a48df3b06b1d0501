using UnityEngine;
using UnityEngine.SceneManagement;

public class ResizableGUIObject : MonoBehaviour {
    //Offset y coordinate with which to move the object on the y axis, if needed
    public float offsetY;
    
    //Desired x and y aspect ratios of the object. Keep in mind we set the z aspect ratio to 1.
    public Vector2 desiredAspectRatio = new Vector2(0.1f, 0.1f);
    
    //Position of the object after it has been placed on the screen
    public Vector3 initialPosition;

    private Transform objectTransform;

    //Store the object's transform locally
    void Awake(){
        
        objectTransform = transform;
        
        //Scale the offset with the screen's aspect ratio
        offsetY *= ((float)Screen.width / Screen.height);
        
        SetObjectScaleAndPosition();
    }

    //Sets the position and scale of the object, keeping it inside the safe area
    private void SetObjectScaleAndPosition(){
        
    	//Get the local objects transform position
    	
    	float xPosition = objectTransform.position.x;
        float yPosition = objectTransform.position.y;
        
        float extraSafeAreaX = 0.0f;
    	float extraSafeAreaY = 0.0f;
    	
    	// Scene 1 gets no safe-area inset. The inset is half of the unsafe fraction per axis, e.g.
    	// safe width 0.9 of the camera gives 0.05.
    	if(SceneManager.GetActiveScene().buildIndex != 1){
    	
	    	extraSafeAreaX = ((1.0f - (Screen.safeArea.width / Camera.main.pixelRect.width)) / 2.0f);
	    	extraSafeAreaY = ((1.0f - (Screen.safeArea.height / Camera.main.pixelRect.height)) / 2.0f);
    	}
    	
    	//Move object back if need be, depending which side is x being moved to
        if(objectTransform.position.x > 0.5f){
        	
        	xPosition -= extraSafeAreaX;
        }
        else if(objectTransform.position.x < 0.5f){
        	
        	xPosition += extraSafeAreaX;
        }
        
        //Move object back if need be, depending which side is y being moved to
        if (objectTransform.position.y > 0.5f){
        
        	yPosition -= extraSafeAreaY;

        } else if(objectTransform.position.y < 0.5f){
            
            yPosition += extraSafeAreaY;
        }
        
        yPosition -= offsetY;
        
        //Now, set the object transform
        
        objectTransform.position = new Vector3(xPosition, yPosition, objectTransform.position.z);
        
        initialPosition = objectTransform.position;

        //Change aspect ratio, if need be
        float normalizedAspectRatio = (1.0f*Screen.width) / Screen.height;

        // Y scale grows with width over height, e.g. 16:9 gives 1.78 times desiredAspectRatio.y.
        objectTransform.localScale = new Vector3(desiredAspectRatio.x, normalizedAspectRatio * desiredAspectRatio.y, 1.0f);
    }
}
