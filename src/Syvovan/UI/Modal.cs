using System.Collections.Generic;
using UnityEngine;

namespace Syvovan.UI
{
    /// <summary>
    /// The scene's message dialog. It pushes itself onto the FocusStack when shown; the close
    /// button and No pop it, while a Yes callback pops it itself.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class Modal : MonoBehaviour
    {
        static Modal Instance;

        public I18nLabel Text;
        public I18nLabel YesLabel;
        public I18nLabel NoLabel;
        public GameObject NoButton;

        System.Action OnYes;
        System.Action OnNo;
        // With one button the dialog closes itself before its callback runs.
        bool Single;

        void Awake()
        {
            Instance = this;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A message with one button that closes it, then calls onClose.
        /// </summary>
        public static void Init(string key, Dictionary<string, string> param = null, string closeKey = "common.close", System.Action onClose = null)
        {
            Instance.Show(key, param, closeKey, null, null);
            Instance.Single = true;
            Instance.OnYes = onClose;
            Instance.OnNo = null;
        }

        /// <summary>
        /// A question with Yes and No; onYes must pop the dialog (FocusStack.Pop(true)), No pops it
        /// and calls onNo.
        /// </summary>
        public static void Init(System.Action onYes, string key, Dictionary<string, string> param, string yesKey, Dictionary<string, string> yesParam, string noKey, System.Action onNo = null)
        {
            Instance.Show(key, param, yesKey, yesParam, noKey);
            Instance.Single = false;
            Instance.OnYes = onYes;
            Instance.OnNo = onNo;
        }

        void Show(string key, Dictionary<string, string> param, string yesKey, Dictionary<string, string> yesParam, string noKey)
        {
            Text.text = key;
            Text.SetBuildParam(param ?? new());
            YesLabel.text = yesKey;
            YesLabel.SetBuildParam(yesParam ?? new());
            NoButton.SetActive(noKey != null);
            if (noKey != null)
                NoLabel.text = noKey;
            FocusStack.Push(GetComponent<CanvasGroup>(), true);
        }

        public void Yes()
        {
            var yes = OnYes;
            OnYes = null;
            if (Single)
                FocusStack.Pop(true);
            yes?.Invoke();
        }

        public void No()
        {
            var no = OnNo;
            OnNo = null;
            FocusStack.Pop(true);
            no?.Invoke();
        }
    }
}
