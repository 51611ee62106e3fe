/*
 * A floating name label that follows an athlete's transform on screen. Init binds it and sets the
 * text and coach colour; each Update then places it just below the athlete, hides it while the
 * athlete is inactive, and destroys it once the athlete is gone.
 */
using UnityEngine;

using UnityEngine.UI;

namespace Ver2
{
    public class LockerRoomName : MonoBehaviour
    {
        public Syvovan.UI.UILayoutConfig Layout;
        private Transform Member;

        public void Init(Transform athlete, string name, bool isCoach)
        {
            Member = athlete;
            // As the first sibling it is drawn before the other children of its parent.
            GetComponent<RectTransform>().SetAsFirstSibling();
            GetComponent<Text>().text = name;
            if (isCoach)
            {
                GetComponent<Text>().color = Layout.GetColor("MainSelectedYellow");
            }
        }

        public void Update()
        {
            if (!Member)
            {
                Destroy(gameObject);
                return;
            }

            GetComponent<Text>().enabled = Member.gameObject.activeSelf;

            RectTransform CanvasRect = GameObject.FindGameObjectWithTag("Canvas").GetComponent<RectTransform>();
            Vector3 worldPos = new Vector3(Member.position.x, Member.position.y);
            // Shifts the label 15 world units below the athlete.
            worldPos.y -= 15;
            Vector2 viewPortPos = Camera.main.WorldToViewportPoint(worldPos);
            // Maps viewport 0–1 onto a canvas-centred position. Example: viewport (0.5, 0.5) on a
            // 1920×1080 canvas gives (0, 0), and (1, 1) gives (960, 540).
            Vector2 proportionalPos = new Vector2((viewPortPos.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f), (viewPortPos.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f));
            GetComponent<RectTransform>().anchoredPosition = proportionalPos;
        }
    }
}
