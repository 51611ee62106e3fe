using UnityEngine;
using UnityEngine.UI;

public class VampireView : MonoBehaviour
{
	public Text StackText;

    /// <summary>
    /// Shows an entity's bleed count. From 13 upward it hides the number and switches the ultimate
    /// icon and background to their ready look, which requires a MatchChampion on the same object.
    /// </summary>
    public void Init(GameView view, int id)
    {
        view.Subscribe<BleedCountEvent>(id, OnBleedCount);
	}

    private void OnBleedCount(BleedCountEvent context)
    {
        StackText.text = $"{context.Count}";

        // Once hidden, the count text is never shown again by this view.
        if (context.Count >= 13)
        {   
            StackText.gameObject.SetActive(false);
            GetComponent<MatchChampion>().UltIcon.GetComponent<Coffee.UIExtensions.UIEffect>().effectMode = Coffee.UIExtensions.EffectMode.None;
            GetComponent<MatchChampion>().UltBG.sprite = GetComponent<MatchChampion>().UltOn;
        }
    }
}
