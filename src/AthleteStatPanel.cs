/*
 * Shows one athlete's ranking per champion. Init resets scrolling, pushes this panel's canvas
 * group onto the focus stack, rebuilds the list with one row per ranked stat and selects the close
 * button. The right-navigation axis only records a vector, and Update turns it into list scrolling
 * every frame. Close pops focus and hides the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Syvovan.UI;

public class AthleteStatPanel : AthleteStatSlot
{
    public InputHandler Input;
    public GameConfig GameConfig;
    public ListView ChampionRank;
    public GameObject ChampionRankPrefab;
    public GameObject CloseButton;

    /// <summary>
    /// Latest right-navigation vector, kept between input events so Update keeps scrolling while
    /// the stick stays tilted.
    /// </summary>
    private Vector2 NavDir;

    public void Start()
    {
        Input.BindAxis(AxisType.RNav, 0, OnRNav);
    }

    void OnRNav(InputValue value)
    {
        var nav = value.Get<Vector2>();
        NavDir = nav;
    }

    private void Update()
    {
        // Uses a 0.5 dead zone in each direction; because this runs every frame, MoveDown or
        // MoveUp is called once per frame while the stick is held.
        if (NavDir.y < -0.5f)
        {
            ChampionRank.MoveDown();
        }

        if (NavDir.y > 0.5f)
        {
            ChampionRank.MoveUp();
        }
    }

    public override void Init(Athlete athlete)
    {
        base.Init(athlete);
        // Cleared so a vector left over from the last time the panel was open does not start
        // scrolling.
        NavDir = Vector2.zero;

        FocusStack.Push(GetComponent<CanvasGroup>(), true);

        var ranks = GameStat.GetChampionRanks(GameConfig, athlete);
        ChampionRank.Clear();
        // Ranks are 1-based and follow the order GetChampionRanks returns.
        var rank = 1;
        foreach (var stat in ranks)
        {
            var slot = ChampionRank.AddObject(ChampionRankPrefab);
            slot.GetComponent<ChampStatSlot>().Init(rank, stat);
            rank++;
        }

        EventSystem.current.SetSelectedGameObject(CloseButton);
    }

    public void Close()
    {
        FocusStack.Pop(false);
        gameObject.SetActive(false);
    }
}
