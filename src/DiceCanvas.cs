/*
 * Drives a hold-to-charge dice roll for the local player. While the pointer is held during this
 * player's turn, a progress bar grows toward the button's width. On release, the filled fraction
 * is sent to GameManager.RollDice. Update does nothing unless isTurn is true, and Enable sets it
 * only when the given turn id matches the bound player.
 */
using FishNet.Connection;
using FishNet.Object;
using UnityEngine;
using UnityEngine.UI;

public class DiceCanvas : MonoBehaviour
{
    [SerializeField] private Button rollButton;
    [SerializeField] private Image progressPanelMain;
    private Image progressPanelSecondary;
    /// <summary>
    /// Growth in width units per second while the pointer is held.
    /// </summary>
    private readonly float GROW_SPEED = 100;
    private readonly float SHRINK_SPEED = 500;

    private bool isPointerDown = false;
    private float defaultButtonWidth;
    private float currentProgressWidth;
    private Player player;

    public bool isTurn = false;

    public void InitDiceCanvas(Player _player)
    {
        this.player = _player;
    }

    private void Awake()
    {
        // The secondary bar is the main panel's first child; its width tracks the charge, capped
        // at the main panel's starting width.
        progressPanelSecondary = progressPanelMain.transform.GetChild(0).GetComponent<Image>();
        defaultButtonWidth = progressPanelMain.rectTransform.sizeDelta.x;
    }

    private void Update()
    {
        if (!isTurn) return;

        ProcessRollAnimation();
        progressPanelSecondary.rectTransform.sizeDelta = new Vector2(currentProgressWidth, progressPanelSecondary.rectTransform.sizeDelta.y);
    }

    private void ProcessRollAnimation()
    {
        if (isPointerDown)
        {
            // Grows by GROW_SPEED per second and is clamped: with a 200 default width, one second
            // of holding reaches 100, which is half charge.
            currentProgressWidth = Mathf.Min(defaultButtonWidth, currentProgressWidth + GROW_SPEED * Time.deltaTime);
        }
        else
        {
            // Any charge left while the pointer is up rolls on that frame, so the roll fires on
            // the first Update after release.
            if (currentProgressWidth > 0)
            {
                Roll();
            }
            else
                currentProgressWidth = Mathf.Max(0, currentProgressWidth - SHRINK_SPEED * Time.deltaTime);
        }
    }

    private void Roll()
    {
        // Passes the charge as a 0 to 1 fraction, so 100 of 200 gives 0.5; resetting to 0 stops a
        // repeat roll on the next frame.
        GameManager.RollDice(player, currentProgressWidth/defaultButtonWidth);
        currentProgressWidth = 0;
    }

    public void OnRollPointerDown()
    {
        isPointerDown = true;
    }

    public void OnRollPointerUp()
    {
        isPointerDown = false;
    }

    public void Enable(int turnPlayerServerId)
    {
        transform.GetChild(0).gameObject.SetActive(true);
        // Needs InitDiceCanvas to have bound a player first.
        this.isTurn = player._serverId == turnPlayerServerId;
    }

    public void Disable()
    {
        transform.GetChild(0).gameObject.SetActive(false);
        this.isTurn = false;
    }
}
