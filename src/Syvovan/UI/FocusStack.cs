/*
 * Keeps a stack of CanvasGroups so that only the top one is interactable, and remembers the
 * selected object at each push. Push disables the current top, can activate the new group and play
 * its FocusEffect, records the current selection and sends OnCanvasGroupFocused. Pop, unless
 * locked, unfocuses the top and can play OffEffect or deactivate it, then removes it. It then
 * re-enables the new top, restores pad focus and sends OnCanvasGroupRefocused. A single instance
 * set in Awake backs all static calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Syvovan.UI
{
    public class FocusEffect : MonoBehaviour
    {
        public virtual void OnEffect() { }
        public virtual void OffEffect() { }
    }

    public class FocusStack : MonoBehaviour
    {
        private static FocusStack Instance;

        public List<CanvasGroup> Groups = new();
        readonly List<GameObject> Focus = new();

        private bool Locked;

        /// <summary>
        /// Unlike the other static members, Top returns null when there is no instance or the stack
        /// is empty.
        /// </summary>
        public static CanvasGroup Top
        {
            get
            {
                if (!Instance)
                    return null;
                if (Instance.Groups.Count == 0)
                    return null;
                return Instance.Groups[Instance.Groups.Count - 1];
            }
        }

        /// <summary>
        /// While locked, Pop returns false and leaves the stack unchanged; Push is not blocked.
        /// </summary>
        public static void Lock() => Instance.Locked = true;
        public static void Unlock() => Instance.Locked = false;

        /// <summary>
        /// The group just below the top, which regains focus after the next Pop; null with fewer
        /// than two groups.
        /// </summary>
        public static CanvasGroup Context
        {
            get
            {
                if (Instance.Groups.Count <= 1)
                    return null;
                return Instance.Groups[Instance.Groups.Count - 2];
            }
        }

        void Awake()
        {
            Instance = this;
        }

        public static bool Contains(CanvasGroup group)
        {
            return Instance.Groups.Contains(group);
        }

        public static void Push(CanvasGroup group, bool activeObject = false)
        {
            if (Instance.Groups.Count > 0)
                Instance.Groups[Instance.Groups.Count - 1].interactable = false;
            if (activeObject)
            {
                group.gameObject.SetActive(true);
                var fe = group.GetComponent<FocusEffect>();
                if (fe)
                    fe.OnEffect();
            }
            group.interactable = true;
            // Focus runs parallel to Groups: entry k is the selection that was current just before
            // group k was pushed.
            Instance.Focus.Add(EventSystem.current.currentSelectedGameObject);
            Instance.Groups.Add(group);
            group.SendMessage("OnCanvasGroupFocused", SendMessageOptions.DontRequireReceiver);
        }

        public static bool Pop(bool inactiveObject = false)
        {
            if (Instance.Locked)
                return false;
            if (Instance.Groups.Count == 0)
                return false;
            Instance.Groups[Instance.Groups.Count - 1].interactable = false;
            // BroadcastMessage also reaches child objects, while the focus and refocus messages go
            // only to the group's own object.
            Instance.Groups[Instance.Groups.Count - 1].BroadcastMessage("OnCanvasGroupUnfocused", SendMessageOptions.DontRequireReceiver);
            if (inactiveObject)
            {
                // A FocusEffect takes over hiding, so the object is deactivated directly only when
                // it has none.
                var fe = Instance.Groups[Instance.Groups.Count - 1].gameObject.GetComponent<FocusEffect>();
                if (fe)
                    fe.OffEffect();
                else
                    Instance.Groups[Instance.Groups.Count - 1].gameObject.SetActive(false);
            }
            Instance.Groups.RemoveAt(Instance.Groups.Count - 1);
            if (Instance.Groups.Count > 0)
            {
                Instance.Groups[Instance.Groups.Count - 1].interactable = true;
                if (InputHandler.IsPad)
                    InputHandler.Focused = Instance.Focus[Instance.Focus.Count - 1];
                Instance.Groups[Instance.Groups.Count - 1].SendMessage("OnCanvasGroupRefocused", SendMessageOptions.DontRequireReceiver);
            }
            Instance.Focus.RemoveAt(Instance.Focus.Count - 1);
            return true;
        }
    }
}
