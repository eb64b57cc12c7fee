/*
 * Shows timed text popups by cloning a hidden template, fading the copy in, holding it, fading it
 * out and then destroying it. Popups come in through the static Popup method, which Awake also
 * subscribes to NetworkedLocalUIEvents.SpawnPopupEvent and OnDestroy removes. Each call runs its
 * own coroutine on the single instance, so several popups can be on screen at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Pixelplacement;

public class PopupManager : MonoBehaviour
{
    static PopupManager instance;

    [SerializeField]
    GameObject defaultPopup;

    /// <summary>
    /// Opaque and alpha-zero versions of the template's background and text colours, read in Awake;
    /// the template's own colours are never changed.
    /// </summary>
    Color defaultPopupDefaultColor;
    Color defaultPopupInvisibleColor;
    Color defaultPopupTextDefaultColor;
    Color defaultPopupTextInvisibleColor;

    void Awake() {
        instance = this;

        NetworkedLocalUIEvents.SpawnPopupEvent += Popup;

        InitDefaultVars();
    }

    void OnDestroy() {
        NetworkedLocalUIEvents.SpawnPopupEvent -= Popup;
    }

    void InitDefaultVars() {
        defaultPopupDefaultColor = defaultPopup.GetComponent<Image>().color;
        defaultPopupTextDefaultColor = defaultPopup.GetComponentInChildren<TMP_Text>().color;
        Color eDefaultColor = defaultPopupDefaultColor;
        defaultPopupInvisibleColor = new Color(eDefaultColor.r, eDefaultColor.g, eDefaultColor.b, 0f);
        Color tDefaultColor = defaultPopupTextDefaultColor;
        defaultPopupTextInvisibleColor = new Color(tDefaultColor.r, tDefaultColor.g, tDefaultColor.b, 0f);
    }

    public static void Popup(string txt, float length) {
        instance.StartCoroutine(instance.WaitForPopupEndEnumerator(txt, length));
    }

    IEnumerator WaitForPopupEndEnumerator(string txt, float totalLength) {
        GameObject newGo = Instantiate(instance.defaultPopup, instance.defaultPopup.transform.parent);

        newGo.GetComponent<Image>().color = instance.defaultPopupInvisibleColor;
        newGo.GetComponentInChildren<TMP_Text>().color = instance.defaultPopupTextInvisibleColor;
        newGo.SetActive(true);
        newGo.GetComponentInChildren<TMP_Text>().text = txt;

        Tween.Value(instance.defaultPopupInvisibleColor, instance.defaultPopupDefaultColor, (Color newColor) => {
            newGo.GetComponent<Image>().color = newColor;
        }, .6f, 0);
        Tween.Value(instance.defaultPopupTextInvisibleColor, instance.defaultPopupTextDefaultColor, (Color newColor) => {
            newGo.GetComponentInChildren<TMP_Text>().color = newColor;
        }, .6f, 0);

        // The fade-in runs during this wait, so the fade-out ends at totalLength: for 3 seconds
        // the popup fades in until 0.6, holds until 2.4, fades out until 3.0 and is destroyed at
        // 3.02.
        yield return new WaitForSeconds(totalLength - .6f);

        Tween.Value(instance.defaultPopupDefaultColor, instance.defaultPopupInvisibleColor, (Color newColor) => {
            newGo.GetComponent<Image>().color = newColor;
        }, .6f, 0);
        Tween.Value(instance.defaultPopupTextDefaultColor, instance.defaultPopupTextInvisibleColor, (Color newColor) => {
            newGo.GetComponentInChildren<TMP_Text>().color = newColor;
        }, .6f, 0);

        Destroy(newGo, .62f);
    }
}
