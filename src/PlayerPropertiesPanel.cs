/*
 * Toggles backgroundPanel on each click and tints viewAllBoxesButton to match: light grey while
 * open, the button's starting colour while closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPropertiesPanel : MonoBehaviour
{
    public Button viewAllBoxesButton;
    public GameObject backgroundPanel;

    Color unselectedColor;
    Color selectedColor = new Color(.8f, .8f, .8f);

    void Awake()
    {
        // Disable restores this colour, so it must be read before Enable can change it below.
        unselectedColor = viewAllBoxesButton.GetComponent<Image>().color;

        if (backgroundPanel.activeSelf) {
            Enable();
        } else {
            Disable();
        }
    }

    void Enable() {
        viewAllBoxesButton.GetComponent<Image>().color = selectedColor;
        backgroundPanel.SetActive(true);
    }

    void Disable() {
        viewAllBoxesButton.GetComponent<Image>().color = unselectedColor;
        backgroundPanel.SetActive(false);
    }

    public void OnClicked() {
        if (backgroundPanel.activeSelf) {
            Disable();
        } else {
            Enable();
        }
    }
}
