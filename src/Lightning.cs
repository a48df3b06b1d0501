/*
 * Builds a fixed set of jagged bolt paths between startPoint and endPoint and shows one of them at
 * a time. CreateNewBolts fills lightningBolts with numBolts lists of LightningBoltSegment.
 * CreateBolt makes each list from sorted random positions along the line, pushed sideways by a
 * smoothed random offset. DrawRandomBolt picks a bolt other than the last one shown and has its
 * segments instantiate sprites; with a fading time, a coroutine fades and destroys them, and
 * fadingBolts keeps that bolt from being redrawn until the fade ends. SwapBolt destroys the last
 * shown bolt's sprites and draws another without fading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lightning : MonoBehaviour {
	
	//Parameters for each bolt constructed
	public Vector3 startPoint;
	public Vector3 endPoint;
	public float thickness;
	
	public Color lineColor = Color.black;
	
	public GameObject lightningSegment;
	
	private int numBolts = 5;
	
	public List<List<LightningBoltSegment>> lightningBolts = new List<List<LightningBoltSegment>>();
	
	private List<int> fadingBolts = new List<int>();
	private int lastBoltNumber;
	
	public bool inBackground;

	// Use this for initialization
	void Start () {
	
		CreateNewBolts();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private List<LightningBoltSegment> CreateBolt(){
		
		// Prepare making a bolt
      	List<LightningBoltSegment> boltPoints = new List<LightningBoltSegment>();
      	List<float> displacements = new List<float>();
      	Vector3 previousPoint = startPoint;
      	
      	float displace = 200.0f;
      	float baseDisplacement = 0.002f;
 
      	float oldDisplacement = 0;
      	Vector3 diff = endPoint - startPoint;

		// Normalize normal to be orthogonal to diff.
      	Vector3 perpendicular = Vector3.Normalize(new Vector3(diff.y, -diff.x));
 
      	int numSegments;
      	
      	//Number of segments to construct
      	if(inBackground){
      		
      		// Segment count grows with length: a 10 unit bolt gets 40 points in the background and
      		// 10 / 4 = 2 in front. In front, a bolt shorter than 4 units gets none and becomes one
      		// straight segment from start to end.
      		numSegments = ((int)diff.magnitude) * 4;
      	} else {
      		
      		numSegments = ((int)diff.magnitude) / 4;
      	}
 
      	// Prepare the displacement list
      	displacements.Add(0); // displacements list always starts with 0
      	
      	for(int i = 0; i < numSegments; i++){
       		displacements.Add(Random.Range(0.0f, 1.0f));
      	}
      
		// Sort try to make it linear
      	displacements.Sort();
      	
      	float minAngleBetweenSegments = 0.0f;
      	
      	List<float> refinedDisplacements = new List<float>();
      	
      	// Drops each position closer than 0.0025 to the last kept one, and drops the leading 0
      	// itself. For example, 0, 0.001, 0.004, 0.005, 0.1 keeps only 0.004 and 0.1.
      	for(int i = 1; i < displacements.Count; i++){
      		
      		if(displacements[i] - minAngleBetweenSegments >= 0.0025f){
      			
      			refinedDisplacements.Add(displacements[i]);
      			
      			minAngleBetweenSegments = displacements[i];
      		}
      	}
      	
      	displacements = refinedDisplacements;

		// Construct the bolt iteratively
      	for (int i = 1; i < displacements.Count; i++){
          float point = displacements[i];
 
          // Weight for blending toward the new random offset, proportional to bolt length and to
          // the gap from the previous position; a 10 unit bolt with a gap of 0.1 gives 0.002.
          float Displacement = diff.magnitude * baseDisplacement * (point - displacements[i - 1]);
 
          // Taper the displacement towards the end of the bolt
          float scaleModifier;
          
          if(point <= 0.95f){
          	
          	scaleModifier = 1.0f;
          }
          else{
          	
          	// Offsets shrink linearly over the last 5 percent of the bolt (1 at 0.95, 0.4 at 0.98,
          	// 0 at 1), so the path runs into endPoint.
          	scaleModifier = 20.0f * (1-point);
          }
 
          // Make the Points
          float randValue = Random.Range(-displace, displace + 1);
          // This equals old + Displacement * (random - old), so each offset moves only slightly
          // from the previous one; with Displacement 0.002 and old 0, a random 150 becomes 0.3.
          randValue -= (randValue - oldDisplacement) * (1 - Displacement);
          randValue *= scaleModifier;
 
          Vector3 boltPoint = startPoint + (point * diff) + (randValue * perpendicular);
          	
          boltPoints.Add(new LightningBoltSegment(previousPoint,boltPoint, thickness, lineColor, lightningSegment, inBackground));
          
          previousPoint = boltPoint;
          
          oldDisplacement = randValue;
      	}
      	
      	// The closing segment always ends exactly at endPoint, whatever offset the last point had.
      	boltPoints.Add(new LightningBoltSegment(previousPoint, endPoint, thickness, lineColor, lightningSegment, inBackground));
 		
      	return boltPoints;	
	}
	
	private IEnumerator FadeBolt(int boltNumber, float fadingTime){
		
		fadingBolts.Add(boltNumber);
		
		List<LightningBoltSegment> lightningBoltSegments = lightningBolts[boltNumber];
				
		for(int i = 0; i < 10; i++){
			
			// Runs ten waits of fadingTime, each lowering every segment sprite's alpha by 0.1;
			// after that the sprites are destroyed, and only then does the bolt number leave
			// fadingBolts.
			yield return new WaitForSeconds(fadingTime);
			
			foreach(LightningBoltSegment lightningBoltSegment in lightningBoltSegments){
					
				SpriteRenderer lightningSegmentSpriteRenderer = lightningBoltSegment.lightningBoltSegmentInstance.GetComponent<SpriteRenderer>();
					
				Color spriteColor = lightningSegmentSpriteRenderer.color;
					
				spriteColor.a = spriteColor.a - 0.1f;
					
				lightningSegmentSpriteRenderer.color = spriteColor;
			}
		}

		foreach(LightningBoltSegment lightningBoltSegment in lightningBoltSegments){

			Destroy(lightningBoltSegment.lightningBoltSegmentInstance);
		}
		
		fadingBolts.Remove(boltNumber);
	}
	
	private void DrawBolt(int boltNumber, float fadingTime){
		
		// A bolt that is still fading is skipped, so its sprites are not instantiated twice; each
		// draw creates new instances through DrawSegment.
		if(!fadingBolts.Contains(boltNumber)){
			
			List<LightningBoltSegment> boltPoints = lightningBolts[boltNumber];
		
			foreach(LightningBoltSegment boltPoint in boltPoints){
			
				boltPoint.DrawSegment();
			}
			
			if(fadingTime > 0.0f){
				
				StartCoroutine(FadeBolt(boltNumber, fadingTime));
			}
		}
	}
	
	public void CreateNewBolts(){
		
		lightningBolts.Clear();
		
		for(int i = 0; i < numBolts; i++){
			
			lightningBolts.Add(CreateBolt());
		}
	}
	
	public void DrawRandomBolt(float fadingTime){
		
		//Pick a random bolt
		int boltNumber = Random.Range(0, numBolts);
		
		// lastBoltNumber starts at 0, so the first call never picks bolt 0. Rerolling until the
		// number differs keeps the same bolt from showing twice in a row.
		if(boltNumber == lastBoltNumber){
	
			while(boltNumber == lastBoltNumber){
			
				boltNumber = Random.Range(0, numBolts);
			}
		}
	
		DrawBolt(boltNumber, fadingTime);
		
		lastBoltNumber = boltNumber;
	}
	
	public void SwapBolt(){
		
		// Each segment stores only the instance from the most recent draw of that bolt, so those
		// instances are what gets destroyed.
		List<LightningBoltSegment> boltPoints = lightningBolts[lastBoltNumber];
		
		foreach(LightningBoltSegment boltPoint in boltPoints){
			
			Destroy(boltPoint.lightningBoltSegmentInstance);
		}
		
		// A fading time of 0 starts no fade, so the new bolt stays until the next swap.
		DrawRandomBolt(0.0f);
	}
}
