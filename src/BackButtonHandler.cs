using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Diagnostics;

/// <summary>
/// This component is attached in scenes where the back key should return the player to the main
/// menu.
/// </summary>
public class BackButtonHandler : MonoBehaviour
{
	[Conditional("UNITY_ANDROID")]
	void Update()
	{
		// KeyCode.Escape is how Unity reports the Android hardware back button.
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			backButtonHandler ();
		}
	}

	// the methodto be called when Back Button is pressed
	public void backButtonHandler(){
		// Tweens are killed before the scene changes, so none of them keep animating objects that
		// are being destroyed.
		DOTween.KillAll ();
		Adverts.showAdvert ();
		SceneManager.LoadScene("menu");
	}

}
