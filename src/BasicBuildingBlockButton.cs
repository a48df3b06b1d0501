using UnityEngine;
using GameIDs;

/// <summary>
/// Plain button that only selects a prefab, with no limit or menu-state tracking.
/// </summary>
public class BasicBuildingBlockButton : MonoBehaviour {

    private GameObject scriptsGameObject;

    public Transform blockPrefab;
    
	// Use this for initialization
	void Start () {
        scriptsGameObject = GameObject.Find("Scripts");
	}

    // Activates the insert block method in ObjectCreationLogic
    void OnMouseDown()
    {
        // Raising these flags on press tells ObjectCreationLogic that this touch belongs to the
        // GUI.
        scriptsGameObject.GetComponent<ObjectCreationLogic>().blockSpawning = true;
        // Used to keep track of the should-be-avoided case of destroying outlines by touching a GUI button several times
        scriptsGameObject.GetComponent<ObjectCreationLogic>().blockDestruction = true;
    }

    void OnMouseUpAsButton()
    {
        scriptsGameObject.GetComponent<ObjectCreationLogic>().activeBlockPrefab = blockPrefab;
    }
}
