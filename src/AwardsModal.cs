/*
 * Cancel pops the top of FocusStack, passing true.
 */
using Syvovan.UI;
using UnityEngine;

public class AwardsModal : MonoBehaviour {

    public void Cancel() {
        FocusStack.Pop(true);
    }
}
