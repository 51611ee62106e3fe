/*
 * Runs the player's slot-swapping step. Init resets the selection and sends the server a swap-step
 * packet. Select pairs two clicks into a swap, B cancels, and LateUpdate draws the swap line for
 * the player's team.
 */
using Syvovan.UI;
using UnityEngine;

public class SwapHandler : MonoBehaviour
{
    public InputHandler Input;
    public SwapLine BlueSwap;
    public SwapLine RedSwap;
    
    public MatchAthleteSlot Selected;
    public MatchAthleteSlot Hovered;

    TeamType Team;

    void Start()
    {
        Input.BindButton(ButtonType.B, 0, Cancel);
    }

    public void Init(TeamType team)
    {
        Selected = null;
        Hovered = null;
        Team = team;
        
        // 스왑 시작 패킷
        NetworkHandler.Instance.SendToServer(new MatchFlowProcessPacket 
        { 
            Step = (MatchFlowStep.Swap, 0) 
        });
    }

    public void Hover(MatchAthleteSlot slot)
    {
        Hovered = slot;
    }

    public void Select(MatchAthleteSlot slot)
    {
        // The first click marks a slot; the second swaps it with the clicked slot and clears the
        // selection.
        if (Selected == null)
        {
            slot.Select();
            Selected = slot;
        }
        else
        {
            Selected.Swap(slot);
            Selected.Deselect();
            Selected = null;
        }
    }

    public void Cancel()
    {
        if (Selected) Selected.Deselect();
        Selected = null;
    }

    public void LateUpdate()
    {
        var line = BlueSwap;
        if (Team == TeamType.Red)
            line = RedSwap;
            
        // A hovered slot that UIHover no longer reports as Hover is dropped before rendering.
        if (Hovered != null && Hovered.GetComponent<UIElement>().State != UIState.Hover)
            Hovered = null;
        line.Render(Selected, Hovered);
    }
}
