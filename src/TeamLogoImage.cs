using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a team logo: a built-in symbol by index, or a given (custom) sprite.
/// </summary>
[RequireComponent(typeof(Image))]
public class TeamLogoImage : MonoBehaviour
{
    public TeamLogoConfig Config;

    public void Init(int symbol)
    {
        Init(Config.Symbol[symbol]);
    }

    public void Init(Sprite logo)
    {
        GetComponent<Image>().sprite = logo;
    }
}
