/*
 * Hides itself while a networked game is active; a click saves the global store and shows a
 * confirmation modal.
 */
using UnityEngine;
using UnityEngine.UI;

using Syvovan.UI;

public class SaveButton : MonoBehaviour
{
    private void Update()
    {
        gameObject.SetActive(!NetworkHandler.Instance.State.IsInGame());
    }

    public void Click()
    {
        Store.Global.SaveFile();
        Modal.Init("save.saved", null, "common.close");
    }
}
