/*
 * Loads build scene 1 asynchronously with activation held back, mirroring load progress on the
 * slider each frame until progress reaches 0.9, then sets the app to keep running in the
 * background.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {
	public Slider progressBar;
	private AsyncOperation async;
	// Use this for initialization
	IEnumerator Start () {
		async = SceneManager.LoadSceneAsync (1);
		async.allowSceneActivation = false;
		while (async.progress < 0.9) {
			progressBar.value = async.progress;
			if (async.progress >= 0.9f) {
				progressBar.value = 1f;
				async.allowSceneActivation = true;
			}
			yield return null;
		}
		Application.runInBackground = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
