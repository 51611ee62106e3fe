/*
 * Shows one champion's face, localized name and experience value in a slot. The Init overloads
 * chain into each other: the athlete-based one hides or shows the value and passes name and value
 * on. The name-and-value one writes the text and the name key, then calls Init(name) to store
 * Champ and load the face sprite. SetPick redraws the current Champ with a picked bonus, so it
 * needs Init to have run first.
 */
using Syvovan.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Ver2 {
    public class MemberChampSlot : MonoBehaviour {
        public Config Config;
        public UILayoutConfig LayoutConfig;
        public Image Face;
        public Text Exp;
        public GameObject Pick;
        public I18nLabel Name;
        public string Champ;

        public void SetPick(bool isPick, int value) {
            Pick.SetActive(isPick);
            // A picked champion shows five more than the value given, so 12 shows "17", and its
            // number takes the highlight color.
            Init(Champ, isPick ? $"{value + 5}" : $"{value}");
            if (isPick) {
                Exp.GetComponent<Text>().color = LayoutConfig.GetColor("MainSelectedYellow");
            } else {
                Exp.GetComponent<Text>().color = LayoutConfig.GetColor("White");
            }
        }

        public virtual void Init(Athlete athlete, ChampionExp exp, bool useValue = true) {
            Exp.gameObject.SetActive(useValue);
            Init(exp.Name, exp.ToString());
        }

        public void Init(string name) {
            Champ = name;
            // The face sprite comes from the SpriteRenderer on the champion's view prefab in
            // Config.
            Face.sprite = Config.GetEntityViewInfo(name).ViewPrefab.GetComponent<SpriteRenderer>().sprite;
        }

        public void Init(string name, string value) {
            // When the Exp component is a localized label, the value fills its "value" parameter.
            // Otherwise it is written as plain text.
            if (Exp is I18nLabel label) {
                label.SetBuildParam(
                    new() {
                        {"value", value.ToString() }
                    }
                );
            } else {
                Exp.text = value;
            }
            if (Name) {
                // The name becomes a localization key, "champion." followed by the lower-case
                // champion name.
                Name.text = $"champion.{name.ToEnLower()}";
            }
            Init(name);
        }
    }
}
