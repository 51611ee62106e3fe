/*
 * Keeps a name label pinned just under a gaming-house athlete on screen, and hides it once the
 * athlete's sprite is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ver2
{
    public class MemberName : MonoBehaviour
    {
        Transform Member;

        public void Init(GamingHouseAthlete athlete, string name)
        {
            Member = athlete.transform;
            // The first sibling draws before the other children, so the label sits behind them.
            GetComponent<RectTransform>().SetAsFirstSibling();
            GetComponent<Text>().text = name;
        }

        public void Update()
        {
            // Once the object is inactive its Update no longer runs, so the label stays hidden.
            if (!Member.GetComponent<SpriteRenderer>().enabled)
            {
                gameObject.SetActive(false);
                return;
            }
            var canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<RectTransform>();
            var target = new Vector3(Member.position.x, Member.position.y);
            target.y -= 15;
            var screenPos = Camera.main.WorldToViewportPoint(target);
            // Converts viewport 0..1 into canvas coordinates centered at 0; on a 1920x1080 canvas,
            // viewport (0.75, 0.25) maps to (480, -270).
            var value = new Vector2(screenPos.x * canvas.sizeDelta.x - canvas.sizeDelta.x * 0.5f, screenPos.y * canvas.sizeDelta.y - canvas.sizeDelta.y * 0.5f);
            GetComponent<RectTransform>().anchoredPosition = value;
        }
    }
}
