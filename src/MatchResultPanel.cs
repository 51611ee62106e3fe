/*
 * Shows the end-of-match result panel. Init fills team names, logos, the result text and a score
 * with the winning side coloured, then slides the panel in. Once that slide finishes, Process
 * slides the team banners out, raises the header and calls the handler's CloseMatch. Process is
 * triggered by the Y button outside online games or by MultiProcess after three seconds. Banner
 * home positions are saved before the slide-out so the next Init can put them back.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Syvovan.UI;

public class MatchResultPanel : MonoBehaviour {
    public UILayoutConfig Layout;
    public InputHandler Input;
    public MatchHandler Handler;
    public GameView View;
    public MatchHeader Header;
    public Canvas Main;
    public I18nLabel Result;
    public Text Set;
    public Text Score;
    public RectTransform Blue, Red;
    public List<MatchAthleteSlot> Athletes;
    // TeamInfo
    public Image BlueLogo;
    public Text BlueName;
    public Image RedLogo;
    public Text RedName;

    public GameObject ProcessButton;

    /// <summary>
    /// MoveComplete is set only after the intro slide, and IsEnd makes Process run once per Init.
    /// </summary>
    private bool MoveComplete = false, IsEnd = false, IsPlayerWin = false;
    private bool BannersMoved = false;
    private Vector2 BlueHome, RedHome;

    private void Start() {
        // The Y binding is active only outside online games; online results go through
        // MultiProcess instead.
        Input.BindButton(ButtonType.Y, h => !NetworkHandler.Instance.State.IsInGame(), Process);
    }

    public void Process() {
        if (!MoveComplete || IsEnd)
            return;

        IsEnd = true;
        StartCoroutine(EndRoutine());
    }

    public void Init(bool isPlayerWin, TeamInfo blue, TeamInfo red, int blueScore, int redScore) {
        MoveComplete = false;
        IsEnd = false;
        IsPlayerWin = isPlayerWin;
        // Restores the banners moved off-screen by a previous EndRoutine, so a reused panel starts
        // laid out again.
        if (BannersMoved) {
            Blue.anchoredPosition = BlueHome;
            Red.anchoredPosition = RedHome;
            BannersMoved = false;
        }
        BlueLogo.sprite = blue.Logo;
        BlueName.text = blue.Name;
        if(blue.ID == NetworkHandler.PlayerIndex)
        {
            BlueName.color = Layout.GetColor("MainSelectedYellow");
        } else
        {
            BlueName.color = Layout.GetColor("White");
        }
        RedLogo.sprite = red.Logo;
        RedName.text = red.Name;
        if (red.ID == NetworkHandler.PlayerIndex)
        {
            RedName.color = Layout.GetColor("MainSelectedYellow");
        }
        else
        {
            RedName.color = Layout.GetColor("White");
        }

        if (isPlayerWin) {
            Result.text = "match.result.win";
            Result.color = Layout.GetColor("RankWin");
        } else {
            Result.text = "match.result.lose";
            Result.color = Layout.GetColor("LightGrey");
        }
        // The set number is the total of both scores, so a 2 : 1 result reads "SET 3".
        Set.text = string.Format("SET {0}", blueScore + redScore);

        var Color = ColorUtility.ToHtmlStringRGB(Layout.GetColor("RankWin"));

        // Colours the winner's score. The blue score is highlighted if the player won as blue or
        // lost as red; otherwise the red score is.
        if ((isPlayerWin && blue.ID == NetworkHandler.PlayerIndex) || (!isPlayerWin && red.ID == NetworkHandler.PlayerIndex))
        {
            Score.text = string.Format("<color=#{0}>{1}</color> : {2}", Color, blueScore, redScore);
        } else
        {
            Score.text = string.Format("{0} : <color=#{1}>{2}</color>", blueScore, Color, redScore);
        }

        // Resets the panel to its start position before the slide-in, since a previous run left it
        // moved down.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        gameObject.SetActive(true);
        GetComponent<CanvasGroup>().alpha = 1;
        StartCoroutine(MoveRoutine());

        // In online games the button is hidden, since only the delayed MultiProcess advances the
        // panel.
        if (NetworkHandler.Instance.State.IsInGame()) {
            ProcessButton.SetActive(false);
        }
    }

    public void MultiProcess() {
        StartCoroutine(MultiProcessRoutine());
    }

    private IEnumerator MultiProcessRoutine() {
        yield return new WaitForSeconds(3f);
        Process();
    }

    private IEnumerator MoveRoutine() {
        foreach (var i in Athletes.Where(a => a.gameObject.activeSelf))
        {
            i.OnEndMatch();
        }
        // The slide distance is the full height of the main canvas, so the panel moves one screen
        // down after a 1 s pause.
        var size = Main.GetComponent<RectTransform>().rect.height;
        var rt = GetComponent<RectTransform>();
        yield return new WaitForSeconds(1f);
        yield return UIAnimations.Move(rt, rt.anchoredPosition, new Vector2(0, -size), EasingFunction.Ease.EaseOutBack, 0.7f);
        // The view is reset only after the slide, and Process stays ignored until then.
        View.ResetAll();
        MoveComplete = true;
    }

    private IEnumerator EndRoutine() {
        foreach (var i in Athletes.Where(a => a.gameObject.activeSelf))
        {
            i.CloseMatch();
        }
        // Home positions are saved before the banners slide out by their own widths.
        BlueHome = Blue.anchoredPosition;
        RedHome = Red.anchoredPosition;
        BannersMoved = true;
        var blueCR = UIAnimations.Move(Blue, Blue.anchoredPosition, new Vector2(-Blue.rect.width, Blue.anchoredPosition.y), EasingFunction.Ease.EaseOutCirc, 0.6f);
        var redCR = UIAnimations.Move(Red, Red.anchoredPosition, new Vector2(Red.rect.width, Red.anchoredPosition.y), EasingFunction.Ease.EaseOutCirc, 0.6f);
        StartCoroutine(blueCR);
        StartCoroutine(redCR);
        
        Header.MoveUp(0.6f);
        // Waits 1 s, longer than the 0.6 s banner and header animations, before closing the match.
        yield return new WaitForSeconds(1f);
        Handler.CloseMatch(IsPlayerWin);
    }

    public void FadeOut() {
        StartCoroutine(FadeOutRoutine());
    }

    private IEnumerator FadeOutRoutine() {
        // Fades the canvas group alpha from 1 to 0, then deactivates the panel; Init restores
        // alpha to 1.
        yield return UIAnimations.Ease(1, 0, EasingFunction.Ease.EaseOutExpo, 0.6f, (float alpha) => { GetComponent<CanvasGroup>().alpha = alpha; });
        gameObject.SetActive(false);
    }
}
