/*
 * Name tag that shows a player's coach name, team name and Steam name on three lines and follows a
 * coach transform from 50 units below it. The local player's tag takes its colour from the layout
 * config.
 */
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;

public class WaitingRoomName : MonoBehaviour
{
    public UILayoutConfig Layout;
    public Transform Member;
    public void Init(Transform member, int index)
    {
        Member = member;
        string steamName = Store.Global.Get<TeamInfo>(index).SteamName;
        string name = Store.Global.Get<TeamInfo>(index).Name;
        string coachName = Store.Global.Get<TodayData>(index).CoachName;
        // Coach name first, then the team name in brackets, then the Steam name.
        GetComponent<Text>().text = $"{coachName}\n[{name}]\n{steamName}";
        if (index == NetworkHandler.PlayerIndex)
        {
            GetComponent<Text>().color = Layout.GetColor("MainSelectedYellow");
        }
    }

    public void LateUpdate()
    {
        RectTransform canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<RectTransform>();
        Vector3 delta = new Vector3(Member.position.x, Member.position.y);
        // Puts the tag below the coach, then maps viewport coordinates to a canvas position
        // measured from the centre, the same way the chat bubble does.
        delta.y -= 50;
        Vector2 point = Camera.main.WorldToViewportPoint(delta);
        Vector2 pos = new Vector2(point.x * canvas.sizeDelta.x - canvas.sizeDelta.x * 0.5f,
            point.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f);
        GetComponent<RectTransform>().anchoredPosition = pos;
    }
}
