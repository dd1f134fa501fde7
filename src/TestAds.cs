/*
 * A MonoBehaviour that exposes a UI Text field and a public ShowAd method.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestAds : MonoBehaviour {

	public Text text;

	public void ShowAd() {
	}

}
