/*
 * Counts StackEvents for one entity and shows the total; each event adds one whatever it contains.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StackView : MonoBehaviour
{
	public Text StackText;

    int Stack;

    public void Init(GameView view, int id)
    {
        view.Subscribe<StackEvent>(id, OnStack);
    }

    private void OnStack(StackEvent context)
    {
		Stack++;
        StackText.text = $"{Stack}";
    }
}
