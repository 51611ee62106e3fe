/*
 * Copies Chat's current title and revealed text into UI Text every frame, and shows choice buttons
 * when Chat asks for them. OpenChoice uses the big or the small set, labels one button per
 * ChoiceInfo and selects the first button after two frames. A button's Choice hands its index back
 * to Chat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChatViewer : MonoBehaviour {
    public Text TitleText;

    public Text ChatText;

    public GameObject SmallChoiceBase;
    public List<GameObject> SmallChoices;

    public GameObject BigChoiceBase;
    public List<GameObject> BigChoices;

    void Update() {
        if (TitleText) TitleText.text = Chat.NowTitle;
        ChatText.text = Chat.PlayingMessage;
    }

    public void OpenChoice(bool isBig, ChoiceInfo[] choiceInfos) {
        var baseObj = isBig ? BigChoiceBase : SmallChoiceBase;
        var choices = isBig ? BigChoices : SmallChoices;

        baseObj.SetActive(true);

        foreach (var c in choices) {
            c.SetActive(false);
        }

        // The chosen list needs at least as many buttons as choiceInfos, each with a child named
        // Text.
        for (var i = 0; i < choiceInfos.Length; i++) {
            choices[i].SetActive(true);
            choices[i].transform.Find("Text").GetComponent<Text>().text = choiceInfos[i].Name;
        }

        StartCoroutine(ChoiceRoutine(choices[0]));
    }

    IEnumerator ChoiceRoutine(GameObject selected) {
        yield return null;
        yield return null;
        EventSystem.current.SetSelectedGameObject(selected);
    }

    public void Choice(int idx) {
        Chat.Choice(idx);
    }
}
