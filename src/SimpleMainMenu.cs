/*
 * StartGame loads the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SimpleMainMenu : MonoBehaviour {
	
	public void StartGame(){
		
		SceneManager.LoadScene(1);
	}
}
