/*
 * Each frame, sets the NicerOutline distance from the Language preference: 1 for ko or en, where
 * en is also the default, and 0.5 for any other language.
 */
using Syvovan;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class TitleButtonOutline : MonoBehaviour {
	// Update is called once per frame
	void Update() {
        string lang = FileHandler.GetPrefsString("Language", "en");
		if (lang == "ko" || lang == "en") {
            GetComponent<NicerOutline>().effectDistance = new Vector2(1f, 1f);
		}
		else {
			GetComponent<NicerOutline>().effectDistance = new Vector2(0.5f, 0.5f);
        }
    }
}
