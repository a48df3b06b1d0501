/*
 * Spawns obstacle objects for a stage and sets per-stage block limits on building-block buttons.
 * The obstacle method picks a prefab pair by the stage's band within a 20-stage cycle and takes
 * spawn counts from the current chapter. It places each copy at a random x between the camera
 * borders, steering copies around or onto lastLightningImpactPoint depending on worldPoints. The
 * block method matches buttons from ObjectCreationLogic by name for stages 2 and 3, sets their
 * limits, and counts the ones not used since unlock into newBlocksCount.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class TimerLogic : MonoBehaviour
{
	//Distributes the obstruction objects

	void DistributeRemovableForbiddenZones(int stage)
	{
		//Im ChosenBuildingBlocks Modus werden keine Hemmnisse generiert
		if(ConsistentDataHandler.consistentDataHandler.gameMode == 2)
		{
			// In game mode 2 no obstacles are spawned at all.
			return;
		}

		// Example: stage 37 gives 17 and falls in the top band. Stages 20 and 40 give 0, which the
		// first branch also treats as the top band. Stages 1 to 5 match no band and spawn nothing.
		int normalizedStage = stage % 20;	//Nur wichtig für die Infinity-Stages; die normale Stage-Anzahl für die Baumuster-Generierung wird auf 20 gesetzt

		float generationPosition = 0.0f;

		//Variabeln halten fest, wie viele verzerrten Objekten in den jeweiligen Chapter-Bereichen generiert werden sollen
		int chapterOneBrickStack = 0;
		int chapterOneRockofAges = 0;

		int chapterTwoCrane = 0;
		int chapterTwoPowerPlant = 0;

		int chapterThreeLightningRod = 0;
		int chapterThreeLightningRing = 0;

		// Shared by both loops of a band, so at most one object per call is placed exactly on the
		// impact x.
		bool firstGeneratedAfterPointHalfLightning = false;

		//Variabeln, die die Begrenzung für die maximal zur Verfügung stehenden Plätze für die Hemmnis-Generierung halten
		float leftCameraBorder = Camera.main.GetComponent<TouchReadyCamera> ().leftCameraBorder + 4.0f;
		float rightCameraBorder = Camera.main.GetComponent<TouchReadyCamera> ().rightCameraBorder - 4.0f;

		// A chapter outside 1 to 5 leaves every count at zero, so the loops below run zero times.
		switch (WorldDataHandler.worldDataHandler.currentChapter) {
		case 1:
			chapterOneBrickStack = 20;
			chapterOneRockofAges = 10;
			chapterTwoCrane = 30;
			chapterTwoPowerPlant = 15;
			chapterThreeLightningRod = 40;
			chapterThreeLightningRing = 40;
			break;
		case 2:
			chapterOneBrickStack = 30;
			chapterOneRockofAges = 20;
			chapterTwoCrane = 40;
			chapterTwoPowerPlant = 25;
			chapterThreeLightningRod = 60;
			chapterThreeLightningRing = 60;
			break;
		case 3:
			chapterOneBrickStack = 30;
			chapterOneRockofAges = 20;
			chapterTwoCrane = 40;
			chapterTwoPowerPlant = 25;
			chapterThreeLightningRod = 60;
			chapterThreeLightningRing = 60;
			break;
		case 4:
			chapterOneBrickStack = 100;
			chapterOneRockofAges = 100;
			chapterTwoCrane = 100;
			chapterTwoPowerPlant = 100;
			chapterThreeLightningRod = 100;
			chapterThreeLightningRing = 100;
			break;
		case 5:
			chapterOneBrickStack = 20;
			chapterOneRockofAges = 10;
			chapterTwoCrane = 30;
			chapterTwoPowerPlant = 15;
			chapterThreeLightningRod = 40;
			chapterThreeLightningRing = 40;
			break;
		}

			//Generiert die verzerrten Objekte

			//15 < Stage <= 20
			if (normalizedStage == 0 || normalizedStage > 15) {

				for (int i = 0; i < chapterThreeLightningRod; i++) {
					generationPosition = Random.Range (leftCameraBorder, rightCameraBorder);

					// Below 1000 points, a position within 4 units of the last impact is pushed 5
					// units further away. Example: impact at 10 turns 12 into 17 and 8 into 3. A
					// position exactly on the impact goes left.
					if (WorldDataHandler.worldDataHandler.worldPoints < 1000) {
						if (generationPosition > lastLightningImpactPoint.x - 4.0f && generationPosition < lastLightningImpactPoint.x + 4.0f) {
							if (generationPosition > lastLightningImpactPoint.x) {
								generationPosition += 5.0f;
							} else {
								generationPosition -= 5.0f;
							}
						}
					}

					// From 3000 points, each iteration has a one-in-three chance (0, 1 or 2) to
					// sit exactly on the impact x, until the flag is set.
					if (!firstGeneratedAfterPointHalfLightning && WorldDataHandler.worldDataHandler.worldPoints >= 3000)
					{
						int randomNum = Random.Range(0,3);
						if (randomNum == 0)
						{
							firstGeneratedAfterPointHalfLightning = true;
							generationPosition = lastLightningImpactPoint.x;
						}
					}

					// The x is snapped through RoundToPosition using the prefab's name. The y puts
					// the sprite's centre half its height below the stage border, raised by 0.06.
					GameObject newObject = Instantiate (ghostObjectPrefabs [6]);
					newObject.transform.position = new Vector3 (gameObject.GetComponent<ObjectCreationLogic> ().RoundToPosition(generationPosition, ghostObjectPrefabs [6].name), stageBorder.transform.position.y - newObject.GetComponent<SpriteRenderer> ().bounds.size.y / 2 + 0.06f, -2.65f);
				}

				// Same placement as the loop above, but these objects are never moved onto the
				// impact point.
				for (int i = 0; i < chapterThreeLightningRing; i++) {
					generationPosition = Random.Range (leftCameraBorder, rightCameraBorder);

					if (WorldDataHandler.worldDataHandler.worldPoints < 1000) {
						if (generationPosition > lastLightningImpactPoint.x - 4.0f && generationPosition < lastLightningImpactPoint.x + 4.0f) {
							if (generationPosition > lastLightningImpactPoint.x) {
								generationPosition += 5.0f;
							} else {
								generationPosition -= 5.0f;
							}
						}
					}

					GameObject newObject = Instantiate (ghostObjectPrefabs[7]);
					newObject.transform.position = new Vector3 (gameObject.GetComponent<ObjectCreationLogic> ().RoundToPosition(generationPosition, ghostObjectPrefabs [7].name), stageBorder.transform.position.y - newObject.GetComponent<SpriteRenderer> ().bounds.size.y / 2 + 0.06f, -2.65f);
				}

			}
			//10 < Stage <= 15
			else if (normalizedStage > 10) {

				for (int i = 0; i < chapterTwoCrane; i++) {
					generationPosition = Random.Range (leftCameraBorder, rightCameraBorder);

					// This band avoids the impact zone up to 3000 points instead of 1000, so the
					// avoidance and the on-impact placement never overlap here.
					if (WorldDataHandler.worldDataHandler.worldPoints < 3000) {
						if (generationPosition > lastLightningImpactPoint.x - 4.0f && generationPosition < lastLightningImpactPoint.x + 4.0f) {
							if (generationPosition > lastLightningImpactPoint.x) {
								generationPosition += 5.0f;
							} else {
								generationPosition -= 5.0f;
							}
						}
					}

					GameObject newObject = Instantiate (ghostObjectPrefabs [3]);

					// Objects in this band float at a random height between 4.5 above the minimal
					// height marker and 1.5 below the stage border. The x is not snapped.
					newObject.transform.position = new Vector3 (generationPosition, Random.Range (minimalHeightBorder.transform.position.y + 4.5f, stageBorder.transform.position.y - 1.5f), -2.65f);

				}

				for (int i = 0; i < chapterTwoPowerPlant; i++) {
					generationPosition = Random.Range (leftCameraBorder, rightCameraBorder);

					if (WorldDataHandler.worldDataHandler.worldPoints < 3000) {
						if (generationPosition > lastLightningImpactPoint.x - 4.0f && generationPosition < lastLightningImpactPoint.x + 4.0f) {
							if (generationPosition > lastLightningImpactPoint.x) {
								generationPosition += 5.0f;
							} else {
								generationPosition -= 5.0f;
							}
						}
					}

					// Only this band's second loop can place an object on the impact point.
					if (!firstGeneratedAfterPointHalfLightning && WorldDataHandler.worldDataHandler.worldPoints >= 3000)
					{
						int randomNum = Random.Range(0,3);
						if (randomNum == 0)
						{
							firstGeneratedAfterPointHalfLightning = true;
							generationPosition = lastLightningImpactPoint.x;
						}
					}

					GameObject newObject = Instantiate (ghostObjectPrefabs [4]);
					newObject.transform.position = new Vector3 (generationPosition, Random.Range (minimalHeightBorder.transform.position.y + 4.5f, stageBorder.transform.position.y - 1.5f), -2.65f);

				}

			}
			//5 < Stage <= 10
			else if (normalizedStage > 5) {

				for (int i = 0; i < chapterOneBrickStack; i++) {
					generationPosition = Random.Range (leftCameraBorder, rightCameraBorder);

					// Stage 6 always keeps the impact zone clear, whatever the points.
					if (stage == 6 || WorldDataHandler.worldDataHandler.worldPoints < 1000) {
						if (generationPosition > lastLightningImpactPoint.x - 4.0f && generationPosition < lastLightningImpactPoint.x + 4.0f) {
							if (generationPosition > lastLightningImpactPoint.x) {
								generationPosition += 5.0f;
							} else {
								generationPosition -= 5.0f;
							}
						}
					}

					if (!firstGeneratedAfterPointHalfLightning)
					{
						// Stage 7 forces the first brick stack onto the impact x. Uses the raw
						// stage, so infinity stages above 6 qualify through the one-in-three
						// branch once points reach 3000.
						if (stage == 7 || (stage > 6 && WorldDataHandler.worldDataHandler.worldPoints >= 3000 && UnityEngine.Random.Range(0,3) == 0))
						{
							firstGeneratedAfterPointHalfLightning = true;
							generationPosition = lastLightningImpactPoint.x;
						}
					}

					GameObject newObject = Instantiate (ghostObjectPrefabs [1]);
					newObject.transform.position = new Vector3 (generationPosition, stageBorder.transform.position.y - newObject.GetComponent<SpriteRenderer> ().bounds.size.y / 2 + 0.06f, -2.65f);
					// With half chance the object is mirrored by a 180° turn about y, and its
					// first child is reset to z 0.001.
					if (UnityEngine.Random.Range (0.0f, 1.0f) < 0.5f) {
						newObject.transform.localRotation = Quaternion.Euler (0, 180, 0);
						newObject.transform.GetChild(0).localPosition = new Vector3(0, 0, 0.001f);
					}
				}

				for (int i = 0; i < chapterOneRockofAges; i++) {
					generationPosition = Random.Range (leftCameraBorder, rightCameraBorder);

					if (stage == 6 || WorldDataHandler.worldDataHandler.worldPoints < 1000) {
						if (generationPosition > lastLightningImpactPoint.x - 4.0f && generationPosition < lastLightningImpactPoint.x + 4.0f) {
							if (generationPosition > lastLightningImpactPoint.x) {
								generationPosition += 5.0f;
							} else {
								generationPosition -= 5.0f;
							}
						}
					}

					// Same placement and random mirroring as the loop above, but with no on-impact
					// placement.
					GameObject newObject = Instantiate (ghostObjectPrefabs [2]);
					newObject.transform.position = new Vector3 (generationPosition, stageBorder.transform.position.y - newObject.GetComponent<SpriteRenderer> ().bounds.size.y / 2 + 0.06f, -2.65f);
					if (UnityEngine.Random.Range (0.0f, 1.0f) < 0.5f) {
						newObject.transform.localRotation = Quaternion.Euler (0, 180, 0);
						newObject.transform.GetChild(0).localPosition = new Vector3(0, 0, 0.001f);
					}
				}

			}

	}

	//Gibt den Buildingblocks ein Limit für vorzeitige Zerstörung, sofern im jeweiligen Level vorgesehen

	void DistributeChosenBuildingBlocks(int stage)
	{
		// Stages other than 2 and 3 only change the flag set below.
		List<AdvancedBuildingBlockButton> buttonList = this.GetComponent<ObjectCreationLogic>().buttonList;
		// Set on every call, before the stage checks.
		lastLevelRedExpired = true;

		//BasicTutorial
		if (stage == 2)
		{
			foreach (AdvancedBuildingBlockButton advancedButton in buttonList)
			{
				// Buttons are matched by exact GameObject name, so renaming a button in the scene
				// drops it from this setup.
				if (advancedButton.name.Equals("Medium Pillar Button"))	//Säulen-Limitierung
				{
					// At stage 2 the pillar is the only limited block.
					advancedButton.blockLimit = 4;	//Maximal 4 Säulen auf dem Bildschirm in einem Zeitraum
					if (!advancedButton.usedAfterUnlock)
					{
						// newBlocksCount grows by one per listed button not yet used since unlock,
						// on each call for this stage.
						newBlocksCount++;
					}
					advancedButton.HandleMenuVisibility(true);
				}
			}
		}
		//EarlyTutorial
		else if (stage == 3)
		{
			foreach (AdvancedBuildingBlockButton advancedButton in buttonList)
			{
				if (advancedButton.name.Equals("Medium Pillar Button"))	//Säulen-Limitierung
				{
					// At stage 3 the pillar button is reactivated and its tutorial ended before
					// its limit is cleared.
					advancedButton.ActivateButton(true);
					advancedButton.DeactivateTutorial();
					advancedButton.blockLimit = 0;	//Die Säulen können jetzt nicht mehr limitiert sein, da man nun die neue Limitierungs-Komponente von Doppelsäulen kennenlernt
					advancedButton.HandleMenuVisibility(true);

				}else if (advancedButton.name.Equals("Large Double Pillar Button")) //Doppelsäulen-Limitierung
				{
					// At stage 3 the double pillar, roof and floating block each allow one block.
					advancedButton.blockLimit = 1;	//Nur eine Doppelsäule
					if (!advancedButton.usedAfterUnlock)
					{
						newBlocksCount++;
					}
					advancedButton.HandleMenuVisibility(true);
				}
				else if (advancedButton.name.Equals("Medium Roof Button")) //Mindesthöhen-Limitierung Dach
				{
					advancedButton.blockLimit = 1;	//Nur ein Dach
					// Writes the current minimal height into the component on the button's block
					// prefab, so blocks made from that prefab afterwards carry this height.
					advancedButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight;	//Muss über der Markierung für Spiel verloren sein
					if (!advancedButton.usedAfterUnlock)
					{
						newBlocksCount++;
					}
					advancedButton.HandleMenuVisibility(true);
				}
				else if (advancedButton.name.Equals("Big Floating Block Button")) //Kugelhöhen-Limitierung
				{
					// Only the floating block button is explicitly unlocked here. The other
					// buttons are assumed to be unlocked already.
					advancedButton.unlocked = true;

					advancedButton.blockLimit = 1;	//Nur eine Kugel
					if (!advancedButton.usedAfterUnlock)
					{
						newBlocksCount++;
					}
					advancedButton.HandleMenuVisibility(true);
				}

			}
		}
	}
}
