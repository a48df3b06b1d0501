/*
 * Sets how many pieces of each building block the player may place for a stage, by writing
 * blockLimit on every button in the ObjectCreationLogic list. In game mode 2 the qualifying
 * buttons are simply unlocked and made unlimited. Otherwise limits are first reset, then random
 * Type buttons receive batch amounts, then a second pass layers roof, standard, pillar, arch,
 * wedge and campaign-milestone rules on top, several of which add to what the earlier steps left.
 * Roof choices carry across calls through WorldDataHandler.lastLevelHadRed, largeRoofCounter and
 * lastLevelRedExpired, and newBlocksCount grows for each granted button not yet used after
 * unlocking.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class TimerLogic : MonoBehaviour
{
    /// <summary>
    /// Takes the stage number of the level being prepared. Most rules read this parameter, while
    /// the roof recycle check and the campaign milestones read WorldDataHandler.currentStage, so
    /// the two values can lead to different branches. Nothing is returned: the results are each
    /// button's blockLimit, this class's newBlocksCount, largeRoofCounter and lastLevelRedExpired,
    /// and lastLevelHadRed in WorldDataHandler.
    /// </summary>
    public void DistributeBuildingBlocks(int stage)
    {
        // The list comes from the ObjectCreationLogic on the same GameObject. Every later loop
        // walks it in its stored order, and that order decides which roof assignment to
        // lastLevelHadRed is the last one to stick in a pass.
        var buttonList = GetComponent<ObjectCreationLogic>().buttonList;

        // Spezialkampagne
        if(ConsistentDataHandler.consistentDataHandler.gameMode == 2)
        {
            
            // Buttons tagged Needed, Bonus or Deco, and those whose name contains Lantern, are
            // skipped in this mode and keep their limit and visibility. Every other button is
            // opened up.
            foreach (var currentButton in buttonList) // hier hab ich die Blöcke alle freigegeben/unbegrenzt gelassen, das ist ja eh im kleinen Spezialspiel gedacht und unbegrenzt
            {
                if (!currentButton.tag.Contains("Needed") && !currentButton.tag.Contains("Bonus") && !currentButton.tag.Contains("Deco") && !currentButton.name.Contains("Lantern")) // Spezial-Schmuckteile gibt es nicht im Special, jedenfalls nicht, wenn man's nicht kaufen müsste.
                {
                    currentButton.unlimitedUse = true;
                    // blockLimit is zeroed alongside the unlimited flag, which matches how the
                    // normal-mode reset leaves every unlimited button at 0.
                    currentButton.blockLimit = 0;
                    currentButton.unlocked = true;
                    // Setting usedAfterUnlock keeps these buttons out of the !usedAfterUnlock
                    // checks that increment newBlocksCount.
                    currentButton.usedAfterUnlock = true;
                    // In this mode visibility is switched on only for buttons that pass the
                    // filter, whereas normal mode shows every button in the list.
                    currentButton.HandleMenuVisibility(true);
                }
            }
        }

        // normale Story- Kampagne
        else // ab hier normal-Modus
        {
            // There is one candidate list per Type tag. Each list is filled in the reset loop and
            // drained by the random draws, so the same button cannot be picked twice in one call.
            List<AdvancedBuildingBlockButton> typeOneList = new List<AdvancedBuildingBlockButton>();

            List<AdvancedBuildingBlockButton> typeTwoList = new List<AdvancedBuildingBlockButton>();

            List<AdvancedBuildingBlockButton> typeThreeList = new List<AdvancedBuildingBlockButton>();

            List<AdvancedBuildingBlockButton> typeFourList = new List<AdvancedBuildingBlockButton>();


            // Starts as true for this call. Every branch that hands out or defers a roof sets it
            // back to false, so it stays true only if no roof rule fires.
            lastLevelRedExpired = true;

            // Schmuck
            int randomDecoNumber = UnityEngine.Random.Range(0, 10);

            // randomDecoNumber is an int from 0 to 9, since the integer Random.Range excludes its
            // upper bound, and it later selects roofs. On a chapter-end stage, 0-2 gives small and
            // medium, 3 small only, 4-6 medium only and 7-9 large. On other stages from 4 on, 9
            // gives medium (plus small once worldPoints reach 3000), 7-8 medium, 5-6 small and 0-4
            // nothing.
            if (WorldDataHandler.worldDataHandler.currentWorld == 1 && stage <= 5) // am Anfang gibt es nur Standard
            {
                // Forcing 0 in world 1 up to stage 5 rules out the non-chapter extras, which need
                // 5 or more, so stages 4 and 5 get no random small or medium roof there. If one of
                // these stages is a chapter end, 0 still grants both small and medium.
                randomDecoNumber = 0;
            }

            // Decides the rare large roof on a non-chapter stage. It is read only in the second
            // pass.
            bool isLargeRoof = false;

            // The counter counts normal-mode calls, not stages, and returns to 0 on a large-roof
            // hit or on reaching 5. Example: before stage 8 it cycles 1, 2, 3, 4, 0. From stage 8
            // on, the calls that bring it to 3, 4 or 5 each get a coin flip, so there are at most
            // three tries per cycle.
            largeRoofCounter++;
            if (largeRoofCounter >= 3 && stage >= 8) // manchmal gibt es ein Large Roof
            {
                // Random.Range(0, 2) yields 0 or 1, so each try hits with probability one half.
                int randomSmallRoof = UnityEngine.Random.Range(0, 2);
                if (randomSmallRoof == 1)
                {
                    isLargeRoof = true;
                    largeRoofCounter = 0;
                    // Forcing 0 makes the non-chapter small and medium roof extras give nothing
                    // beside the large roof. On a chapter-end stage, 0 would still grant small and
                    // medium, and the large roof itself is only handed out on non-chapter stages.
                    randomDecoNumber = 0;
                    // Value 4 tells a later stage-0 call to hand back one Large Roof. Later roof
                    // assignments in the same call, such as the chapter-end rules, can overwrite
                    // it.
                    WorldDataHandler.worldDataHandler.lastLevelHadRed = 4;
                    lastLevelRedExpired = false;
                }
            }

            // Caps the cycle at five calls whether or not a flip hit. Below stage 8 this is the
            // only reset of the counter.
            if (largeRoofCounter >= 5)
            {
                largeRoofCounter = 0;
            }

            // This is the number of extra random Type buttons drawn: 0 up to stage 10, 2 for
            // stages 11 to 30, and 3 above 30.
            var randomAmount = 0;

            int typeOneBlocks = 0;
            int typeTwoBlocks = 0;
            int typeThreeBlocks = 0;
            int typeFourBlocks = 0;


            // Each amount is drawn once per call and given to every button of that type that wins
            // a draw, so two Type 1 winners in one call get the same number.
            int typeOneBlocksAmount = UnityEngine.Random.Range(6, 15); // 6-14
            int typeTwoBlocksAmount = UnityEngine.Random.Range(3, 5); // 3, 4
            int typeThreeBlocksAmount = UnityEngine.Random.Range(2, 4); // 2, 3
            int typeFourBlocksAmount = UnityEngine.Random.Range(1, 3); // 1, 2

            if (stage > 30)
            {
                randomAmount = 3;
            }
            else if (stage > 10)
            {
                randomAmount = 2;
            }

            for (int i = 0; i < randomAmount; i++)
            {
                // A draw from 0 to 99 maps to type shares: 0-29 is Type 1 (30%), 30-54 Type 2
                // (25%), 55-79 Type 3 (25%) and 80-99 Type 4 (20%). The last test always holds, so
                // every draw counts for exactly one type. Example: stage 35 makes three draws, and
                // 12, 70, 91 give one Type 1, one Type 3 and one Type 4 pick.
                int randomType = UnityEngine.Random.Range(0, 100);

                // Type 1:
                if (randomType < 30)
                {
                    typeOneBlocks++;
                }

                // Type 2:
                else if (randomType < 55)
                {
                    typeTwoBlocks++;
                }

                // Type 3:
                else if (randomType < 80)
                {
                    typeThreeBlocks++;
                }

                // Type 4:
                else if (randomType < 100)
                {
                    typeFourBlocks++;
                }
            }

            // This reset pass must run before the draws and the second pass, since those assign
            // onto or add to the blockLimit set here. It also fills the four candidate lists.
            foreach (var currentButton in buttonList)
            {
                // Unlimited buttons and every button tagged neither Bonus nor Deco start at 0, so
                // limits from the previous stage do not carry over.
                if (currentButton.unlimitedUse || (!currentButton.tag.Contains("Bonus") && !currentButton.tag.Contains("Deco")))
                {
                    currentButton.blockLimit = 0;
                }
                else if (currentButton.tag.Contains("Bonus") || currentButton.tag.Contains("Deco"))
                {
                    // Only limited Bonus or Deco buttons reach here. They keep their remaining
                    // count from blocksLeft instead of being cleared.
                    currentButton.blockLimit = currentButton.blocksLeft;
                }

                
                // Only unlocked, limited buttons whose tag starts with Type are candidates. A tag
                // that starts with Type but equals none of the four exact names joins no list.
                if (currentButton.unlocked && currentButton.tag.StartsWith("Type") && !currentButton.unlimitedUse)
                {
                    if (currentButton.tag.Equals("Type 1 Button"))
                    {
                        typeOneList.Add(currentButton);

                    }

                    else if (currentButton.tag.Equals("Type 2 Button"))
                    {
                        typeTwoList.Add(currentButton);

                    }

                    else if (currentButton.tag.Equals("Type 3 Button"))
                    {
                        typeThreeList.Add(currentButton);

                    }

                    else if (currentButton.tag.Equals("Type 4 Button"))
                    {
                        typeFourList.Add(currentButton);

                    }


                }
            }


            // hier die Blöcke random vergeben, jeder Type die jeweilige Anzahl
            // es werden die Listen durchloopt, Typ muss vergeben sein und die Blöcke zufällig ausgewählt
            for (int i = 0; i < typeOneBlocks; i++)
            {
                // Picks a random index. The integer Random.Range excludes the maximum, so while
                // the list has items the index lies between 0 and Count-1.
                int randomInt = UnityEngine.Random.Range(0, typeOneList.Count);

                // Once the list is empty, Random.Range(0, 0) returns 0 and this test fails, so
                // draws beyond the number of candidates are dropped. Example: two Type 1 draws
                // with one unlocked Type 1 button give that button the amount once, and the second
                // draw does nothing.
                if (typeOneList.Count > randomInt)
                {
                    AdvancedBuildingBlockButton buttonObject = typeOneList[randomInt];
                    // Removing the winner keeps later draws of the same type from choosing it
                    // again in this call.
                    typeOneList.RemoveAt(randomInt);

                    // This is an assignment, so it replaces the reset value of 0. The pillar rules
                    // in the second pass may later add their bonus on top of this amount.
                    buttonObject.blockLimit = typeOneBlocksAmount;

                    if (!buttonObject.usedAfterUnlock)
                    {
                        // newBlocksCount is only ever increased in this method and is not reset
                        // here, so it accumulates across calls.
                        newBlocksCount++;
                    }

                }
            }

            // Same draw-and-remove scheme as Type 1, using the Type 2 list and amount.
            for (int i = 0; i < typeTwoBlocks; i++)
            {
                int randomInt = UnityEngine.Random.Range(0, typeTwoList.Count);

                if (typeTwoList.Count > randomInt)
                {
                    AdvancedBuildingBlockButton buttonObject = typeTwoList[randomInt];
                    typeTwoList.RemoveAt(randomInt);

                    buttonObject.blockLimit = typeTwoBlocksAmount;

                    if (!buttonObject.usedAfterUnlock)
                    {
                        newBlocksCount++;
                    }
                }
            }

            // Same scheme for Type 3.
            for (int i = 0; i < typeThreeBlocks; i++)
            {
                int randomInt = UnityEngine.Random.Range(0, typeThreeList.Count);

                if (typeThreeList.Count > randomInt)
                {
                    AdvancedBuildingBlockButton buttonObject = typeThreeList[randomInt];

                    typeThreeList.RemoveAt(randomInt);

                    buttonObject.blockLimit = typeThreeBlocksAmount;

                    if (!buttonObject.usedAfterUnlock)
                    {
                        newBlocksCount++;
                    }

                }
            }

            // Same scheme for Type 4.
            for (int i = 0; i < typeFourBlocks; i++)
            {
                int randomInt = UnityEngine.Random.Range(0, typeFourList.Count);

                if (typeFourList.Count > randomInt)
                {
                    AdvancedBuildingBlockButton buttonObject = typeFourList[randomInt];
                    typeFourList.RemoveAt(randomInt);

                    buttonObject.blockLimit = typeFourBlocksAmount;

                    if (!buttonObject.usedAfterUnlock)
                    {
                        newBlocksCount++;
                    }
                }
            }

            // A single value from 0 to 2 per call decides which late-stage block gets its bonus. 0
            // serves Medium Pillar and Big Quadratic Block, 1 serves Large Pillar, 2 serves Large
            // Double Pillar and Medium Block, 0-1 serve Long Block, and 1-2 serve Quadratic Block.
            int randomPillar = UnityEngine.Random.Range(0, 3);

            // In this second pass each limited button runs through every rule below in turn, so a
            // later rule can overwrite an assigned limit or add to it. The order of these blocks
            // therefore decides the final value.
            foreach (var currentButton in buttonList)
            {
                // zusätzliche Blöcke, welche unlimitedUse sind - unlimitedUse-Blöcke sind schon geregelt und werden hier nicht angefasst!

                // Jetzt weiter mit dem recyclen der letzten roten Blöcke
                
                if (!currentButton.unlimitedUse)
                {

                    // Hier der erste unlocked roof
                    if (stage == 0 && WorldDataHandler.worldDataHandler.lastLevelHadRed > 0) // der Stage 0 ist unsere Nach-Gebäude-Siegesseite. Dort soll auf oder ab und dann wieder die alte Höhe als die vom letzten Level
                    {
                        // klein
                        if ((WorldDataHandler.worldDataHandler.lastLevelHadRed == 1 || WorldDataHandler.worldDataHandler.lastLevelHadRed == 5) && currentButton.unlocked && currentButton.name.Equals("Small Roof Button"))
                        {
                            // In the stage-0 recycle, lastLevelHadRed 1 or 5 hands back one Small
                            // Roof, 2 or 6 one Medium Roof, 3 either of them, and 4 the Large
                            // Roof. The hand-back also needs WorldDataHandler.currentStage of at
                            // least 3; below that, only lastLevelRedExpired is cleared.
                            if (WorldDataHandler.worldDataHandler.currentStage >= 3) // erstmal ist man am Anfang und erholt sich davon, dann kann man bei der ersten Gebäude-Verlosung auch red haben
                            {
                                currentButton.blockLimit = 1;
                                // Writes currentMinimalHeight onto the LimitedBuildingBlock of the
                                // object referenced by blockPrefab rather than onto a placed
                                // block, so the value stays on that referenced object after this
                                // call.
                                currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight;
                            }
                            else
                            {
                                lastLevelRedExpired = false; // damit ich auch am Anfang rot erhalten kann, wenn vorher einmal nicht stimmten 
                            }

                            // Value 5 is left by the value-3 branch after a Medium Roof was handed
                            // back, and turning it back to 3 completes the pair. Example: with
                            // Medium before Small in the list, 3 becomes 5 at Medium, then Small
                            // matches here and 5 returns to 3, so both roofs get limit 1 in one
                            // pass. This reset runs whether or not the roof was given.
                            if (WorldDataHandler.worldDataHandler.lastLevelHadRed == 5)
                            {
                                WorldDataHandler.worldDataHandler.lastLevelHadRed = 3;
                            }
                        }

                        // mittel
                        else if ((WorldDataHandler.worldDataHandler.lastLevelHadRed == 2 || WorldDataHandler.worldDataHandler.lastLevelHadRed == 6) && currentButton.unlocked && currentButton.name.Equals("Medium Roof Button"))
                        {
                            if (WorldDataHandler.worldDataHandler.currentStage >= 3) // erstmal ist man am Anfang und erholt sich davon, dann kann man bei der ersten Gebäude-Verlosung auch red haben
                            {
                                currentButton.blockLimit = 1;
                                currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight;
                            }
                            else
                            {
                                lastLevelRedExpired = false; // damit ich auch am Anfang rot erhalten kann, wenn vorher einmal nicht stimmten 
                            }
                            // This mirrors the small case: 6, left by the value-3 branch after a
                            // Small Roof, returns to 3 once the Medium Roof is handled.
                            if (WorldDataHandler.worldDataHandler.lastLevelHadRed == 6)
                            {
                                WorldDataHandler.worldDataHandler.lastLevelHadRed = 3;
                            }
                        }

                        // ab hier von klein auf mittel, da beide zu bekommen, das ist jedoch erst nach vorher erstem klein oder mittel möglich, vorher wäre mega hart (Entwicklung wird erst klein, dann da was draufgesetzt. Das kann man also nicht direkt bekommen!)
                        else if (WorldDataHandler.worldDataHandler.lastLevelHadRed == 3 && currentButton.unlocked && (currentButton.name.Equals("Small Roof Button") || currentButton.name.Equals("Medium Roof Button")))
                        {
                            // With value 3, the first of the two roof buttons in list order takes
                            // this branch and switches the value so that the other one matches an
                            // earlier branch later in the same pass. If the other roof is locked
                            // or unlimited, the value stays at 5 or 6 for the next call. Unlike
                            // the other recycle branches, a currentStage below 3 here neither
                            // grants a roof nor clears the flag.
                            if (WorldDataHandler.worldDataHandler.currentStage >= 3) // erstmal ist man am Anfang und erholt sich davon, dann kann man bei der ersten Gebäude-Verlosung auch red haben
                            {
                                currentButton.blockLimit = 1;
                                currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight;

                                if (currentButton.name.Equals("Small Roof Button"))
                                {
                                    // 6 makes the Medium Roof, if it comes later in the list,
                                    // match the medium branch in this same pass.
                                    WorldDataHandler.worldDataHandler.lastLevelHadRed = 6; // von klein auf mittel variierbar, man kann nicht direkt medium Roof bekommen
                                }
                                else
                                {
                                    // 5 makes the Small Roof, if it comes later in the list, match
                                    // the small branch in this same pass.
                                    WorldDataHandler.worldDataHandler.lastLevelHadRed = 5; // von mittel auf klein variierbar, man kann nicht direkt small Roof bekommen
                                }
                            }
                        }

                        // Hier der große roof, wenn er noch ansteht
                        else if (WorldDataHandler.worldDataHandler.lastLevelHadRed == 4 && currentButton.unlocked && currentButton.name.Equals("Large Roof Button"))
                        {
                            // Value 4 was stored when a large roof was drawn on a non-chapter
                            // stage, and here the Large Roof comes back once. This branch does not
                            // change lastLevelHadRed, and nothing later in a stage-0 call writes
                            // it, so it stays 4 until a later call's roof rule does.
                            if (WorldDataHandler.worldDataHandler.currentStage >= 3)
                            {
                                currentButton.blockLimit = 1;
                                currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight;
                            }
                            else // sonst ist es hier wieder normal (ab Stage 3 beginnt der recycle :)
                            {
                                // As in the small and medium cases, a currentStage below 3 only
                                // clears the flag and leaves the value 4 pending.
                                lastLevelRedExpired = false;
                            }
                        }


                    }

                    // neuer medium Roof, wenn weiter hoch gemacht wird
                    if (stage == 3 && currentButton.unlocked)
                    {
                        // On stage 3, every unlocked, limited Medium Roof gets exactly one piece
                        // regardless of randomDecoNumber. lastLevelHadRed becomes 2, so the next
                        // stage-0 call returns a Medium Roof.
                        if (currentButton.name.Equals("Medium Roof Button"))
                        {
                            currentButton.blockLimit = 1;
                            currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight; // das brauche ich, damit ich den nächsten aufstocken kann ohne den zu zerstören

                            if (!currentButton.usedAfterUnlock)
                            {
                                newBlocksCount++;
                            }
                            WorldDataHandler.worldDataHandler.lastLevelHadRed = 2; // mittel
                            lastLevelRedExpired = false; // wenn es schon da war, dann kann es nicht nochmal direkt kommen. Er stapelt sich ja von selbst jetzt bei steuerbarem Turmbau

                        }
                    }
                    else if (stage == 5 && currentButton.unlocked) // here we go again
                    {
                        // Stage 5 does the same for the Small Roof but still records 2, so the
                        // next recycle hands back a Medium Roof rather than a Small one. The
                        // non-chapter roof rules further down can still overwrite that value in
                        // the same pass.
                        if (currentButton.name.Equals("Small Roof Button"))
                        {
                            currentButton.blockLimit = 1;
                            currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight; // das brauche ich, damit ich den nächsten aufstocken kann ohne den zu zerstören

                            if (!currentButton.usedAfterUnlock)
                            {
                                newBlocksCount++;
                            }
                            WorldDataHandler.worldDataHandler.lastLevelHadRed = 2; // mittel
                            lastLevelRedExpired = false; // wenn es schon da war, dann kann es nicht nochmal direkt kommen. Er stapelt sich ja von selbst jetzt bei steuerbarem Turmbau
                        }
                    }



                    // bei vielen Steinen eine Decke einbauen
                    if (stage > 0 && stage % levelsPerChapter == 0)
                    {
                        // neuer kleiner Roof

                        if (currentButton.unlocked && currentButton.name.Equals("Small Roof Button"))
                        {
                            // A chapter-end stage is a positive multiple of levelsPerChapter,
                            // which must not be 0 for the modulo. The three roof tests here share
                            // randomDecoNumber, so 0-2 gives both Small and Medium, 3 only Small,
                            // 4-6 only Medium and 7-9 only Large. lastLevelHadRed keeps the value
                            // of whichever granted button comes last in the list.
                            if (randomDecoNumber <= 3) // selten nach x
                            {
                                currentButton.blockLimit = 1;
                                currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight; // das brauche ich, damit ich den nächsten aufstocken kann ohne den zu zerstören

                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }

                                // Value 1 makes the next stage-0 call hand back a Small Roof. If
                                // the Medium Roof also wins in this pass and comes later in the
                                // list, its 2 replaces this value.
                                WorldDataHandler.worldDataHandler.lastLevelHadRed = 1; // klein (hier kann statt klein nochmal medium kommen)
                                lastLevelRedExpired = false; // wenn es schon da war, dann kann es nicht nochmal direkt kommen. Er stapelt sich ja von selbst jetzt bei steuerbarem Turmbau

                            }
                        }

                        // medium roof
                        if (currentButton.unlocked && currentButton.name.Equals("Medium Roof Button"))
                        {
                            // The medium range of 0-2 and 4-6 overlaps the small range only on
                            // 0-2.
                            if (randomDecoNumber <= 2 || (randomDecoNumber > 3 && randomDecoNumber <= 6))
                            {
                                currentButton.blockLimit = 1;
                                currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight; // das brauche ich, damit ich den nächsten aufstocken kann ohne den zu zerstören

                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }

                                WorldDataHandler.worldDataHandler.lastLevelHadRed = 2; // mittel (hier kann statt mittel nochmal klein kommen)
                                lastLevelRedExpired = false; // wenn es schon da war, dann kann es nicht nochmal direkt kommen. Er stapelt sich ja von selbst jetzt bei steuerbarem Turmbau

                            }
                        }

                        // large roof
                        if (currentButton.unlocked && currentButton.name.Equals("Large Roof Button"))
                        {
                            // The large range of 7-9 never overlaps the small or medium values.
                            if (randomDecoNumber > 6)
                            {
                                currentButton.blockLimit = 1;
                                currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight; // das brauche ich, damit ich den nächsten aufstocken kann ohne den zu zerstören

                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }

                                // A chapter-end Large Roof records 2, so the following recycle
                                // returns a Medium Roof, not a Large one.
                                WorldDataHandler.worldDataHandler.lastLevelHadRed = 2; // mittel (nach large dann mittel)
                                lastLevelRedExpired = false; // wenn es schon da war, dann kann es nicht nochmal direkt kommen. Er stapelt sich ja von selbst jetzt bei steuerbarem Turmbau

                            }
                        }
                    }

                    // eine raritäre Dachvariante einbauen, wenn genug Blöcke
                    // neuer großer Roof
                    if (isLargeRoof && stage % levelsPerChapter != 0 && currentButton.unlocked && currentButton.name.Equals("Large Roof Button"))
                    {
                        // This is the rare large roof on a non-chapter stage, decided by the coin
                        // flip before the loop. It writes no lastLevelHadRed here, so the 4 stored
                        // when the flip hit still holds.
                        currentButton.blockLimit = 1;
                        currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight; // das brauche ich, damit ich den nächsten aufstocken kann ohne den zu zerstören

                        if (!currentButton.usedAfterUnlock)
                        {
                            newBlocksCount++;
                        }
                    }


                    // Dächer, wenn andere Levels dafür genommen werden: Manchmal ist das Level etwas breiter, dann kann man mehr Dächer vergeben
                    else if (stage >= 4 && stage % levelsPerChapter != 0 && currentButton.unlocked)
                    {
                        // Runs for every unlocked, limited button on non-chapter stages from 4 on,
                        // except the Large Roof when isLargeRoof is set. Only the Small and Medium
                        // Roof buttons go further.
                        if(currentButton.name.Equals("Small Roof Button") || currentButton.name.Equals("Medium Roof Button"))
                        {
                            // small Roof immer auf 9 gezogen, damit das seltener kommt. 
                            if (randomDecoNumber == 9)
                            {
                                // With randomDecoNumber 9 the Medium Roof is always granted, while
                                // the Small Roof also needs at least 3000 worldPoints. The value 3
                                // is recorded even if only the Medium Roof was granted, so the
                                // next stage-0 recycle can hand back both roofs.
                                if (WorldDataHandler.worldDataHandler.worldPoints >= 3000 || !currentButton.name.Equals("Small Roof Button"))
                                {
                                    currentButton.blockLimit = 1;
                                    currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight; // das brauche ich, damit ich den nächsten aufstocken kann ohne den zu zerstören

                                    if (!currentButton.usedAfterUnlock)
                                    {
                                        newBlocksCount++;
                                    }

                                    WorldDataHandler.worldDataHandler.lastLevelHadRed = 3; // klein + medium
                                    lastLevelRedExpired = false; // wenn es schon da war, dann kann es nicht nochmal direkt kommen. Er stapelt sich ja von selbst jetzt bei steuerbarem Turmbau
                                }
                            }


                            // 9, 7-8 and 5-6 are distinct values, so at most one of these three
                            // tests passes for a button in one call. Here 7 and 8 add only a
                            // Medium Roof.
                            if ((randomDecoNumber == 8 || randomDecoNumber == 7) && currentButton.name.Equals("Medium Roof Button"))
                            {
                                currentButton.blockLimit = 1;
                                currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight; // das brauche ich, damit ich den nächsten aufstocken kann ohne den zu zerstören

                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }

                                WorldDataHandler.worldDataHandler.lastLevelHadRed = 2; // mittel
                                lastLevelRedExpired = false; // wenn es schon da war, dann kann es nicht nochmal direkt kommen. Er stapelt sich ja von selbst jetzt bei steuerbarem Turmbau
                            }
                            // 5 and 6 add only a Small Roof, recorded as 1.
                            if ((randomDecoNumber == 5 || randomDecoNumber == 6) && currentButton.name.Equals("Small Roof Button"))
                            {
                                currentButton.blockLimit = 1;
                                currentButton.GetComponent<AdvancedBuildingBlockButton>().blockPrefab.GetComponent<LimitedBuildingBlock>().minimalHeight = currentMinimalHeight; // das brauche ich, damit ich den nächsten aufstocken kann ohne den zu zerstören

                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }

                                WorldDataHandler.worldDataHandler.lastLevelHadRed = 1; // klein
                                lastLevelRedExpired = false; // wenn es schon da war, dann kann es nicht nochmal direkt kommen. Er stapelt sich ja von selbst jetzt bei steuerbarem Turmbau
                            }
                        }
                    }
                    // Standard Button
                    if (currentButton.name.Equals("Standard Button"))
                    {
                        // The Standard Button checks neither unlocked nor tag, and its limit is
                        // assigned outright. World 1 ramps up: 21 on stages 0-1, 12 on stage 2,
                        // 14-16 on stages 3-5 and 25-35 on stages 6-10. World 1 beyond stage 10,
                        // and every stage in other worlds, draw 50-64.
                        if (stage <= 1)
                        {
                            if (WorldDataHandler.worldDataHandler.currentWorld == 1)
                            {
                                currentButton.blockLimit = 21;
                            }
                            else
                            {
                                // The integer Random.Range excludes the maximum, so this yields 50
                                // to 64.
                                currentButton.blockLimit = UnityEngine.Random.Range(50, 65);
                            }
                        }
                        else if (WorldDataHandler.worldDataHandler.currentWorld == 1 && stage <= 2)
                        {
                            currentButton.blockLimit = 12;
                        }
                        else if (stage <= 5 && WorldDataHandler.worldDataHandler.currentWorld == 1)
                        {
                            currentButton.blockLimit = UnityEngine.Random.Range(14, 17);
                        }
                        else if (stage <= 10 && WorldDataHandler.worldDataHandler.currentWorld == 1)
                        {
                            currentButton.blockLimit = UnityEngine.Random.Range(25, 36);
                        }
                        else
                        {
                            currentButton.blockLimit = UnityEngine.Random.Range(50, 65);
                        }
                    }
                    // Half Block Button
                    else if (currentButton.name.Equals("Half Block Button"))
                    {
                        // The Half Block Button also skips the unlocked check. World 1 gets 10 on
                        // stages 0-1, 9-11 up to stage 5 and 17-23 up to stage 10. Everything else
                        // draws 25-35.
                        if (stage <= 1 && WorldDataHandler.worldDataHandler.currentWorld == 1)
                        {
                            currentButton.blockLimit = 10;
                        }
                        else if (stage <= 5 && WorldDataHandler.worldDataHandler.currentWorld == 1)
                        {
                            currentButton.blockLimit = UnityEngine.Random.Range(9, 12);
                        }
                        else if (stage <= 10 && WorldDataHandler.worldDataHandler.currentWorld == 1)
                        {
                            currentButton.blockLimit = UnityEngine.Random.Range(17, 24);
                        }
                        else
                        {
                            currentButton.blockLimit = UnityEngine.Random.Range(25, 36);
                        }
                    }

                    // Medium Pillar:

                    if (currentButton.unlocked && currentButton.tag.StartsWith("Type"))
                    {
                        // Pillar and block bonuses apply only to unlocked, Type-tagged buttons and
                        // mostly add to the limit left by the reset or a Type draw, so a draw
                        // winner gets its batch amount plus this bonus. Early world-1 stages give
                        // fixed bonuses, while later stages, or other worlds sooner, give a bonus
                        // only when randomPillar picks that block.
                        if (currentButton.name.Equals("Medium Pillar Button"))
                        {
                            // The late rule covers world 1 from stage 6 and other worlds from
                            // stage 2; there, only randomPillar 0 adds 7-8. Other worlds on stages
                            // 0-1 fall through to the early chain and get +2.
                            if ((stage >= 6 || (WorldDataHandler.worldDataHandler.currentWorld != 1 && stage >= 2)))
                            {
                                if (randomPillar == 0)
                                {
                                    // Adds to the current value instead of replacing it. A Medium
                                    // Pillar that won a Type draw of 9, for example, ends at 16 or
                                    // 17.
                                    currentButton.blockLimit = currentButton.blockLimit + UnityEngine.Random.Range(7, 9);
                                }
                            }

                            else if (stage >= 4)
                            {
                                // Early world-1 ramp: stages 4-5 add 7-8, stage 3 adds 5-6, stage
                                // 2 adds 3-4 and stages 0-1 add 2. A negative stage adds nothing.
                                currentButton.blockLimit = currentButton.blockLimit + UnityEngine.Random.Range(7, 9);
                            }

                            else if (stage >= 3)
                            {
                                currentButton.blockLimit = currentButton.blockLimit + UnityEngine.Random.Range(5, 7);
                            }

                            else if (stage >= 2)
                            {
                                currentButton.blockLimit = currentButton.blockLimit + UnityEngine.Random.Range(3, 5);
                            }

                            else if (stage >= 0)
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 2;

                            }

                            // Counted in newBlocksCount whenever usedAfterUnlock is false, whether
                            // or not a bonus was added, and in addition to any count from a Type
                            // draw.
                            if (!currentButton.usedAfterUnlock)
                            {
                                newBlocksCount++;
                            }
                        }

                        else if (currentButton.name.Equals("Large Pillar Button"))
                        {
                            // The Large Pillar has only the late rule, where randomPillar 1 adds
                            // 2-3. On earlier stages its limit stays as the reset or a Type draw
                            // left it.
                            if ((stage >= 6 || (WorldDataHandler.worldDataHandler.currentWorld != 1 && stage >= 2)))
                            {
                                if (randomPillar == 1)
                                {
                                    currentButton.blockLimit = currentButton.blockLimit + UnityEngine.Random.Range(2, 4);
                                }
                            }


                            if (!currentButton.usedAfterUnlock)
                            {
                                newBlocksCount++;
                            }
                        }

                        else if (currentButton.name.Equals("Large Double Pillar Button"))
                        {
                            // The Large Double Pillar qualifies in world 1 from stage 6 and in
                            // other worlds at any stage. Only randomPillar 2 adds its 1-2 pieces.
                            if ((stage >= 6 || (WorldDataHandler.worldDataHandler.currentWorld != 1)))
                            {
                                if (randomPillar == 2)
                                {
                                    currentButton.blockLimit = currentButton.blockLimit + UnityEngine.Random.Range(1, 3);
                                }
                            }


                            if (!currentButton.usedAfterUnlock)
                            {
                                newBlocksCount++;
                            }
                        }

                        // Long Block Button
                        else if (currentButton.name.Equals("Long Block Button"))
                        {
                            // Long Block: on late stages (world 1 from 5, others from 2),
                            // randomPillar 0 or 1 triggers a second roll. In world 1 before stage
                            // 5, only stage 4 adds a fixed 2. Long, Medium, Quadratic and Big
                            // Quadratic blocks do not touch newBlocksCount here.
                            if ((stage >= 5 || (WorldDataHandler.worldDataHandler.currentWorld != 1 && stage >= 2)))
                            {
                                if (randomPillar < 2)
                                {
                                    // Random.Range(1, 11) gives 1 to 10, so 1-6 adds one piece
                                    // (60%) and 7-10 adds two (40%).
                                    int randomPillarSecond = UnityEngine.Random.Range(1, 11);
                                    if (randomPillarSecond <= 6)
                                    {
                                        currentButton.blockLimit = currentButton.blockLimit + 1;
                                    }
                                    else
                                    {
                                        currentButton.blockLimit = currentButton.blockLimit + 2;
                                    }
                                }
                            }
                            else if (stage == 4)
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 2;
                            }
                        }

                        // medium Block
                        else if (currentButton.name.Equals("Medium Block Button"))
                        {
                            // Medium Block: late stages (world 1 from 5, others from 2) add 2-4
                            // only with randomPillar 2. Otherwise every non-negative stage except
                            // 4 adds a fixed 2, which covers world 1 stages 0-3 and other worlds
                            // on stages 0-1.
                            if ((stage >= 5 || (WorldDataHandler.worldDataHandler.currentWorld != 1 && stage >= 2)))
                            {
                                if (randomPillar == 2)
                                {
                                    currentButton.blockLimit = currentButton.blockLimit + UnityEngine.Random.Range(2, 5);
                                }
                            }

                            else
                            {
                                if (stage != 4 && stage >= 0)
                                {
                                    currentButton.blockLimit = currentButton.blockLimit + 2;
                                }

                            }
                        }

                        // Quadratic Button
                        else if (currentButton.name.Equals("Quadratic Block Button"))
                        {
                            // Quadratic Block: world 1 from stage 7, and other worlds at every
                            // stage, add 4-5 when randomPillar is 1 or 2. On earlier world-1
                            // stages, stage 2 sets the limit to exactly 5, discarding any Type
                            // draw amount; stages 3-6 add 4-5 and stages 0-1 add 3.
                            if ((stage >= 7 || (WorldDataHandler.worldDataHandler.currentWorld != 1)))
                            {
                                if (randomPillar > 0)
                                {
                                    currentButton.blockLimit = currentButton.blockLimit + UnityEngine.Random.Range(4, 6);
                                }
                            }
                            else if (WorldDataHandler.worldDataHandler.currentWorld == 1 && stage == 2)
                            {
                                currentButton.blockLimit = 5;
                            }
                            else if (stage >= 2)
                            {
                                currentButton.blockLimit = currentButton.blockLimit + UnityEngine.Random.Range(4, 6);
                            }

                            else if (stage >= 0) // am Anfang ist der sehr gut
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 3;
                            }
                        }

                        // big Quadratic Button
                        else if (currentButton.name.Equals("Big Quadratic Block Button"))
                        {
                            // Big Quadratic Block: late stages (world 1 from 7, others from 2) add
                            // one piece only when randomPillar is 0. It gets nothing on earlier
                            // stages.
                            if ((stage >= 7 || (WorldDataHandler.worldDataHandler.currentWorld != 1 && stage >= 2)))
                            {
                                if (randomPillar == 0)
                                {
                                    currentButton.blockLimit = currentButton.blockLimit + 1;
                                }
                            }
                        }

                    }



                    // Half Arch
                    if (currentButton.unlocked && (currentButton.name.Equals("Left Half Arch Button") || currentButton.name.Equals("Right Half Arch Button")))
                    {
                        // Half arches need no Type tag. From stage 8, each arch button rolls its
                        // own chance, and on a hit its limit is replaced by 1 or 2, so left and
                        // right can end up different.
                        if (stage >= 8)
                        {
                            // Random.Range(0, 2) yields 0 or 1, so each arch hits half the time.
                            int randomArch = UnityEngine.Random.Range(0, 2);
                            if (randomArch == 1)
                            {
                                currentButton.blockLimit = UnityEngine.Random.Range(1, 3);
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                    }

                    // Little Roof als Lückenfüller
                    if (stage >= 8 && currentButton.unlocked && currentButton.name.Equals("Little Roof Button"))
                    {
                        // From stage 8, the Little Roof gets 4-8 pieces with probability two in
                        // three (randomLittle 1 or 2). On a miss, its limit keeps the earlier
                        // value.
                        int randomLittle = UnityEngine.Random.Range(0, 3);
                        if (randomLittle > 0)
                        {
                            currentButton.blockLimit = UnityEngine.Random.Range(4, 9);
                            if (!currentButton.usedAfterUnlock)
                            {
                                newBlocksCount++;
                            }
                        }
                    }


                    // Wedge Block Buttons
                    if (stage >= 5 || ((WorldDataHandler.worldDataHandler.currentWorld != 1 && stage >= 3)))
                    {
                        // Every unlocked button whose name contains Wedge Block Button, which
                        // matches both left and right, is set to 7-8 from stage 5 in world 1 or
                        // from stage 3 elsewhere. Being an assignment, this replaces earlier
                        // values, and the campaign milestones below then add on top of it.
                        if (currentButton.unlocked && currentButton.name.Contains("Wedge Block Button"))
                        {
                            currentButton.blockLimit = UnityEngine.Random.Range(7, 9);
                            if (!currentButton.usedAfterUnlock)
                            {
                                newBlocksCount++;
                            }
                        }
                    }

                    // neues, besonderes Bambus Block für Kampagne 4
                    if (WorldDataHandler.worldDataHandler.reachedChapter >= 4 && currentButton.unlocked && currentButton.name.Equals("Lantern Block Button"))
                    {
                        // The Lantern Block depends on reachedChapter rather than on the stage.
                        // Once reachedChapter is at least 4, an unlocked Lantern button gets a
                        // fresh 4-8 pieces each call, while the mode-2 branch leaves it out.
                        currentButton.blockLimit = UnityEngine.Random.Range(4, 9);
                        if (!currentButton.usedAfterUnlock)
                        {
                            newBlocksCount++;
                        }
                    }

                    // neue, besondere Bausteine für Kampagne 1
                    if (WorldDataHandler.worldDataHandler.currentWorld == 1 && currentButton.unlocked)
                    {
                        // Milestones use WorldDataHandler.currentStage, not the stage parameter.
                        // In world 1, currentStage 21, 41, 61, 81 and 101 each add 3 Quadratic
                        // Blocks and 6 to each wedge on top of the limits set above. Example: if
                        // stage is also 21, a wedge set to 8 by the wedge rule ends at 14.
                        int thisStage = WorldDataHandler.worldDataHandler.currentStage;

                        if (thisStage == 21)
                        {
                            if (currentButton.name.Equals("Quadratic Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 3;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                            else if (currentButton.name.Equals("Left Wedge Block Button") || currentButton.name.Equals("Right Wedge Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 6;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                        else if (thisStage == 41)
                        {
                            if (currentButton.name.Equals("Quadratic Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 3;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                            else if (currentButton.name.Equals("Left Wedge Block Button") || currentButton.name.Equals("Right Wedge Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 6;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                        else if (thisStage == 61)
                        {
                            if (currentButton.name.Equals("Quadratic Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 3;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                            else if (currentButton.name.Equals("Left Wedge Block Button") || currentButton.name.Equals("Right Wedge Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 6;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                        else if (thisStage == 81)
                        {
                            if (currentButton.name.Equals("Quadratic Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 3;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                            else if (currentButton.name.Equals("Left Wedge Block Button") || currentButton.name.Equals("Right Wedge Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 6;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                        else if (thisStage == 101)
                        {
                            if (currentButton.name.Equals("Quadratic Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 3;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                            else if (currentButton.name.Equals("Left Wedge Block Button") || currentButton.name.Equals("Right Wedge Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 6;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                    }

                    // neue, besondere Bausteine für Kampagne 2
                    if (WorldDataHandler.worldDataHandler.currentWorld == 2 && currentButton.unlocked)
                    {
                        // World 2 milestones on currentStage: 1 adds 6 Large Double Pillars; 21,
                        // 41 and 81 add 3 Quadratic Blocks and 6 per wedge; 61 adds 2 Large Double
                        // Pillars and 8 per wedge; 101 adds 10 to both the Large Double Pillar and
                        // each wedge.
                        int thisStage = WorldDataHandler.worldDataHandler.currentStage;

                        if (thisStage == 1)
                        {
                            if (currentButton.name.Equals("Large Double Pillar Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 6;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                        else if (thisStage == 21)
                        {
                            if (currentButton.name.Equals("Quadratic Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 3;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                            else if (currentButton.name.Equals("Left Wedge Block Button") || currentButton.name.Equals("Right Wedge Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 6;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                        else if (thisStage == 41)
                        {
                            if (currentButton.name.Equals("Quadratic Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 3;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                            else if (currentButton.name.Equals("Left Wedge Block Button") || currentButton.name.Equals("Right Wedge Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 6;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                        else if (thisStage == 61)
                        {
                            if (currentButton.name.Equals("Large Double Pillar Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 2;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                            else if (currentButton.name.Equals("Left Wedge Block Button") || currentButton.name.Equals("Right Wedge Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 8;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                        else if (thisStage == 81)
                        {
                            if (currentButton.name.Equals("Quadratic Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 3;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                            else if (currentButton.name.Equals("Left Wedge Block Button") || currentButton.name.Equals("Right Wedge Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 6;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                        else if (thisStage == 101)
                        {
                            if (currentButton.name.Equals("Large Double Pillar Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 10;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                            else if (currentButton.name.Equals("Left Wedge Block Button") || currentButton.name.Equals("Right Wedge Block Button"))
                            {
                                currentButton.blockLimit = currentButton.blockLimit + 10;
                                if (!currentButton.usedAfterUnlock)
                                {
                                    newBlocksCount++;
                                }
                            }
                        }
                    }
                }

                // This call sits outside the unlimitedUse check, so in normal mode every button in
                // the list is made visible, including unlimited ones and those left at limit 0.
                currentButton.HandleMenuVisibility(true);
            }
        }
    }
}
