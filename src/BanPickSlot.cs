/*
 * Drives one champion slot on the ban-pick screen: its pick and ban request indicators, the ban
 * and blue or red pick animations, and the idle or attack sprite loops on the face. Init resets
 * every overlay and flag for a champion and stores the BanPickView that OnSelect reports to. Each
 * Routine coroutine plays its animation and then calls BanSlot, BluePickSlot or RedPickSlot, and
 * those can also be called alone to show the final state without animation. Setting Selected
 * blocks further selection and stops the hover idle loop that Update manages each frame.
 */
using Coffee.UIExtensions;
using Syvovan.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BanPickSlot : ChampionInfoSlot
{
    /// <summary>
    /// Assigned in Init and used by OnSelect, so Init must run before the slot can be selected.
    /// </summary>
    private BanPickView View;
    public UILayoutConfig Layout;
    public GameObject Ban;
    public GameObject BluePick;
    public GameObject RedPick;
    public GameObject BanFront;
    public GameObject BluePickFront;
    public GameObject RedPickFront;
    public GameObject Panel;
    public GameObject BanAnim;
    public GameObject BluePickAnim;
    public GameObject RedPickAnim;
    public Text Picked;
    public Image Hover;
    public Material BlueHover;
    public Material RedHover;
    public GameObject PickIndicator;
    public GameObject BanIndicator;
    public GameObject RequestHover;
    public I18nLabel RequestType;
    public I18nLabel RequestName;

    /// <summary>
    /// Becomes true once the slot is banned or picked. OnSelect then ignores the slot, and Update
    /// keeps the idle loop off.
    /// </summary>
    public bool Selected;

    /// <summary>
    /// Holds the running idle coroutine, or null when none is running, so Update starts the loop
    /// only once and can stop it.
    /// </summary>
    IEnumerator IdleRoutine;


    public void Init(BanPickView banpick, EntityViewInfo view, TeamType type)
    {
        Info = view;

        if (type == TeamType.Blue)
            Hover.material = BlueHover;
        else
            Hover.material = RedHover;

        // Searches the handler's events for a pick-bonus event and a ban event that name this
        // champion.
        var pickRequest = banpick.Handler.Events.Find((e) => 
        {            
            return e is GamePickBonusEvent && (e as GamePickBonusEvent).Champ == view.Name; 
        }) as GamePickBonusEvent;

        var banRequest = banpick.Handler.Events.Find((e) =>
        { 
            return e is GameBanEvent && (e as GameBanEvent).Champ == view.Name; 
        }) as GameBanEvent;

        PickIndicator.SetActive(pickRequest != null);
        if (pickRequest != null)
        {
            RequestType.text = "match.request.pick";
            RequestName.text = pickRequest.Target.Name;
        }       

        // RequestType and RequestName are shared, so when both requests exist the ban text
        // overwrites the pick text.
        BanIndicator.SetActive(banRequest != null);
        if (banRequest != null)
        {
            RequestType.text = "match.request.ban";
            RequestName.text = banRequest.Target.Name;
        }

        Ban.SetActive(false);
        Selected = false;
        Panel.SetActive(true);
        Picked.gameObject.SetActive(false);
        BanAnim.GetComponent<SlotAnim>().Init();
        BluePickAnim.GetComponent<SlotAnim>().Init();
        RedPickAnim.GetComponent<SlotAnim>().Init();
        BluePick.SetActive(false);
        RedPick.SetActive(false);
        BluePickFront.SetActive(false);
        RedPickFront.SetActive(false);
        BanFront.SetActive(false);
        GetComponent<Selectable>().interactable = true;
        View = banpick;

        // Clears grayscale left over from an earlier ban before the base setup runs and the face
        // sprite is reset.
        Face.GetComponent<UIEffect>().effectMode = EffectMode.None;
        Init(view);
        SetFace(Info.Face);
    }

    public IEnumerator BanRoutine()
    {
        Selected = true;
        BanAnim.SetActive(true);
        BanAnim.GetComponent<SlotAnim>().OffAll();
        // The ban animation is reset and held for a quarter second before it plays.
        yield return new WaitForSeconds(0.25F);

        BanAnim.GetComponent<SlotAnim>().Run(0.3F);
        // The current name colour is captured so the fade runs from it to Disabled while grayscale
        // rises from 0 to 1 over 0.3 seconds.
        Color startColor = Name.color;

        Face.GetComponent<UIEffect>().effectMode = EffectMode.Grayscale;
        Face.GetComponent<UIEffect>().effectFactor = 0;
        Color banColor = Layout.GetColor("Disabled");

        yield return UIAnimations.Ease(0, 1, EasingFunction.Ease.EaseInOutQuint, 0.3F, (ratio) =>
        {
            Name.color = Color.Lerp(startColor, banColor, ratio);
            Face.GetComponent<UIEffect>().effectFactor = ratio;
        });
        yield return new WaitForSeconds(0.05F);
        BanAnim.SetActive(false);
        // Ends in the same static state that BanSlot gives without animation.
        BanSlot();
    }

    public IEnumerator BluePickRoutine(int order)
    {
        yield return PickRoutine(BluePickAnim, order);
        BluePickSlot(order);
    }

    public IEnumerator RedPickRoutine(int order)
    {
        yield return PickRoutine(RedPickAnim, order);
        RedPickSlot(order);
    }

    private IEnumerator PickRoutine(GameObject anim, int order)
    {
        Selected = true;
        // The attack sprite sequence lasts 0.08 seconds per frame and runs alongside the panel and
        // name animations.
        float wait = 0.08F * Info.BaseAttack.Count;
        StartCoroutine(RunBaseAttack(0.08F));

        Panel.SetActive(false);

        Picked.text = string.Format("{0}", order);

        anim.SetActive(true);
        anim.GetComponent<SlotAnim>().OffAll();
        anim.GetComponent<SlotAnim>().RunPanel(0.4F);
        yield return new WaitForSeconds(0.4F);

        anim.GetComponent<SlotAnim>().RunName(0.2F);
        yield return new WaitForSeconds(0.2F);

        // The panel and name steps take 0.6 seconds. If the attack sprites run longer, for example
        // 10 frames for 0.8 seconds, the routine waits the extra 0.2 so the caller's pick state
        // appears after the attack ends.
        if (wait > 0.6F)
            yield return new WaitForSeconds(wait - 0.6F);
    }

    public override void OnSelect()
    {
        if (Selected)
            return;

        // Reports the selection to the view under the local player's index.
        View.Select(NetworkHandler.PlayerIndex, this);
    }

    public void BanSlot()
    {
        Ban.SetActive(true);
        BanFront.SetActive(true);        
        Face.GetComponent<UIEffect>().effectMode = EffectMode.Grayscale;
        Face.GetComponent<UIEffect>().effectFactor = 1;
        Name.color = Layout.GetColor("Disabled");
        Selected = true;
    }

    public void BluePickSlot(int order)
    {
        BluePick.SetActive(true);
        BluePickFront.SetActive(true);
        Picked.gameObject.SetActive(true);
        Selected = true;
        Picked.text = string.Format("{0}", order);
    }

    public void RedPickSlot(int order)
    {
        RedPick.SetActive(true);
        RedPickFront.SetActive(true);
        Picked.gameObject.SetActive(true);
        Selected = true;
        Picked.text = string.Format("{0}", order);
    }

    /// <summary>
    /// SetNativeSize resizes the image to each new sprite. Only Werewolf gets a fixed offset here;
    /// every other champion keeps its current position.
    /// </summary>
    void SetFace(Sprite sprite)
    {
        Face.sprite = sprite;
        Face.SetNativeSize();
        if (Info.Name == "Werewolf")
            Face.GetComponent<RectTransform>().anchoredPosition = new Vector2(-5.0F, -14F);
    }

    IEnumerator RunBaseAttack(float perFrame)
    {
        var sprites = Info.BaseAttack;
        if (sprites.Count == 0)
            yield break;

        foreach (var sprite in sprites)
        {
            SetFace(sprite);
            yield return new WaitForSeconds(perFrame);
        }

        // Restores the resting face after the last attack frame.
        SetFace(Info.Face);
    }

    IEnumerator RunIdle(float first, float perFrame)
    {
        var sprites = Info.Idle;
        if (sprites.Count == 0)
            yield break;
        
        // Loops until Update stops it. The first sprite of each pass is held for first seconds and
        // the rest for perFrame seconds, which Update sets to 0.18 and 0.14.
        while(true)
        {            
            bool f = false;
            foreach (var sprite in sprites)
            {
                SetFace(sprite);

                if (f)
                    yield return new WaitForSeconds(perFrame);
                else 
                {
                    yield return new WaitForSeconds(first);
                    f = true;
                }
            }
        }
    }

    public void Update()
    {
        // Request details show only while the slot is hovered and a pick or ban indicator is
        // active.
        if (PickIndicator.activeSelf || BanIndicator.activeSelf)
            RequestHover.SetActive(GetComponent<UIElement>().State == UIState.Hover);

        // Leaving hover or becoming selected stops the idle loop and puts back the resting face.
        if (GetComponent<UIElement>().State != UIState.Hover || Selected)
        {
            if (IdleRoutine != null)
            {
                StopCoroutine(IdleRoutine);
                IdleRoutine = null;
                SetFace(Info.Face);
            }
            return;
        }

        // Starts the idle loop once per hover rather than on every frame.
        if (IdleRoutine == null)
        {
            IdleRoutine = RunIdle(0.18F, 0.14F);
            StartCoroutine(IdleRoutine);
        }
    }
}
