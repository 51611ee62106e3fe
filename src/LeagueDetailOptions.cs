/*
 * Base for the rows of the league detail popup. Start collects the row's buttons, wires each click
 * to Select with its index, and selects DefaultOption. Select highlights the chosen button and
 * hands the index to OnSelect, which subclasses use to write into the panel's settings. Each
 * frame, Update shows the button container only to the host of a new game and the guest view
 * otherwise, and it refreshes the guest label. For the host it also puts the hovered button's
 * description into the panel. The X button restores DefaultOption.
 */
using Syvovan.UI;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LeagueDetailOptions : MonoBehaviour
{
    public LeagueDetail Panel;

    /// <summary>
    /// Host의 옵션을 선택할 수 있도록 출력될 버튼들의 부모 오브젝트
    /// </summary>
    public Transform Container;

    /// <summary>
    /// Guest가 보는 Host의 옵션
    /// </summary>
    public GameObject Guest;

    /// <summary>
    /// 처음 표시할 기본 값 (0부터 ~)
    /// </summary>
    public int DefaultOption;

    protected Button[] Buttons;
    public InputHandler Input;

    protected int Selected;

    protected virtual void Start()
    {
        Input.BindButton(ButtonType.X, 0, () => ResetValue());

        Buttons = Container.GetComponentsInChildren<Button>();
        Init();

        for (int i = 0; i < Buttons.Length; i++)
        {
            // Each lambda needs its own copy of the index; capturing i would give every button the
            // final loop value.
            int idx = i;
            Buttons[i].onClick.AddListener(() => Select(idx));
            OnInit(i, Buttons[i].gameObject);
        }

        // The default is the host's first choice in a new game; a guest and a saved league keep the
        // settings they were given (the host's, the save's).
        if (Container.gameObject.activeSelf)
        {
            Select(DefaultOption);
        }
    }

    void OnEnable()
    {
        // On the first enable this runs before Start, while Buttons is still null, so Update
        // returns at its guard; later enables refresh visibility at once.
        Update();
    }

    public virtual void ResetValue()
    {
        Select(DefaultOption);
    }

    protected virtual void Select(int idx)
    {
        Selected = idx;

        for (int i = 0; i < Buttons.Length; i++)
        {
            // Only the button whose position equals idx is highlighted, so an index past the last
            // button highlights none.
            Buttons[i].GetComponent<UIHover>().Focused = (i == idx);
        }

        OnSelect(idx);
    }

    protected virtual void Update()
    {
        if (Buttons == null)
        {
            return;
        }

        Container.gameObject.SetActive(NetworkHandler.Instance.IsLobbyOwner && NetworkHandler.Instance.NowLobby.GetData("IsNewGame") != "False");
        Guest.SetActive(!NetworkHandler.Instance.IsLobbyOwner || NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False");

        InitGuest();

        if (NetworkHandler.Instance.IsLobbyOwner)
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                if (Buttons[i].GetComponent<UIHover>().IsHover)
                {
                    Panel.Desc.text = OnHover(i);
                }
            }
        }
    }

    public virtual void InitGuestDesc()
    {
    }

    protected virtual void Init()
    {
        Container.gameObject.SetActive(NetworkHandler.Instance.IsLobbyOwner && NetworkHandler.Instance.NowLobby.GetData("IsNewGame") != "False");
        Guest.SetActive(!NetworkHandler.Instance.IsLobbyOwner || NetworkHandler.Instance.NowLobby.GetData("IsNewGame") == "False");
    }

    protected virtual string OnHover(int idx)
    {
        return "";
    }

    protected virtual void OnInit(int idx, GameObject button)
    {
    }

    protected virtual void OnSelect(int idx)
    {
    }

    protected virtual void InitGuest()
    {
    }
}
