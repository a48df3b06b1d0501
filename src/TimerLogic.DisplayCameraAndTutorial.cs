/*
 * Handles the stage and points HUD text, scene-wide input locking, scripted camera zooms and
 * moves, the order of steps for loading and saving, and a step-numbered basic tutorial.
 * ZoomOutToSize records the camera position and size before it widens the view and sets
 * recentlyZoomedOut. ZoomInToSize needs that flag (or forceZoom) before it narrows again, and it
 * glides back to the recorded position. BlockAllSceneInput and AllowAllSceneInput set and clear
 * the same flags. The coroutines call them around animations and raise blockPauseMenu while a move
 * runs. The tutorial is a state machine on currentTutorialStep: ActivateNewTutorialStep acts only
 * at certain values and moves each of them one step on. StartBasicTutorial and EndBasicTutorial
 * open and close that machine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public partial class TimerLogic : MonoBehaviour
{
    //-------------------------------------- METHODS ---------------------------------------------

    public void UpdateInfoDisplay()
    {
        // The denominator is GetChapterOffset of the next chapter index, and the numerator is the
        // raw current stage.
        int localChapterData = WorldDataHandler.worldDataHandler.currentChapter;
        string localStageSumData = WorldDataHandler.worldDataHandler.currentStage.ToString();
        string localStageSubData = GetChapterOffset(localChapterData + 1).ToString();

        // Chapters 0 to 5 keep a numeric total and show "-" as the stage once the stage passes
        // that total. For example, if the total is 30 and the stage is 31, the label reads "-/30".
        // Chapter 6 and above always show the stage over "-".
        if (localChapterData < 6)
        {
            if (WorldDataHandler.worldDataHandler.currentStage > GetChapterOffset(localChapterData + 1))
            {
                localStageSumData = "-";
            }
        }
        else
        {
            localStageSubData = "-";
        }
        // Only the first GUIText found under infoDisplay is written, with the world points
        // prefixed by "x ".
        infoDisplay.GetComponentInChildren<GUIText>().text =
            "x " +
            WorldDataHandler.worldDataHandler.worldPoints;
        foreach (Text currentStageBorderText in stageBorderTexts)
        {
            // Every border text gets the same "stage/total" pair repeated along a tab-spaced line.
            // World 2 and all other worlds build the string in separate branches, so a format
            // change must be made in both.
            if (WorldDataHandler.worldDataHandler.currentWorld == 2)
                currentStageBorderText.text = "\t\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData +
                    "\t\t\t" +
                    localStageSumData +
                    "/" +
                    localStageSubData + "\t\t\t";
            else
                currentStageBorderText.text = "\t\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData +
                "\t\t\t" +
                localStageSumData +
                "/" +
                localStageSubData + "\t\t\t" + "\t\t";
        }
    }

    /// <summary>
    /// Sets all nine blocking flags: the master, normal and bonus menus, three photo buttons,
    /// camera input, gameStopped and the indefinite spawn block on the sibling ObjectCreationLogic.
    /// AllowAllSceneInput clears exactly the same nine, so any new flag must be added to both
    /// methods.
    /// </summary>
    public void BlockAllSceneInput()
    {
        masterMenuButton.blockMasterButton = true;
        blockCameraInput = true;
        gameStopped = true;
        menuButton.blockMenu = true;
        bonusMenuButton.blockMenu = true;
        photoButton.blockButton = true;
        masterPhotoButton.blockButton = true;
        masterPhotoLoadButton.blockButton = true;
        gameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = true;
    }

    /// <summary>
    /// Clears every flag with no regard to who set it. This also lifts a spawn block that the
    /// tutorial relies on, which is why ZoomInToSize and MoveToPosition set
    /// blockSpawningIndefinitely again after calling this when runBasicTutorial is true.
    /// </summary>
    public void AllowAllSceneInput()
    {
        blockCameraInput = false;
        gameStopped = false;
        menuButton.blockMenu = false;
        bonusMenuButton.blockMenu = false;
        photoButton.blockButton = false;
        masterPhotoButton.blockButton = false;
        masterPhotoLoadButton.blockButton = false;
        gameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = false;
        masterMenuButton.blockMasterButton = false;
    }

    /// <summary>
    /// Coroutine that shrinks the orthographic size only when it is larger than the target and
    /// either forceZoom or recentlyZoomedOut is set. Each step removes 2 units and lerps the
    /// position toward cameraAutoZoomEndingPosition. For example, 20 to 9 gives a distance of 11
    /// and ceil(5.5) = 6 steps: sizes 18, 16, 14, 12, 10, then 8 clamped to 9, with lerp t going
    /// 1/6 to 6/6. With forceZoom and no earlier ZoomOutToSize, the camera heads to whatever
    /// position that field last held.
    /// </summary>
    public IEnumerator ZoomInToSize(float newCameraSize,
        float zoomSpeed,
        bool forceZoom,
        int actionAfterZoom)
    {
        float oldCameraSize = Camera.main.orthographicSize;
        Vector3 cameraStartingPosition = Camera.main.transform.position;

        if (oldCameraSize > newCameraSize)
        {
            if (forceZoom || recentlyZoomedOut)
            {
                // The camera height limit is switched off so the scripted zoom is not constrained
                // by it. It is switched back on at the end only if it was on before.
                bool heightLimitInUse = false;

                if (
                    Camera.main.gameObject.GetComponent<TouchReadyCamera>()
                    .useCameraHeightLimit)
                {
                    Camera.main.gameObject.GetComponent<TouchReadyCamera>()
                        .useCameraHeightLimit = false;
                    heightLimitInUse = true;
                }
                // The pause menu stays locked for the whole animation and is released after the
                // tutorial handling below.
                blockPauseMenu = true;

                // Passing actionAfterZoom = 2 leaves scene input untouched during the zoom. Any
                // other value blocks input first and restores it afterwards.
                if (actionAfterZoom != 2)
                {
                    BlockAllSceneInput();
                }
                float cameraDistance = oldCameraSize - newCameraSize;
                // The step count rounds up so that a distance that is not a multiple of 2 still
                // reaches the target. The clamp inside the loop stops the last step from
                // overshooting.
                int numberOfEvents = Mathf.CeilToInt(cameraDistance / 2f);

                for (int i = 0; i < numberOfEvents; i++)
                {
                    Camera.main.orthographicSize -= 2f;
                    Camera.main.transform.position =
                        Vector3.Lerp
                        (
                            cameraStartingPosition,
                            cameraAutoZoomEndingPosition,
                            (i + 1) * (1f / numberOfEvents)
                        );
                    // Clamping before OnZoom means listeners never see a size below the target.
                    if (Camera.main.orthographicSize < newCameraSize)
                        Camera.main.orthographicSize = newCameraSize;
                    OnZoom(Camera.main.orthographicSize);
                    yield return new WaitForSeconds(zoomSpeed);
                }
                // The final size is set exactly in case the loop did not run, for example when the
                // distance was already zero.
                Camera.main.orthographicSize = newCameraSize;

                if (actionAfterZoom != 2)
                {
                    AllowAllSceneInput();
                }

                // During the basic tutorial, spawning is blocked again because AllowAllSceneInput
                // just cleared it. The master menu is opened and the tutorial advanced (step 0
                // becomes 1) only when the main menu is not already shown.
                if (runBasicTutorial)
                {
                    gameObject
                        .GetComponent<ObjectCreationLogic>()
                        .blockSpawningIndefinitely = true;

                    if (!masterMenuButton.mainMenuDisplayed)
                    {
                        masterMenuButton.HandleMasterMenu(true);
                        ActivateNewTutorialStep();
                    }
                }
                blockPauseMenu = false;

                if (heightLimitInUse)
                {
                    Camera.main.gameObject
                        .GetComponent<TouchReadyCamera>()
                        .useCameraHeightLimit = true;
                }
            }
        }
        // Runs whether or not any zoom took place, as do the flag reset and DoAfterZoomingIn
        // below.
        Camera.main.gameObject.GetComponent<TouchReadyCamera>()
            .CheckFinalBackgroundElements();

        // Resetting the flag means a later zoom-in without forceZoom does nothing until another
        // ZoomOutToSize completes.
        recentlyZoomedOut = false;
        DoAfterZoomingIn(actionAfterZoom);
    }

    /// <summary>
    /// Coroutine that widens the view only when the target is larger than the current size. It
    /// records the starting position and size so ZoomInToSize can return to them. The step count is
    /// distance / 0.5, but each step adds 2, so the loop normally ends through the clamp-and-break.
    /// For example, 10 to 15 gives 10 planned steps, but the sizes go 12, 14, then 16 clamped to 15
    /// on the third step. That last clamped step neither calls OnZoom nor waits.
    /// </summary>
    public IEnumerator ZoomOutToSize(float newCameraSize,
    float zoomSpeed,
    bool startSimulation)
    {
        float oldCameraSize = Camera.main.orthographicSize;

        if (oldCameraSize < newCameraSize)
        {
            cameraAutoZoomEndingPosition = Camera.main.transform.position;
            cameraAutoZoomSize = oldCameraSize;
            float cameraDistance = newCameraSize - oldCameraSize;
            int numberOfEvents = Mathf.CeilToInt(cameraDistance / .5f);

            for (int i = 0; i < numberOfEvents; i++)
            {
                Camera.main.orthographicSize += 2f;

                if (Camera.main.orthographicSize > newCameraSize)
                {
                    Camera.main.orthographicSize = newCameraSize;
                    break;
                }
                OnZoom(Camera.main.orthographicSize);
                yield return new WaitForSeconds(zoomSpeed);
            }
            Camera.main.orthographicSize = newCameraSize;
            // Set only when a zoom-out actually happened, which is what arms a non-forced
            // ZoomInToSize.
            recentlyZoomedOut = true;
        }

        // The simulation start runs even when no zoom was needed, always after a 0.33-second
        // pause.
        if (startSimulation)
        {
            yield return new WaitForSeconds(.33f);
            playButton.StartSimulation();
        }
    }

    /// <summary>
    /// Coroutine that glides the camera in a fixed 30 lerp steps with t = (i+1)/30, so it lasts
    /// about 30 times movementSpeed. For example, 0.015 gives roughly 0.45 s, rounded up to frame
    /// timing. Scene input and the pause menu are blocked for the whole move, and the size is not
    /// changed.
    /// </summary>
    public IEnumerator MoveToPosition(Vector3 cameraEndingPosition,
    float movementSpeed,
    bool updateCameraBorders)
    {
        Vector3 cameraStartingPosition = Camera.main.transform.position;
        blockPauseMenu = true;
        BlockAllSceneInput();
        int numberOfEvents = 30;

        for (int i = 0; i < numberOfEvents; i++)
        {
            Camera.main.transform.position =
                Vector3.Lerp
                (
                    cameraStartingPosition,
                    cameraEndingPosition,
                    (i + 1) * (1f / numberOfEvents)
                );
            yield return new WaitForSeconds(movementSpeed);
        }
        AllowAllSceneInput();

        // Spawning is blocked again in the tutorial because AllowAllSceneInput above just released
        // it.
        if (runBasicTutorial)
        {
            gameObject
                .GetComponent<ObjectCreationLogic>()
                .blockSpawningIndefinitely = true;
        }
        blockPauseMenu = false;

        if (updateCameraBorders)
        {
            UpdateCameraBorders();
        }
        Camera.main.gameObject.GetComponent<TouchReadyCamera>()
            .CheckFinalBackgroundElements();
    }

    /// <summary>
    /// Load sequence: collected counters are reset, the height border is hidden, undo history is
    /// cleared, and spawning, destruction and the game are stopped before any data is read. The
    /// file load must come before the reads of currentChapter, currentStage and the stored game
    /// mode below. The game mode is restored as slot 2 of localMultiPurposeStorage plus one, the
    /// inverse of StartSavingProcess storing it minus one. For example, mode 2 is saved as 1 and
    /// loads back as 2.
    /// </summary>
    public void StartLoadingProcess(int savegameId, int chapterToLoad)
    {
        currencyCount = 0;
        specialItemsCount = 0;
        inGameMenuLogic.collectedEnergyItemsCount = 0;
        inGameMenuLogic.collectedBonusItemsCount = 0;

        if (minimalHeightBorder.activeSelf)
            DeactivateMinimalHeightBorder();
        GetComponent<ObjectCreationLogic>().ResetUndoSequence();

        // Slots 4 and above mark the scene as recently loaded. StartSavingProcess clears this flag
        // only when saving to slot 2.
        if (savegameId >= 4)
            recentlyLoaded = true;

        WorldDataHandler.worldDataHandler.activeSavegameId = savegameId;
        GetComponent<ObjectCreationLogic>().blockSpawning = true;
        GetComponent<ObjectCreationLogic>().blockDestruction = true;
        StopGame();

        // Building buttons are disabled before the load so that no block can be placed while world
        // data is replaced.
        foreach (AdvancedBuildingBlockButton button in GetComponent<ObjectCreationLogic>().buttonList)
            button.DisableButtonInMenu();

        WorldDataHandler.worldDataHandler.LoadDataFromFile(chapterToLoad);

        ConsistentDataHandler.consistentDataHandler.gameMode =
            WorldDataHandler.worldDataHandler.localMultiPurposeStorage[2] + 1;
        AdjustSceneToGameMode();

        // Slots 2 and 3 load without showing the chapter headline.
        if ((savegameId != 2) && (savegameId != 3))
        {
            inGameMenuLogic.chapterHeadlineDisplay.SetActive(true);
            inGameMenuLogic
                .chapterHeadlineDisplay.GetComponent<HeadlineDisplay>()
                .ShowChapterHeadlines(WorldDataHandler.worldDataHandler.currentChapter);
        }

        // The danger code is set when the stage is beyond five chapters' worth of levels, or is
        // the first stage after the current chapter's offset, or is not the first stage of a block
        // of levelsPerChapter. For example, with levelsPerChapter = 10, stage 22 qualifies because
        // 21 % 10 = 1. Stage 21 qualifies only through one of the first two tests.
        if ((WorldDataHandler.worldDataHandler.currentStage >
            levelsPerChapter * 5) ||
            ((WorldDataHandler.worldDataHandler.currentStage ==
            GetChapterOffset(WorldDataHandler.worldDataHandler.currentChapter) + 1) ||
            ((WorldDataHandler.worldDataHandler.currentStage - 1) % levelsPerChapter != 0)))
            SetLevelDangerCodeAndDisplay(WorldDataHandler.worldDataHandler.currentStage);

        // Limits, HUD text and menus are refreshed only after the loaded stage and chapter are in
        // place, so they show the new values.
        UpdateDecoLimitsAndButtons(true);
        UpdateInfoDisplay();
        StopInitialStageBorderHighlighting();
        videoTipsButton.HandleButton(false);
        masterMenuButton.refreshChildMenus = true;

        // A save flagged with delayed construction comes back with the master menu closed.
        // Otherwise the menu is opened immediately.
        if (WorldDataHandler.worldDataHandler.constructionDelayed)
            masterMenuButton.CloseMenuImmediately();
        else masterMenuButton.OpenMenuImmediately(true);
    }

    /// <summary>
    /// The game mode is stored minus one in slot 2, and StartLoadingProcess adds the one back. Both
    /// block lists are cleared and rebuilt from the scene's tagged objects on every save, so
    /// repeated saves do not collect duplicates. The order is fixed then active building blocks,
    /// and old then new decorations. The file write happens only after the lists are complete.
    /// </summary>
    public void StartSavingProcess(int savegameId, bool useAutoSave)
    {
        WorldDataHandler.worldDataHandler.localMultiPurposeStorage[2] =
            ConsistentDataHandler.consistentDataHandler.gameMode - 1;
        WorldDataHandler.worldDataHandler.activeSavegameId = savegameId;
        WorldDataHandler.worldDataHandler.completeBuildingBlockList.Clear();
        WorldDataHandler.worldDataHandler.completeDecorationBlockList.Clear();
        WorldDataHandler.worldDataHandler.completeBuildingBlockList.AddRange(GameObject.FindGameObjectsWithTag("Fixed Building Block"));
        WorldDataHandler.worldDataHandler.completeBuildingBlockList.AddRange(GameObject.FindGameObjectsWithTag("Active Building Block"));
        WorldDataHandler.worldDataHandler.completeDecorationBlockList.AddRange(GameObject.FindGameObjectsWithTag("Old Decoration Block"));
        WorldDataHandler.worldDataHandler.completeDecorationBlockList.AddRange(GameObject.FindGameObjectsWithTag("New Decoration Block"));
        WorldDataHandler.worldDataHandler.SaveDataToFile(useAutoSave);

        // Saving into slot 2 is what clears the recentlyLoaded flag set by loads from slot 4 and
        // up.
        if (savegameId == 2)
            recentlyLoaded = false;
    }

    /// <summary>
    /// Needs at least two bonus items. With fewer, the call does nothing at all. Each marker is
    /// placed 1.3 units left of and 0.1 below its item, unrotated. The stage border's tutorial is
    /// switched off and the play button's tutorial is reset, so this step starts cleanly.
    /// </summary>
    public void ActivateTutorialStep1()
    {
        if (bonusItemList.Count >= 2)
        {
            //bonus item tutorial
            Vector3 tutorialPosition = bonusItemList[0].transform.position;
            tutorialPosition.x -= 1.3f;
            tutorialPosition.y -= .1f;
            firstTutorialObject.transform.position = tutorialPosition;
            firstTutorialObject.transform.rotation = Quaternion.Euler(0, 0, 0);
            tutorialPosition = bonusItemList[1].transform.position;
            tutorialPosition.x -= 1.3f;
            tutorialPosition.y -= .1f;
            secondTutorialObject.transform.position = tutorialPosition;
            secondTutorialObject.transform.rotation = Quaternion.Euler(0, 0, 0);
            firstTutorialObject.SetActive(true);
            secondTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "activate a\nmagic energy source...";
            tutorialText.SetActive(true);
            useTutorial = true;
            stageBorder.GetComponent<StageBorder>().DeactivateTutorial();
            playButton.ResetTutorial();
        }
    }
    public void ActivateTutorialStep2()
    {
        //check if the tower already accidentally reached the border
        if (stageBorder.GetComponent<StageBorder>().triggerCounter > 0)
        {
            stageBorder.GetComponent<StageBorder>().ActivateTutorial();
            ActivateTutorialStep3();
        }
        else
        {
            // The marker sits 0.9 right of and 1 above the border, turned 270 degrees to point at
            // it. The second marker is hidden because this step has a single target.
            Vector3 tutorialPosition = stageBorder.transform.position;
            tutorialPosition.x += .9f;
            tutorialPosition.y += 1f;
            firstTutorialObject.transform.position = tutorialPosition;
            firstTutorialObject.transform.rotation =
            Quaternion.Euler(0, 0, 270);
            firstTutorialObject.SetActive(true);
            secondTutorialObject.SetActive(false);
            tutorialText.GetComponent<Text>().text = "reach the line...";
            tutorialText.SetActive(true);
            stageBorder.GetComponent<StageBorder>().ActivateTutorial();
            playButton.ResetTutorial();
        }
    }

    /// <summary>
    /// Hands the tutorial over to the play button and hides both markers and the text, leaving only
    /// that button's guidance.
    /// </summary>
    public void ActivateTutorialStep3()
    {
        playButton.ActivateTutorial();
        firstTutorialObject.SetActive(false);
        secondTutorialObject.SetActive(false);
        tutorialText.SetActive(false);
    }

    /// <summary>
    /// Clears both tutorial flags and hides the shared markers and text. The counter is hidden only
    /// in world 1, the only world where StartBasicTutorial and the step handler show it.
    /// </summary>
    public void DeactivateTutorial()
    {
        useTutorial = false;
        runBasicTutorial = false;
        firstTutorialObject.SetActive(false);
        secondTutorialObject.SetActive(false);
        tutorialText.SetActive(false);

        if (WorldDataHandler.worldDataHandler.currentWorld == 1)
            tutorialCounter.SetActive(false);
    }

    /// <summary>
    /// Closes any undo, present or photo tutorial already running so that only one is active. It
    /// then disables every normal building button and hands control to the master menu's tutorial.
    /// The counter starts at "1/3" in world 1 only.
    /// </summary>
    public void StartBasicTutorial()
    {
        if (undoButton.tutorialActive)
        {
            undoButton.tutorialObject.SetActive(false);
            undoButton.tutorialActive = false;
        }

        if (bonusMenuButton.presentTutorialActive)
        {
            bonusMenuButton.secondTutorialObject.SetActive(false);
            bonusMenuButton.presentTutorialActive = false;
        }

        if (photoButton.photoTutorialActive)
        {
            photoButton.firstTutorialObject.SetActive(false);
            photoButton.photoTutorialActive = false;
        }

        foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            button.DeactivateButton();
        masterMenuButton.ActivateTutorial();

        //check if we are in world 1 - the main dirt world
        if (WorldDataHandler.worldDataHandler.currentWorld == 1)
        {
            tutorialCounter.transform
                .GetChild(0).GetComponent<Text>().text = "Tutorial - 1/3";
            tutorialCounter.SetActive(true);
        }
    }

    //done when tutorial was successfully ended by no longer using tutorial elements - but the player starting the game on his own
    public void EndBasicTutorial(bool allowInput)
    {
        // Tears down the tutorial on every participant: the shared state here, then the master,
        // normal and bonus menus, the play and photo buttons, and the stage border.
        DeactivateTutorial();
        masterMenuButton.DeactivateTutorial();
        menuButton.DeactivateBasicTutorial();
        bonusMenuButton.DeactivateBasicTutorial();
        playButton.DeactivateTutorial();
        photoButton.DeactivateBasicTutorial();
        stageBorder.GetComponent<StageBorder>().DeactivateTutorial();

        // With allowInput false, spawning stays blocked, and the caller is responsible for
        // releasing it.
        if (allowInput)
            gameObject.GetComponent<ObjectCreationLogic>().blockSpawningIndefinitely = false;
        // Resetting to 0 means the next ActivateNewTutorialStep call starts again from the first
        // branch.
        currentTutorialStep = 0;

        // Buttons in both menus are re-enabled with ActivateButton(false) and lose their tutorial
        // highlighting, undoing the per-step enabling and disabling.
        foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
        {
            button.ActivateButton(false);
            button.DeactivateTutorial();
        }

        foreach (AdvancedBuildingBlockButton button in bonusMenuButton.buttonList)
        {
            button.ActivateButton(false);
            button.DeactivateTutorial();
        }


        // The third and fourth markers are hidden only in world 1.
        if (WorldDataHandler.worldDataHandler.currentWorld == 1)
        {
            thirdTutorialObject.SetActive(false);
            fourthTutorialObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each branch fires only at its exact currentTutorialStep value and moves the value on by one.
    /// A call at any other value changes nothing. Branches come in pairs: one hides the marker and
    /// swaps which buttons are enabled (for example at 11), and the next places the marker and
    /// shows text (at 12). Marker positions are fixed world coordinates with z = -3. Buttons are
    /// matched by GameObject name, so renaming a button in the scene silently skips its branch
    /// logic.
    /// </summary>
    public void ActivateNewTutorialStep()
    {
        if (currentTutorialStep == 0)
        {
            currentTutorialStep += 1;
            // Step 0 becomes 1 and shows the first spawning hint.
            firstTutorialObject.transform.position = new Vector3(-1.96f, 16f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "spawn some\nbasic blocks...";
            tutorialText.GetComponent<Text>().text = "spawn blocks until\nyou reach the line...";
            tutorialText.SetActive(true);
        }
        else if (currentTutorialStep == 11)
        {
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Standard Button"))
                    button.DeactivateButton();
                else if (button.name.Equals("Half Block Button"))
                {
                    button.ActivateButton(true);
                    button.ActivateTutorial();
                }
            }
        }
        else if (currentTutorialStep == 12)
        {
            currentTutorialStep += 1;
            firstTutorialObject.transform.position = new Vector3(-.7f, 10.15f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "spawn some\nshort blocks...";
            tutorialText.GetComponent<Text>().text = "stabilize your tower\nwith short blocks...";
            tutorialText.SetActive(true);
        }
        else if (currentTutorialStep == 23)
        {
            // Step 23 hides the guidance and hands over to the play button.
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);
            playButton.ActivateTutorial();
            firstTutorialObject.SetActive(false);
            secondTutorialObject.SetActive(false);
            tutorialText.SetActive(false);
        }
        else if (currentTutorialStep == 24)
        {
            // Step 24 begins the second part. It shows "2/3" in world 1 and disables the standard,
            // half block and medium pillar buttons while the player deletes fixed blocks.
            currentTutorialStep += 1;

            //check if we are in world 1 - the main dirt world
            if (WorldDataHandler.worldDataHandler.currentWorld == 1)
            {
                tutorialCounter.transform.GetChild
                    (0).GetComponent<Text>().text = "Tutorial - 2/3";
                tutorialCounter.SetActive(true);
            }

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Standard Button"))
                    button.DeactivateButton();
                else if (button.name.Equals("Half Block Button"))
                    button.DeactivateButton();
                else if (button.name.Equals("Medium Pillar Button"))
                    button.DeactivateButton();
            }
            firstTutorialObject.transform.position = new Vector3(-.692f, 13.4f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "delete some\nfixed blocks...";
            tutorialText.GetComponent<Text>().text = "";
            tutorialText.SetActive(true);
        }
        else if (currentTutorialStep == 26)
        {
            // Step 26 only moves the marker up to the next target. Text and buttons are unchanged.
            currentTutorialStep += 1;
            firstTutorialObject.transform.position = new Vector3(-.692f, 14.484f, -3f);
        }
        else if (currentTutorialStep == 28)
        {
            // Step 28 hides the guidance and brings back the standard block button with tutorial
            // highlighting.
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Standard Button"))
                {
                    button.ActivateButton(true);
                    button.ActivateTutorial();
                }
            }
        }
        else if (currentTutorialStep == 29)
        {
            currentTutorialStep += 1;
            firstTutorialObject.transform.position = new Vector3(-.32f, 13.395f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "spawn some\nbasic blocks...";
            tutorialText.GetComponent<Text>().text = "";
            tutorialText.GetComponent<Text>().text = "now you can anchor\nnew blocks in the\nfixed part...";
            tutorialText.SetActive(true);
        }
        else if (currentTutorialStep == 38)
        {
            // Step 38 swaps the standard button for the medium pillar.
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Standard Button"))
                    button.DeactivateButton();
                else if (button.name.Equals("Medium Pillar Button"))
                {
                    button.ActivateButton(true);
                    button.ActivateTutorial();
                }
            }
        }
        else if (currentTutorialStep == 39)
        {
            currentTutorialStep += 1;
            firstTutorialObject.transform.position = new Vector3(-2.41f, 18.72f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "spawn some\npillars...";
            tutorialText.GetComponent<Text>().text = "";
            tutorialText.SetActive(true);
        }
        else if (currentTutorialStep == 44)
        {
            // Step 44 hides the marker but leaves the text visible until step 45. It swaps the
            // pillar back to the standard block.
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Standard Button"))
                {
                    button.ActivateButton(true);
                    button.ActivateTutorial();
                }
                else if (button.name.Equals("Medium Pillar Button"))
                    button.DeactivateButton();
            }
        }
        else if (currentTutorialStep == 45)
        {
            currentTutorialStep += 1;
            firstTutorialObject.transform.position = new Vector3(-1.16f, 23.6f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "spawn some\nbasic blocks...";
            tutorialText.GetComponent<Text>().text = "";
            tutorialText.SetActive(true);
            // Step 45 also hides the third and fourth markers.
            thirdTutorialObject.SetActive(false);
            fourthTutorialObject.SetActive(false);
        }
        else if (currentTutorialStep == 52)
        {
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Standard Button"))
                    button.DeactivateButton();
                else if (button.name.Equals("Half Block Button"))
                {
                    button.ActivateButton(true);
                    button.ActivateTutorial();
                }
            }
        }
        else if (currentTutorialStep == 53)
        {
            currentTutorialStep += 1;
            firstTutorialObject.transform.position = new Vector3(-.7f, 20.44f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "spawn some\nshort blocks...";
            tutorialText.GetComponent<Text>().text = "";
            tutorialText.SetActive(true);
        }
        else if (currentTutorialStep == 58)
        {
            // Step 58 hands over to the play button again, ending the second part.
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);
            playButton.ActivateTutorial();
            firstTutorialObject.SetActive(false);
            secondTutorialObject.SetActive(false);
            tutorialText.SetActive(false);
        }
        else if (currentTutorialStep == 59)
        {
            // Step 59 begins the third part. It shows "3/3" in world 1 and disables four building
            // buttons before the delete step.
            currentTutorialStep += 1;

            //check if we are in world 1 - the main dirt world
            if (WorldDataHandler.worldDataHandler.currentWorld == 1)
            {
                tutorialCounter.transform.GetChild(0)
                    .GetComponent<Text>().text = "Tutorial - 3/3";
                tutorialCounter.SetActive(true);
            }

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Standard Button"))
                    button.DeactivateButton();
                else if (button.name.Equals("Half Block Button"))
                    button.DeactivateButton();
                else if (button.name.Equals("Large Double Pillar Button"))
                    button.DeactivateButton();
                else if (button.name.Equals("Medium Roof Button"))
                    button.DeactivateButton();
            }
            firstTutorialObject.transform.position = new Vector3(-.7f, 21.53f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "delete this\nfixed block...";
            tutorialText.GetComponent<Text>().text = "";
            tutorialText.SetActive(true);
        }
        else if (currentTutorialStep == 61)
        {
            // Step 61 enables only the large double pillar.
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Large Double Pillar Button"))
                {
                    button.ActivateButton(true);
                    button.ActivateTutorial();
                }
            }
        }
        else if (currentTutorialStep == 62)
        {
            currentTutorialStep += 1;
            firstTutorialObject.transform.position = new Vector3(-1.96f, 23.4f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "spawn a\n large pillar...";
            tutorialText.GetComponent<Text>().text = "";
            tutorialText.SetActive(true);
        }
        else if (currentTutorialStep == 64)
        {
            // Step 64 swaps the large double pillar back to the standard block.
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Standard Button"))
                {
                    button.ActivateButton(true);
                    button.ActivateTutorial();
                }
                else if (button.name.Equals("Large Double Pillar Button"))
                    button.DeactivateButton();
            }
        }
        else if (currentTutorialStep == 65)
        {
            currentTutorialStep += 1;
            firstTutorialObject.transform.position = new Vector3(.5f, 21.52f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "spawn some\nbasic blocks...";
            tutorialText.GetComponent<Text>().text = "look around to find\nall spawning points...";
            tutorialText.GetComponent<Text>().text = "";
            tutorialText.SetActive(true);
        }
        else if (currentTutorialStep == 81)
        {
            // Step 81 enables the roof button with ActivateButton(false), unlike the other steps,
            // which pass true.
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Standard Button"))
                    button.DeactivateButton();
                else if (button.name.Equals("Medium Roof Button"))
                {
                    button.ActivateButton(false);
                    button.ActivateTutorial();
                }
            }
        }
        else if (currentTutorialStep == 82)
        {
            currentTutorialStep += 1;
            firstTutorialObject.transform.position =
            new Vector3(.5f, 24f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "spawn a\nroof...";
            tutorialText.GetComponent<Text>().text = "always place\nred numbered items\nabove the red line...";
            tutorialText.SetActive(true);
            // The camera glides up at 0.015 s per step and keeps its z. Borders are not updated,
            // and MoveToPosition blocks all input for its 30 steps.
            StartCoroutine(MoveToPosition(
            new Vector3(.055f, 30.75f, Camera.main.transform.position.z)
            , .015f, false));
        }
        else if (currentTutorialStep == 84)
        {
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Medium Roof Button"))
                    button.DeactivateButton();
            }
            // Step 84 unlocks the bonus menu button and starts its own basic tutorial, which is
            // how the floating blocks become reachable.
            masterMenuButton.bonusMenuButtonGameObject.
                GetComponent<MenuButton>().tutorialLock = false;
            masterMenuButton.bonusMenuButtonGameObject.
                GetComponent<MenuButton>().ActivateBasicTutorial();
        }
        else if (currentTutorialStep == 85)
        {
            currentTutorialStep += 1;
            firstTutorialObject.transform.position =
            new Vector3(3.964f, 30.761f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "use flying blocks to\nexpand your reach...";
            tutorialText.SetActive(true);
            // The camera is moved again to frame the floating-block target, using the same speed
            // as at step 82.
            StartCoroutine(MoveToPosition(
            new Vector3(3.8f, 30.75f, Camera.main.transform.position.z)
            , .015f, false));
        }
        else if (currentTutorialStep == 87)
        {
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);

            // Step 87 disables the big floating block in the bonus menu and re-enables the half
            // block for the last placement.
            foreach (AdvancedBuildingBlockButton button in bonusMenuButton.buttonList)
            {
                if (button.name.Equals("Big Floating Block Button"))
                    button.DeactivateButton();
            }

            foreach (AdvancedBuildingBlockButton button in menuButton.buttonList)
            {
                if (button.name.Equals("Half Block Button"))
                {
                    button.ActivateButton(true);
                    button.ActivateTutorial();
                }
            }
        }
        else if (currentTutorialStep == 88)
        {
            currentTutorialStep += 1;
            firstTutorialObject.transform.position =
            new Vector3(3.524f, 35f, -3f);
            firstTutorialObject.SetActive(true);
            tutorialText.GetComponent<Text>().text = "";
            tutorialText.SetActive(true);
        }
        else if (currentTutorialStep == 92)
        {
            // Step 92 is the last branch, the final hand-off to the play button.
            currentTutorialStep += 1;
            firstTutorialObject.SetActive(false);
            tutorialText.SetActive(false);
            playButton.ActivateTutorial();
            firstTutorialObject.SetActive(false);
            secondTutorialObject.SetActive(false);
            tutorialText.SetActive(false);
        }
    }

    /// <summary>
    /// The border is activated before HandleBorderAlpha runs on it. StartLoadingProcess hides it
    /// again through DeactivateMinimalHeightBorder when it is active.
    /// </summary>
    public void ActivateMinimalHeightBorder()
    {
        minimalHeightBorder.SetActive(true);
        HandleBorderAlpha(minimalHeightBorder);
    }

    public void DeactivateMinimalHeightBorder()
    {
        minimalHeightBorder.SetActive(false);
    }
}
