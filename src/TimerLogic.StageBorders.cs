/*
 * Manages the visible stage border and the camera limits for each chapter, fades border-related
 * objects as the camera zooms, switches photo mode on and off from the zoom level, stops and
 * resumes play, and adjusts the currency count. OnZoom turns the orthographic camera size into
 * alphaValue and textAlphaValue. FadeAllFadingObjects and HandleStageBorderStatus then push these
 * values onto the borders, bonus items, wind areas and sprite lists kept in shared fields.
 * HandleStageBorderPosition builds the border height by adding one increment per stage, and
 * SetChapterBorders sets per-chapter camera bounds before RepositionCamera. Photo mode entry saves
 * the current camera borders in tempBottomCameraBorder/tempTopCameraBorder, and the exit branch
 * later steers the camera back inside them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class TimerLogic : MonoBehaviour
{
    /// <summary>
    /// Picks the text colour from the last digit of the current stage, so stages 3, 13 and 23 all
    /// get case 3. In C# the remainder of a negative stage is zero or negative: -3 % 10 is -3,
    /// which falls through to the cyan default. -10 % 10 is 0 and gets case 0.
    /// </summary>
    public Color GetActiveBorderTextColor()
    {
        Color tempColor = Color.cyan;
        switch (WorldDataHandler.worldDataHandler.currentStage % 10)
        {
            case 0:
                tempColor = new Color(1f, 0.25f, 0f); //orange
                break;
            case 1:
                tempColor = new Color(1f, 0.871f, 0f); //light yellow
                break;
            case 2:
                tempColor = new Color(0f, 1f, 0.465f); //light green
                break;
            case 3:
                tempColor = new Color(1f, 0.5f, 0f); //dark orange
                break;
            case 4:
                tempColor = new Color(1f, 0f, 0.855f); //purple
                break;
            case 5:
                tempColor = new Color(0.125f, 1f, 0f); //green
                break;
            case 6:
                tempColor = new Color(1f, 0f, 0.25f); //slightly purpley red
                break;
            case 7:
                tempColor = new Color(1f, 0.664f, 0f); //slightly orange yellow
                break;
            case 8:
                tempColor = new Color(1f, 0.434f, 0f); //orange toned orange
                break;
            case 9:
                tempColor = new Color(0.75f, 0f, 1f); //purple
                break;
            default:
                tempColor = Color.cyan;
                break;
        }
        return tempColor;
    }

    /// <summary>
    /// Rebuilds the bonus items for the current stage. Every existing item object is destroyed and
    /// the list emptied before DistributeBonusItems runs, so the new items are not destroyed by
    /// this loop. UpdateInfoDisplay runs after the counter is zeroed so the display shows the reset
    /// count.
    /// </summary>
    public void ResetBonusItems()
    {
        foreach(GameObject bonusItem in bonusItemList)
        {
            Destroy(bonusItem);
        }
        bonusItemList.Clear();
        bonusItemsReachedThisStage = 0;
        UpdateInfoDisplay();
        DistributeBonusItems(WorldDataHandler.worldDataHandler.currentStage, false);
    }

    /// <summary>
    /// Sets the camera's vertical range and the forbidden zone height for a chapter, but only in
    /// worlds 1 and 2. In any other world the border fields keep their values, and only
    /// RepositionCamera runs. In each case the three border fields are assigned first, then
    /// CalculateCurrentTopCameraBorder is called with the stage border's current height, so that
    /// call runs with this chapter's values. In world 1 each chapter's bottom equals or lies below
    /// the previous top, for example chapter 3 starts at 750 where chapter 2 ends. In world 2 the
    /// ranges overlap, for example chapter 2 starts at 252 while chapter 1 ends at 334.
    /// </summary>
    public void SetChapterBorders(int chapter)
    {
        if(WorldDataHandler.worldDataHandler.currentWorld == 1)
        {
            switch (chapter)
            {//remember, currentBottomCameraBorder is 3*(height of a character)*-1 - camera view (-68.25 - camera view) lower than what you actually see
                case 1:
                    currentBottomCameraBorder = -43f;
                    chapterTopCameraBorder = 355f;
                    topCameraBorderOffset = 117f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, -280f, 0);
                    break;
                case 2:
                    currentBottomCameraBorder = 354f; //YES, 354, because we want the chapters not to overlap and the camera level should switch at the border as well
                    chapterTopCameraBorder = 750f;
                    topCameraBorderOffset = 160f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, 105f, 0);
                    break;
                case 3:
                    currentBottomCameraBorder = 750f;
                    chapterTopCameraBorder = 1150f;
                    topCameraBorderOffset = 160f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, 502f, 0);
                    break;
                case 4:
                    currentBottomCameraBorder = 1100f;
                    chapterTopCameraBorder = 1550f;
                    topCameraBorderOffset = 160f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, 851f, 0);
                    break;
                case 5:
                    currentBottomCameraBorder = 1550f;
                    chapterTopCameraBorder = 1900f;
                    topCameraBorderOffset = 160f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, 1301f, 0);
                    break;
                // The last chapter uses 3000 for both the top border and the offset, which leaves
                // the top of the camera range effectively open above this chapter.
                case 6:
                    currentBottomCameraBorder = 1900f;
                    chapterTopCameraBorder = 3000f;
                    topCameraBorderOffset = 3000f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, 1650f, 0);
                    break;
                default:
                    currentBottomCameraBorder = -43f;
                    chapterTopCameraBorder = 354f;
                    topCameraBorderOffset = 117f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, -280f, 0);
                    break;
            }
        }

        // This is a separate if rather than an else, so a world value is checked against both
        // blocks. Only one can match.
        if(WorldDataHandler.worldDataHandler.currentWorld == 2)
        {
            switch (chapter)
            {//remember, currentBottomCameraBorder is 3*(height of a character)*-1 - camera view (-68.25 - camera view) lower than what you actually see
                case 1:
                    currentBottomCameraBorder = -43f;
                    chapterTopCameraBorder = 334f;
                    topCameraBorderOffset = 117f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, -280f, 0);
                    break;
                case 2:
                    currentBottomCameraBorder = 252f;
                    chapterTopCameraBorder = 767f;
                    topCameraBorderOffset = 100f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, -2f, 0);
                    break;
                case 3:
                    currentBottomCameraBorder = 725f;
                    chapterTopCameraBorder = 1167f;
                    topCameraBorderOffset = 110f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, 458f, 0);
                    break;
                case 4:
                    currentBottomCameraBorder = 1112f;
                    chapterTopCameraBorder = 1543f;
                    topCameraBorderOffset = 110f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, 866f, 0);
                    break;
                case 5:
                    currentBottomCameraBorder = 1480f;
                    chapterTopCameraBorder = 1883f;
                    topCameraBorderOffset = 110f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, 1237f, 0);
                    break;
                case 6:
                    currentBottomCameraBorder = 1832f;
                    chapterTopCameraBorder = 3000f;
                    topCameraBorderOffset = 3000f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, 1589f, 0);
                    break;
                default:
                    currentBottomCameraBorder = -43f;
                    chapterTopCameraBorder = 254f;
                    topCameraBorderOffset = 117f;
                    CalculateCurrentTopCameraBorder(stageBorder.transform.position.y);

                    forbiddenZone.transform.position = new Vector3(0, -280f, 0);
                    break;
            }
        }
        // Runs for every world and chapter, including unmatched ones, so the camera is always
        // moved to respect whatever borders are now set.
        RepositionCamera();
    }

    /// <summary>
    /// Returns right away. The actual check happens later inside the coroutine
    /// DelayedCheckForBlockDeletions, so callers must not expect deletions to be done when this
    /// returns.
    /// </summary>
    public void CheckForBlockDeletions()
    {
        StartCoroutine(DelayedCheckForBlockDeletions());
    }

    /// <summary>
    /// Applies the current alphaValue to everything that fades with zoom. Borders go through
    /// HandleBorderAlpha, and the minimal height border only while it is active. Bonus items and
    /// outlines get the full value. Removable zones get half of it. Wind areas also get half,
    /// except in game mode 2, where they stay fully transparent at any zoom.
    /// </summary>
    public void FadeAllFadingObjects()
    {
        HandleBorderAlpha(stageBorder);
        if (minimalHeightBorder.activeSelf == true)
        {
            HandleBorderAlpha(minimalHeightBorder);
        }

        foreach (GameObject bonusItem in bonusItemList)
        {
            bonusItem.GetComponent<BonusItem>().SetAlpha(alphaValue);
        }
        foreach (GameObject windArea in windAreaList)
        {
            if (ConsistentDataHandler.consistentDataHandler.gameMode == 2)
            {
                windArea.GetComponent<WindArea>().SetAlpha(0f);
            }
            else
            {
                windArea.GetComponent<WindArea>().SetAlpha(alphaValue / 2);
            }
        }
        foreach (SpriteRenderer removableZone in removableZoneFadingList)
        {
            // Color is a struct returned by the property, so it is copied, changed and written
            // back. Assigning removableZone.color.a directly would not compile.
            Color tempColor = removableZone.color;
            tempColor.a = alphaValue / 2;
            removableZone.color = tempColor;
        }
        foreach (SpriteRenderer outlineFader in outlineFadingList)
        {
            Color tempColor = outlineFader.color;
            tempColor.a = alphaValue;
            outlineFader.color = tempColor;
        }
    }

    /// <summary>
    /// Clears the hide flag and turns the sprite renderers back on for bonus items, removable zones
    /// and outlines. Alpha values are left as they are, so objects reappear at whatever fade level
    /// was last applied. Wind areas are not touched here.
    /// </summary>
    public void RevealLevelSpecificObjects()
    {
        hideLevelSpecificObjects = false;
        foreach (GameObject bonusItem in bonusItemList)
        {
            foreach (SpriteRenderer bonusSprite in bonusItem.GetComponentsInChildren<SpriteRenderer>())
            {
                bonusSprite.enabled = true;
            }
        }
        foreach (SpriteRenderer removableZone in removableZoneFadingList)
        {
            removableZone.enabled = true;
        }
        foreach (SpriteRenderer outlineFader in outlineFadingList)
        {
            outlineFader.enabled = true;
        }
    }

    /// <summary>
    /// Handles zoom in two independent passes on the same camera size. The first fades the border
    /// texts in between sizes 10 and 20. The second is one if/else-if chain of bands: the overall
    /// fade below cameraZoomValue, fade complete, the photo mode body, and reset above
    /// photoEndFadeSize. The chain only reaches every band when cameraZoomValue &lt;
    /// photoStartFadeSize &lt;= photoEndFadeSize. The recentlyFaded flag makes the value snap to
    /// its end state once when the size leaves a band, and stop repeating after that.
    /// </summary>
    public void OnZoom(float cameraSize)
    {
        int cameraMaxZoom = 20;
        int cameraMinZoom = 10;
        // The fade band is always 5 units wide below cameraZoomValue. This also keeps the divisor
        // in the fade formula at 5 and never zero.
        int cameraMinStageBorderTextFadeZoom = cameraZoomValue - 5;
        Color tempColor;

        //Text fade
        if (cameraSize < cameraMinZoom && textRecentlyFaded)
        {
            // This snap-to-zero runs only once after the size drops below 10, because
            // textRecentlyFaded is cleared right after.
            textAlphaValue = 0;
            foreach (Text stageBorderText in stageBorderTexts)
            {
                tempColor = stageBorderText.color;
                tempColor.a = textAlphaValue;
                stageBorderText.color = tempColor;
            }
            textRecentlyFaded = false;
        }
        else if (cameraSize <= cameraMaxZoom && cameraSize >= cameraMinZoom)
        {
            // The text alpha rises as the camera zooms out. For example, size 15 gives (15 - 10) /
            // (20 - 10) = 0.5, and size 20 gives 1. cameraSize is a float, so this is float
            // division.
            textAlphaValue = (cameraSize - cameraMinZoom) / (cameraMaxZoom - cameraMinZoom);
            foreach (Text stageBorderText in stageBorderTexts)
            {
                tempColor = stageBorderText.color;
                tempColor.a = textAlphaValue;
                stageBorderText.color = tempColor;
            }
            textRecentlyFaded = true;
        }

        //Overall fade start
        if (cameraSize < cameraMinStageBorderTextFadeZoom && recentlyFaded)
        {
            // Below the fade band everything snaps to fully visible once. textAlphaValue is
            // overwritten here, replacing the value set by the text pass above in the same call.
            alphaValue = 1;
            textAlphaValue = alphaValue;
            FadeAllFadingObjects();
            recentlyFaded = false;
        }
        else if (cameraSize <= cameraZoomValue && cameraSize >= cameraMinStageBorderTextFadeZoom)
        {
            // The alpha falls as the camera zooms out. With cameraZoomValue 30 the band is 25 to
            // 30, and size 27.5 gives 1 - 2.5 / 5 = 0.5. Size 30 gives 0.
            alphaValue = 1 - (cameraSize - cameraMinStageBorderTextFadeZoom) / (cameraZoomValue - cameraMinStageBorderTextFadeZoom);
            textAlphaValue = alphaValue;
            FadeAllFadingObjects();
            recentlyFaded = true;
        }
        //Overall fade complete
        else if (cameraSize > cameraZoomValue && cameraSize < photoStartFadeSize && recentlyFaded)
        {
            // The band is left upwards, so everything snaps fully transparent, including the photo
            // mode objects. The check on alphaValue keeps this from repeating if the value is
            // already 0.
            if (alphaValue != 0)
            {
                alphaValue = 0;
                textAlphaValue = alphaValue;
                FadeAllFadingObjects();
                gameObject.GetComponent<PhotoModeLogic>().SetAlphaValues(0);
            }
            // The photo button being active marks that photo mode was entered, so this block
            // undoes the photo mode setup in reverse. It shows the menu instead of the photo
            // controls, brings back the danger display, moves the camera, unpauses time and
            // reopens the menu if it was open before.
            if (masterPhotoButton.gameObject.activeSelf == true)
            {
                masterPhotoButton.gameObject.SetActive(false);
                if (WorldDataHandler.worldDataHandler.reachedChapter > 1)
                {
                    masterPhotoLoadButton.DeactivateButtonAndResetChildren();
                }
                masterMenuButton.gameObject.SetActive(true);
                if (levelDangerCode != 0)
                {
                    dangerDisplay.gameObject.SetActive(true);
                }
                // The camera is moved back inside the borders saved on entry to photo mode. For
                // example, camera y 400 with orthographic size 50 and saved top 420 has a top edge
                // at 450, which is above 420, so the target is y 370. Only one edge is corrected.
                // If neither edge is outside, UpdateCameraBorders runs instead of a move.
                if (Camera.main.transform.position.y + Camera.main.orthographicSize > tempTopCameraBorder)
                {
                    StartCoroutine(MoveToPosition(new Vector3(Camera.main.transform.position.x, tempTopCameraBorder - Camera.main.orthographicSize, Camera.main.transform.position.z), 0.015f, true));
                }
                else if (Camera.main.transform.position.y - Camera.main.orthographicSize < tempBottomCameraBorder)
                {
                    StartCoroutine(MoveToPosition(new Vector3(Camera.main.transform.position.x, tempBottomCameraBorder + Camera.main.orthographicSize, Camera.main.transform.position.z), 0.015f, true));
                }
                else
                {
                    UpdateCameraBorders();
                }
                // Undoes the Time.timeScale = 0 set on photo mode entry. Without it the game would
                // stay frozen after leaving photo mode.
                Time.timeScale = 1f;
                if (mainMenuShouldBeOpen == true)
                {
                    masterMenuButton.OpenMenuImmediately(false);
                }
                gameObject.GetComponent<PhotoModeLogic>().SetAlphaValues(0);
                gameObject.GetComponent<ObjectCreationLogic>().photoModeActive = false;
            }
            // Clearing the flag means the next call inside this band does nothing, and the next
            // call entering the photo band runs the setup again.
            recentlyFaded = false;
        }
        //Photo main body Start
        else if (cameraSize <= photoEndFadeSize && cameraSize >= photoStartFadeSize)
        {
            //setup Start
            if (!recentlyFaded && masterMenuButton.gameObject.activeSelf)
            {
                // The menu's open state is remembered in mainMenuShouldBeOpen so the exit branch
                // can reopen it with OpenMenuImmediately.
                if (masterMenuButton.mainMenuDisplayed == true)
                {
                    mainMenuShouldBeOpen = true;
                    masterMenuButton.CloseMenuImmediately();
                }
                else
                {
                    mainMenuShouldBeOpen = false;
                }
                // The playing borders are saved before they are replaced. The camera range is then
                // widened from -43 up to the highest top border recorded for the world, so photo
                // mode can look over every reached stage.
                tempBottomCameraBorder = currentBottomCameraBorder;
                tempTopCameraBorder = currentTopCameraBorder;
                currentBottomCameraBorder = -43;
                currentTopCameraBorder = WorldDataHandler.worldDataHandler.worldTopCameraBorder;

                masterMenuButton.gameObject.SetActive(false);
                masterPhotoButton.gameObject.SetActive(true);
                if (WorldDataHandler.worldDataHandler.reachedChapter > 1)
                {
                    masterPhotoLoadButton.ActivateButtonAndPrepareChildren();
                }

                // Stores where the camera stood when photo mode began, in
                // cameraAutoZoomEndingPosition.
                cameraAutoZoomEndingPosition = Camera.main.transform.position;

                if (levelDangerCode != 0)
                {
                    dangerDisplay.gameObject.SetActive(false);
                }

                if (inGameMenuLogic.chapterHeadlineDisplay.activeSelf == true)
                {
                    inGameMenuLogic.chapterHeadlineDisplay.SetActive(false);
                }

                // Pausing with timeScale 0 stops scaled time while in photo mode. The exit branch
                // sets it back to 1.
                Time.timeScale = 0f;
                gameObject.GetComponent<ObjectCreationLogic>().photoModeActive = true;
            }
            // Runs on every call within the photo band, passing the current size and the band's
            // upper end so PhotoModeLogic can fade its objects by zoom.
            gameObject.GetComponent<PhotoModeLogic>().FadeObjects(cameraSize, photoEndFadeSize);
            recentlyFaded = true;
        }
        //Reset
        else if (cameraSize > photoEndFadeSize && recentlyFaded)
        {
            gameObject.GetComponent<PhotoModeLogic>().SetAlphaValues(1);
            recentlyFaded = false;
        }
    }

    /// <summary>
    /// Must be started with StartCoroutine. Calling it like a normal method only creates the
    /// iterator and never clears the flag. It waits for the next fixed (physics) update, so trigger
    /// events in that step are still ignored.
    /// </summary>
    public IEnumerator WaitBeforeAllowingTriggerEvents()
    {
        yield return new WaitForFixedUpdate();
        ignoreTriggerEvents = false;
    }

    /// <summary>
    /// Vector3 is a struct, so callers get a copy. Changing it does not move the border.
    /// </summary>
    public Vector3 GetStageBorderPosition()
    {
        return stageBorder.transform.position;
    }

    /// <summary>
    /// Locks every input path at once: pause menu, the three menu buttons, the photo button, camera
    /// zoom, and object spawning. It also disables the master menu's GUITexture so it is not shown.
    /// ContinueGame undoes each of these flags.
    /// </summary>
    public void StopGame()
    {
        blockPauseMenu = true;
        gameStopped = true;
        menuButton.blockMenu = true;
        bonusMenuButton.blockMenu = true;
        masterMenuButton.blockMenu = true;
        masterMenuButton.GetComponent<GUITexture>().enabled = false;
        photoButton.blockButton = true;
        blockCameraZooming = true;
        gameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
    }

    /// <summary>
    /// Besides reversing StopGame, this sets the two trigger flags for starting the simulation and
    /// countdown. It also switches off every wind area, which StopGame does not touch.
    /// </summary>
    public void ContinueGame()
    {
        triggerSimulationBeginning = true;
        triggerCountdownBeginning = true;
        foreach (GameObject windArea in windAreaList)
        {
            windArea.GetComponent<WindArea>().useWindArea = false;
        }
        blockPauseMenu = false;
        gameStopped = false;
        menuButton.blockMenu = false;
        bonusMenuButton.blockMenu = false;
        masterMenuButton.blockMenu = false;
        masterMenuButton.GetComponent<GUITexture>().enabled = true;
        photoButton.blockButton = false;
        blockCameraZooming = false;
        gameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = false;
    }

    /// <summary>
    /// Colours the stage border as active or inactive and stores the choice in useStageBorder.
    /// Child 0 and child 1 are taken by index, so the border object must keep at least two children
    /// in that order. In the active state, game mode 2 gives child 1 and the texts stage-dependent
    /// colours from GetActiveBorderTextColor. Other modes use fixed colours.
    /// </summary>
    public void HandleStageBorderStatus(bool activate)
    {
        if (activate)
        {
            useStageBorder = true;
            stageBorder.GetComponent<SpriteRenderer>().color = activeStageColor;
            if (ConsistentDataHandler.consistentDataHandler.gameMode == 2)
            {
                stageBorder.transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().color = GetActiveUpperBorderColor(2);
                foreach (Text stageBorderText in stageBorderTexts)
                {
                    stageBorderText.color = GetActiveBorderTextColor();
                }
            }
            else
            {
                stageBorder.transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().color = GetActiveUpperBorderColor(1);
                foreach (Text stageBorderText in stageBorderTexts)
                {
                    // This three-argument Color sets alpha to 1, so the texts become fully opaque
                    // no matter the current zoom fade.
                    stageBorderText.color = new Color(0, 0.9f, 0.9f);
                }
            }
            stageBorder.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = new Color(0, 0.25f, 0.25f);
            // The colour assignments above also replace the alpha, because the three-argument
            // constructor uses 1. So HandleBorderAlpha is called afterwards to put the zoom fade
            // back on the border and, if active, the minimal height border.
            HandleBorderAlpha(stageBorder);
            if (minimalHeightBorder.activeSelf == true)
            {
                HandleBorderAlpha(minimalHeightBorder);
            }
        }
        else
        {
            useStageBorder = false;
            stageBorder.GetComponent<SpriteRenderer>().color = inactiveStageColor;
            stageBorder.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().color = inactiveUpperStageColor;
            stageBorder.transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().color = inactiveUpperStageColor;
            foreach (Text stageBorderText in stageBorderTexts)
            {
                stageBorderText.color = inactiveStageTextColor;
            }
            HandleBorderAlpha(stageBorder);
            if (minimalHeightBorder.activeSelf == true)
            {
                HandleBorderAlpha(minimalHeightBorder);
            }
        }
        // Runs in both branches so the info display reflects the new border state.
        UpdateInfoDisplay();
    }

    /// <summary>
    /// Places the stage border for a stage. The height starts at initialStageHeight and adds one
    /// increment for each stage from 1 to stage - 1, so stage 1 or lower leaves the border at
    /// initialStageHeight. Worlds other than 1 and 2 also leave it there. The same table appears in
    /// DrawDebugStageBorderPositions, so a change here must be copied there or the debug lines will
    /// not match.
    /// </summary>
    public void HandleStageBorderPosition(int stage, bool justLoadedProperly)
    {
        Vector3 tempPosition = stageBorder.transform.position;
        tempPosition.y = initialStageHeight;

        if (WorldDataHandler.worldDataHandler.currentWorld == 1)
        {
            for (int i = 1; i < stage; i++)
            {//0 IS THE TUTORIAL. THERE IS NO OBSTACLE SPAWNING IN IT, so if we get to 0, we start from there.
                if (i <= 14)
                {
                    if (i <= 6)
                    {
                        // In stages 1 to 6 the increment grows by a quarter step each stage. With
                        // stageSteppingHeight 20, stage 1 adds 20 + 5 = 25 and stage 2 adds 20 +
                        // 10 = 30, so stage 3's border sits 55 above initialStageHeight. This part
                        // is evaluated left to right as (stageSteppingHeight / 4) * i.
                        tempPosition.y = tempPosition.y + (stageSteppingHeight + stageSteppingHeight / 4 * i);
                    }
                    else
                    {
                        // In stages 7 to 14 each stage adds a flat 2.5 steps, which is 50 with a
                        // step of 20.
                        tempPosition.y = tempPosition.y + (stageSteppingHeight * 2.5f);
                    }
                }
                else
                {
                    // From stage 15 on, the listed stages use their own increments: some are
                    // multiples of the step, others are fixed world units such as 135. Every stage
                    // not listed falls to the final else and adds 2.5 steps.
                    if (i == 20) { tempPosition.y = tempPosition.y + 135; }

                    else if (i == 38) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 40) { tempPosition.y = tempPosition.y + 110; }

                    else if (i == 43) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 3.5f); }

                    else if (i == 49) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                    else if (i == 50) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 51) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 58) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                    else if (i == 59) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 60) { tempPosition.y = tempPosition.y + 100; }

                    else if (i == 61) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                    else if (i == 62) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                    else if (i == 70) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                    else if (i >= 72 && i <= 73) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 80) { tempPosition.y = tempPosition.y + 100; }

                    else if (i == 82) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 84) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.75f); }

                    else if (i == 87) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 2f); }

                    else if (i == 88) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                    else if (i == 92) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                    else if (i == 97) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.3f); }

                    else if (i == 99) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                    else if (i == 100) { tempPosition.y = tempPosition.y + 140; }

                    else
                    {
                        // This default covers every stage from 15 up that is not listed, including
                        // all stages above 100.
                        tempPosition.y = tempPosition.y + (stageSteppingHeight * 2.5f);
                    }
                }
                // When i is stage - 2, the sum so far equals the border height of the previous
                // stage, and the minimal height border is moved there. Example: for stage 3, i = 1
                // gives initialStageHeight + 25, which is where stage 2's border was. For stage 2
                // or lower this never matches, so the minimal height border keeps its old
                // position.
                if (i == stage - 2)
                {
                    currentMinimalHeight = tempPosition.y;
                    Vector3 tempCurrentMinimalHeight;
                    tempCurrentMinimalHeight = new Vector3(minimalHeightBorder.transform.position.x, currentMinimalHeight, minimalHeightBorder.transform.position.z);
                    minimalHeightBorder.transform.position=tempCurrentMinimalHeight;
                }
            }
        }

        // World 2 shares the formula for stages 1 to 14 but uses its own list of special
        // increments from stage 15 on.
        if (WorldDataHandler.worldDataHandler.currentWorld == 2)
        {
            for (int i = 1; i < stage; i++)
            {//0 IS THE TUTORIAL. THERE IS NO OBSTACLE SPAWNING IN IT, so if we get to 0, we start from there.
                if (i <= 14)
                {
                    if (i <= 6)
                    {
                        tempPosition.y = tempPosition.y + (stageSteppingHeight + stageSteppingHeight / 4 * i);
                    }
                    else
                    {
                        tempPosition.y = tempPosition.y + (stageSteppingHeight * 2.5f);
                    }
                }
                else
                {
                    if (i == 20) { tempPosition.y = tempPosition.y + 125; }
                    
                    else if (i == 27) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                    else if (i == 28) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 30) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 2f); }

                    else if (i == 31) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 4f); }

                    else if (i == 33) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 40) { tempPosition.y = tempPosition.y + 155; }

                    else if (i == 43) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 3.5f); }

                    else if (i == 49) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                    else if (i == 50) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 51) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 58) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                    else if (i == 59) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 60) { tempPosition.y = tempPosition.y + 80; }

                    else if (i == 61) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                    else if (i == 62) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                    else if (i == 70) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                    else if (i >= 72 && i <= 73) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 78) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 3f); }

                    else if (i == 79) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 2f); }

                    else if (i == 80) { tempPosition.y = tempPosition.y + 78; }

                    else if (i == 82) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                    else if (i == 83) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                    else if (i == 84) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.75f); }

                    else if (i == 87) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.5f); }

                    else if (i == 88) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                    else if (i == 91) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                    else if (i == 95) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 2f); }

                    else if (i == 96) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 3f); }

                    else if (i == 97) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 2f); }

                    else if (i == 99) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                    else if (i == 100) { tempPosition.y = tempPosition.y + 140; }

                    else
                    {
                        tempPosition.y = tempPosition.y + (stageSteppingHeight * 2.5f);
                    }
                }
                if (i == stage - 2)
                {
                    currentMinimalHeight = tempPosition.y;
                    Vector3 tempCurrentMinimalHeight;
                    tempCurrentMinimalHeight = new Vector3(minimalHeightBorder.transform.position.x, currentMinimalHeight, minimalHeightBorder.transform.position.z);
                    minimalHeightBorder.transform.position = tempCurrentMinimalHeight;
                }
            }
        }

        // Only y was changed. x and z come from the border's previous position.
        stageBorder.transform.position = tempPosition;
        // ResetTrigger is called after every move of the border.
        stageBorder.GetComponent<StageBorder>().ResetTrigger();

        // The new border height is passed to CalculateCurrentTopCameraBorder.
        CalculateCurrentTopCameraBorder(tempPosition.y);

        // worldTopCameraBorder only ever grows here, and not on a call with justLoadedProperly set
        // to true. Photo mode uses it as its top limit, so it should hold the highest top border
        // reached in the world.
        if (justLoadedProperly == false && currentTopCameraBorder > WorldDataHandler.worldDataHandler.worldTopCameraBorder)
        {
            WorldDataHandler.worldDataHandler.worldTopCameraBorder = currentTopCameraBorder;
        }
    }

    /// <summary>
    /// Unlike ResetBonusItems, this only empties the list and zeroes the counter. The item objects
    /// are not destroyed, the display is not refreshed, and nothing is redistributed.
    /// </summary>
    public void ClearValues()
    {
        bonusItemList.Clear();
        bonusItemsReachedThisStage = 0;
    }

    /// <summary>
    /// Instantiates one white marker from stageBorderPrefab at the computed height of each stage
    /// from 1 to 135, using the same table as HandleStageBorderPosition. Every call adds 135 new
    /// objects, and none are kept in a list or destroyed here. In worlds other than 1 and 2, all
    /// the markers stack at initialStageHeight.
    /// </summary>
    public void DrawDebugStageBorderPositions()
    {
        // x and z for every marker come from the live stage border. Only y is recomputed for each
        // k.
        Vector3 tempPosition = stageBorder.transform.position;

        for (int k = 1; k <= 135; k++)//go one more step, because "when border is beyond height" is always triggered one stage before anyways
        {//so ending at 2 means you can actually reach and finish 3. basically what I do here would be like ending the game at stage 3, but we won't show that we end at 3 to the player
         //this way also 100 doesn't differ from any other stage in terms of how long it takes for the border to shoot up and starting at 0 just nicely resets to 0 after like 10 stages
            tempPosition.y = initialStageHeight;

                if (WorldDataHandler.worldDataHandler.currentWorld == 1)
                {
                for (int i = 1; i < k; i++)
                {//0 IS THE TUTORIAL. THERE IS NO OBSTACLE SPAWNING IN IT, so if we get to 0, we start from there.
                    if (i <= 14)
                    {
                        if (i <= 6)
                        {
                            tempPosition.y = tempPosition.y + (stageSteppingHeight + stageSteppingHeight / 4 * i);
                        }
                        else
                        {
                            tempPosition.y = tempPosition.y + (stageSteppingHeight * 2.5f);
                        }
                    }
                    else
                    {
                        if (i == 20){ tempPosition.y = tempPosition.y + 135; }

                        else if (i == 38) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 40) { tempPosition.y = tempPosition.y + 110; }

                        else if (i == 43) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 3.5f); }

                        else if (i == 49) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                        else if (i == 50) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 51) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 58) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                        else if (i == 59) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 60) { tempPosition.y = tempPosition.y + 100; }

                        else if (i == 61) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                        else if (i == 62) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                        else if (i == 70) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                        else if (i >= 72 && i <= 73) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 80) { tempPosition.y = tempPosition.y + 100; }

                        else if (i == 82) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 84) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.75f); }

                        else if (i == 87) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 2f); }

                        else if (i == 88) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                        else if (i == 92) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                        else if (i == 97) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.3f); }

                        else if (i == 99) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                        else if (i == 100) { tempPosition.y = tempPosition.y + 140; }

                        else
                        {
                            tempPosition.y = tempPosition.y + (stageSteppingHeight * 2.5f);
                        }
                    }
                }
            }

            if (WorldDataHandler.worldDataHandler.currentWorld == 2)
            {
                for (int i = 1; i < k; i++)
                {//0 IS THE TUTORIAL. THERE IS NO OBSTACLE SPAWNING IN IT, so if we get to 0, we start from there.
                    if (i <= 14)
                    {
                        if (i <= 6)
                        {
                            tempPosition.y = tempPosition.y + (stageSteppingHeight + stageSteppingHeight / 4 * i);
                        }
                        else
                        {
                            tempPosition.y = tempPosition.y + (stageSteppingHeight * 2.5f);
                        }
                    }
                    else
                    {
                        if (i == 20) { tempPosition.y = tempPosition.y + 125; }
                        
                        else if (i == 27) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                        else if (i == 28) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 30) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 2f); }

                        else if (i == 31) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 4f); }

                        else if (i == 33) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 40) { tempPosition.y = tempPosition.y + 155; }

                        else if (i == 43) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 3.5f); }

                        else if (i == 49) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                        else if (i == 50) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 51) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 58) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                        else if (i == 59) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 60) { tempPosition.y = tempPosition.y + 80; }

                        else if (i == 61) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                        else if (i == 62) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                        else if (i == 70) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                        else if (i >= 72 && i <= 73) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 78) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 3f); }

                        else if (i == 79) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 2f); }

                        else if (i == 80) { tempPosition.y = tempPosition.y + 78; }

                        else if (i == 82) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.25f); }

                        else if (i == 83) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 5f); }

                        else if (i == 84) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.75f); }

                        else if (i == 87) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1.5f); }

                        else if (i == 88) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                        else if (i == 91) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                        else if (i == 95) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 2f); }

                        else if (i == 96) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 3f); }

                        else if (i == 97) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 2f); }

                        else if (i == 99) { tempPosition.y = tempPosition.y + (stageSteppingHeight * 1f); }

                        else if (i == 100) { tempPosition.y = tempPosition.y + 140; }

                        else
                        {
                            tempPosition.y = tempPosition.y + (stageSteppingHeight * 2.5f);
                        }
                    }
                }
            }

            // The negative x scale flips the marker horizontally and stretches it 600 times. The z
            // scale is set to 0.
            GameObject debugStageLine = Instantiate(stageBorderPrefab);
            debugStageLine.GetComponent<SpriteRenderer>().color = Color.white;
            debugStageLine.transform.position = tempPosition;
            debugStageLine.transform.localScale = new Vector3(-600f, 1f, 0f);
        }
    }

    /// <summary>
    /// The value is subtracted as given. A negative value raises the count, and nothing here keeps
    /// the result at or above zero.
    /// </summary>
    public void LowerCurrencyCount(int value)
    {
        currencyCount -= value;
    }

    /// <summary>
    /// The value is added as given. A negative value lowers the count.
    /// </summary>
    public void RaiseCurrencyCount(int value)
    {
        currencyCount += value;
    }
}
