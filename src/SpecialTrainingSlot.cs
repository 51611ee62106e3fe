/*
 * A list slot keeps its owning SpecialTrainingSelect and an index pair from Init. It shows or
 * hides its focus visuals and passes that pair back to the owner when selected.
 */
using UnityEngine;
using Syvovan.UI;

public class SpecialTrainingSlot : MonoBehaviour
{
	public UIHover Button;
	public GameObject Background;

	private SpecialTrainingSelect UI;
	private int Idx;
	private int Sub;

	public void SetFocus(bool isFocus)
	{
		Button.Focused = isFocus;
		if (Background)
			Background.SetActive(isFocus);
	}

	public void Init(SpecialTrainingSelect ui, int idx, int sub = 0)
	{
		UI = ui;
		Idx = idx;
		Sub = sub;
	}

	public void Select()
	{
		UI.Select(Idx, Sub);
	}
}
