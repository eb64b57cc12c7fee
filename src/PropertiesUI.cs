/*
 * Drives the local player's turn controls: the hold-to-charge roll bar, the end-turn and trade
 * buttons, and the property management toggle. Awake subscribes EnableRoll, EnableWaitForEndTurn
 * and EnablePropertyCardFromPropertySpot to NetworkedLocalUIEvents. The class answers through that
 * same type's Invoke methods for a charged roll, a forced roll and ending the turn. Card panels go
 * to the CardPanelManager on the same GameObject, which gets StartTurn when a spot is shown and
 * EndTurn when the turn ends. Update polls the roll bar each frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FishNet;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using FishNet.Connection;
using FishNet.Managing.Scened;
using TMPro;

public class PropertiesUI : MonoBehaviour
{
    [SerializeField]
    private Button toggleEnabledButton;

    public GameObject mainUiObject;
    public GameObject rollUiObject;
    public GameObject endTurnButtonObject;
    public GameObject tradeButtonObject;
    public GameObject defaultCardPanel;
    public GameObject colorCardPanel;
    public GameObject chancePanel;
    public GameObject railroadPanel;
    public GameObject utilityPanel;
    public GameObject communityChestPanel;

    List<GameObject> _cardPanelTemplates;

    RectTransform rollProgTransform;
    RectTransform rollProgBackgroundTransform;

    [SerializeField]
    float forcePerSecHeld = 200f;

    /// <summary>
    /// Roll strength built up while the button is held, in the same units as the bar width and
    /// capped at the background bar's width.
    /// </summary>
    float _rollButtonHeldForce;

    bool _rollButtonHeld;

    bool _isRolling;

    bool _isTurn;

    CardPanelManager cardPanelManager;

    int forceRollCounter = -1;
    /// <summary>
    /// forceRollCounter starts at -1 so that the first X press picks index 0.
    /// </summary>
    int[] forceRollArr = new int[] { 2, 4 };

    static PropertiesUI instance;

    public static bool _isTrading;

    bool _toggled;
    void Awake() {
        instance = this;

        NetworkedLocalUIEvents.EnableWaitForEndTurnEvent += EnableWaitForEndTurn;
        NetworkedLocalUIEvents.EnableRollEvent += EnableRoll;
        NetworkedLocalUIEvents.EnablePropertyCardFromPropertySpotEvent += EnablePropertyCardFromPropertySpot;

        // Needs a child named RollProgress under rollUiObject whose first child is the fill bar.
        rollProgBackgroundTransform = rollUiObject.transform.Find("RollProgress").gameObject.GetComponent<RectTransform>();
        rollProgTransform = rollProgBackgroundTransform.transform.GetChild(0).gameObject.GetComponent<RectTransform>();

        _cardPanelTemplates = new List<GameObject>() {
            colorCardPanel,
            chancePanel,
            railroadPanel,
            utilityPanel,
            communityChestPanel,
        };

        cardPanelManager = GetComponent<CardPanelManager>();
    }

    public void EnableRoll() {
        _isRolling = true;
        _isTurn = true;
        rollUiObject.SetActive(true);
        rollProgTransform.sizeDelta = new Vector2(0, rollProgTransform.sizeDelta.y);
    }
    void UpdateRollButton() {
        if (!_isRolling) {
            return;
        }
        if (_rollButtonHeld) {
            // Example with the default 200 per second and a 300-wide background: one second held
            // gives 200, and from 1.5 seconds on the value stays at 300.
            _rollButtonHeldForce = Mathf.Min(rollProgBackgroundTransform.sizeDelta.x, _rollButtonHeldForce + (forcePerSecHeld * Time.deltaTime));
            rollProgTransform.sizeDelta = new Vector2(_rollButtonHeldForce, rollProgTransform.sizeDelta.y);
        } else {

            // A release after any charge sends the force once and resets, so the roll fires on the
            // first frame the button is no longer held.
            if (_rollButtonHeldForce > 0) {
                _rollButtonHeld = false;
                _isRolling = false;
                NetworkedLocalUIEvents.InvokeHandleRollEvent(_rollButtonHeldForce);
                _rollButtonHeldForce = 0;
                rollUiObject.SetActive(false);
            } else if (Input.GetKeyDown(KeyCode.X)) {
                forceRollCounter++;
                if (forceRollCounter >= forceRollArr.Length) {
                    forceRollCounter = 0;
                }
                _rollButtonHeld = false;
                _isRolling = false;
                NetworkedLocalUIEvents.InvokeHandleForceRollEvent(forceRollArr[forceRollCounter]);
                _rollButtonHeldForce = 0;
                rollUiObject.SetActive(false);
            }
        }
    }

    public void SetRollMouseDown(bool toggle) {
        _rollButtonHeld = toggle;
    }

    void EnableWaitForEndTurn() {
        endTurnButtonObject.SetActive(true);
        tradeButtonObject.SetActive(true);
    }

    public void OnToggleButtonClicked() {
        _toggled = !_toggled;
        mainUiObject.SetActive(_toggled);
        string txt = "Enable Property Management UI";
        if (_toggled) {
            txt = "Disable Property Management UI";
        }
        toggleEnabledButton.GetComponentInChildren<TMP_Text>().text = txt;
    }

    public void EnablePropertyCardFromPropertySpot(int spot) {
        cardPanelManager.StartTurn(spot);
        _toggled = true;
        mainUiObject.SetActive(true);
        if (toggleEnabledButton != null) {
            toggleEnabledButton.gameObject.SetActive(true);
        }
    }

    public void OnEndTurnClicked() {
        // Ignored outside a turn and while _isTrading is set, so the turn cannot end at those
        // times.
        if (!_isTurn) {
            return;
        }
        if (_isTrading) {
            return;
        }
        _isTurn = false;
        cardPanelManager.EndTurn();
        endTurnButtonObject.SetActive(false);
        toggleEnabledButton.gameObject.SetActive(false);
        mainUiObject.SetActive(false);
        rollUiObject.SetActive(false);
        tradeButtonObject.SetActive(false);
        // The end-turn event fires only after all local turn UI has been hidden.
        NetworkedLocalUIEvents.InvokeHandleEndTurnEvent();
    }

    /// <summary>
    /// Hides only the main property UI; the roll, trade and end-turn objects keep their current
    /// state.
    /// </summary>
    public static void DisableForAuction() {
        instance.mainUiObject.SetActive(false);
    }

    void Update()
    {
        UpdateRollButton();
    }
}
