/*
 * Holds one straight piece of a bolt and, when drawn, instantiates the lightningSegment sprite
 * stretched and rotated to span from startPoint to endPoint. Background segments follow the object
 * tagged Lightning Layer: the constructor adds its position, each draw shifts the points by how
 * far the layer has moved since then, and the instance is parented to that layer.
 */
using UnityEngine;

public class LightningBoltSegment {
	
	private const float scaleConstant = 1.5625f;
	
	private Vector3 startPoint;
	private Vector3 endPoint;
	private float thickness;
	
	private Color lineColor = Color.black;
	
	private GameObject lightningSegment;
	
	private float scaleValue = 1.45f;
	
	private bool inBackground;
	
	private GameObject lightningLayer;
	
	private Vector3 previousLayerPosition;
	
	public GameObject lightningBoltSegmentInstance;
	
	public LightningBoltSegment(Vector3 startPoint, Vector3 endPoint, float thickness, Color lineColor, GameObject lightningSegment, bool inBackground){
		
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		this.thickness = thickness;
		this.lineColor = lineColor;
		this.lightningSegment = lightningSegment;
		this.inBackground = inBackground;
		
		if(inBackground){
			
			lightningLayer = GameObject.FindGameObjectWithTag("Lightning Layer");
			previousLayerPosition = lightningLayer.transform.position;
			
			// The points become world positions based on where the layer is now, and
			// previousLayerPosition remembers that base.
			this.startPoint += previousLayerPosition;
			this.endPoint += previousLayerPosition;
		}
	}
	
	public void DrawSegment(){
		
		float scaleZPosition;
		float totalScaleZPosition;
		
		Vector3 diff = endPoint - startPoint;
    	float scale = diff.magnitude * scaleConstant;
    	
    	if(inBackground){
    		
    		scaleZPosition = 30.0f;
    		
    	} else {
    		
    		scaleZPosition = 0.5f;
    	}
    	
    	//There can be an offset when the lightning is created. To prevent this I need to account for that
    	//offset, and correct it.
    	
    	if(inBackground){
    		
    		//Background lightning
    		
    		scaleValue = 1.55f;
    		
    		totalScaleZPosition = scaleZPosition;
    		
    		// Both points shift by the same offset, so diff, computed above, and the segment
    		// length stay the same. For example, a layer moved from (0,0) to (2,0) gives an offset
    		// of (-2,0), and both points move 2 to the right.
    		Vector3 offset = previousLayerPosition - lightningLayer.transform.position;
    		
    		startPoint -= offset;
    		endPoint -= offset;
    		
    		previousLayerPosition = lightningLayer.transform.position;
    	} else {
    		
    		//Foreground lightning
    		
    		totalScaleZPosition = scaleZPosition;
    	}
    	
    	Vector3 middlePoint = new Vector3(startPoint.x + ((diff.x) / 2.0f), startPoint.y + ((diff.y) / 2.0f), totalScaleZPosition);
    	
    	// Added to the prefab's own scale: x becomes length times 1.5625 minus the prefab's width
    	// times scaleValue (1.45 in front, 1.55 in the background).
    	Vector3 scaleVector = new Vector3(scale - lightningSegment.GetComponent<Renderer>().bounds.size.x * scaleValue, thickness, 0.0f);
    	
    	float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
    	
    	lightningBoltSegmentInstance = MonoBehaviour.Instantiate(lightningSegment, middlePoint, Quaternion.identity);
    	
    	if(inBackground){
    		
    		lightningBoltSegmentInstance.layer = 8;
    		
    		// Parenting makes the sprite follow any later layer movement.
    		lightningBoltSegmentInstance.transform.parent = lightningLayer.transform;
    	}
    	
    	lightningBoltSegmentInstance.transform.Rotate(0.0f, 0.0f, angle);
    	
    	lightningBoltSegmentInstance.transform.localScale += scaleVector;
    	
    	lightningBoltSegmentInstance.GetComponent<SpriteRenderer>().color = lineColor;
	}
}
