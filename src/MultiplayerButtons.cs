/*
 * Runs the multiplayer menu panel. Opening swaps the focus stack to this panel's CanvasGroup, and
 * closing swaps it back to Buttons. UpdateProfile shows the team and coach card, filled from
 * CommonStore.Data and the Steam user name, when a profile exists, and otherwise shows only the
 * new-profile object.
 */
using Syvovan;
using Syvovan.UI;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MultiplayerButtons : MonoBehaviour {
    public TeamLogoConfig LogoConfig;
    public HairConfig HairConfig;

    public CanvasGroup Buttons;

    public GameObject NewProfile;

    public GameObject MultiButtons;
    public GameObject MultiplayProfile;

    public Text SteamID;
    public Text TeamName;
    public Text CoachName;
    public Image CoachHair;
    public Image TeamLogo;

    public void Open() {
        FocusStack.Pop(true);
        FocusStack.Push(GetComponent<CanvasGroup>(), true);
        UpdateProfile();
        // Only gamepad input gets initial focus here.
        if (InputHandler.IsPad) GetComponent<UIElement>().TriggerFocus();
    }

    public void OpenLobbyList() {
        // The scene must be in the build settings to load by name.
        SceneManager.LoadScene("RoomListScene");
    }

    public void UpdateProfile() {
        if (CommonStore.Data.IsInitProfile) {
            NewProfile.SetActive(false);
            MultiButtons.SetActive(true);
            MultiplayProfile.SetActive(true);

            SteamID.text = SteamClient.Name;
            TeamName.text = CommonStore.Data.TeamName;
            CoachName.text = CommonStore.Data.CoachName;
            TeamLogo.sprite = CommonStore.Data.TeamLogo.Logo;
            // CoachHair is used as an index into Hairs and must be in range.
            CoachHair.sprite = HairConfig.Hairs[CommonStore.Data.CoachHair];
        } else {
            NewProfile.SetActive(true);
            MultiButtons.SetActive(false);
            MultiplayProfile.SetActive(false);
        }
    }

    public void Close() {
        FocusStack.Pop(true);
        FocusStack.Push(Buttons, true);
    }
}
