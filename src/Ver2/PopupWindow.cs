using Syvovan.UI;
using UnityEngine;

namespace Ver2 {
    [RequireComponent(typeof(CanvasGroup))]
    public class PopupWindow : MonoBehaviour {
        public void Open() {
            OpenInternal();
            // Shown again on every open, since Close hides it (Pop(true)).
            FocusStack.Push(GetComponent<CanvasGroup>(), true);

            OpenAfter();
        }

        // Window를 열 때 콘텐츠에 대한 초기화가 필요하면 정의한다.
        protected virtual void OpenInternal() { }

        // Window를 열고, Stack에 Push하는 등의 처리가 끝난 다음에 해야할 동작을 정의한다.
        protected virtual void OpenAfter() { }

        protected virtual void CloseAfter() { }

        /// <summary>
        /// Pops with true, unlike the news confirm paths, which pop with false.
        /// </summary>
        public virtual void Close() {
            FocusStack.Pop(true);
            CloseAfter();
        }
    }
}
