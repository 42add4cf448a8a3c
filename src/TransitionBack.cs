/*
 * Forwards a back-button click to LoadingCtrl.GoBack.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



public class TransitionBack : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	public void ClickBack () {
        LoadingCtrl.getInstance().GoBack();
    }
}
