/*
 * Steps the resolution through ResolutionManager and shows the current one, such as 1920x1080,
 * refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResolutionOption : MonoBehaviour
{
    public Text NowOption;

    public void Left()
    {
        ResolutionManager.Instance.ToSmall();
    }
    public void Right()
    {
        ResolutionManager.Instance.ToLarge();
    }

    void Update()
    {
        Vector2Int nowRes = ResolutionManager.Instance.Current;
        NowOption.text = $"{nowRes.x}x{nowRes.y}";
    }
}
