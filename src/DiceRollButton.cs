/*
 * Button that forwards pointer presses and releases to the PropertiesUI on its grandparent, looked
 * up once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using FishNet.Object;

public class DiceRollButton : Button
{
    private PropertiesUI propertiesUi;

    private void FuckingUnityShitButton()
    {
        propertiesUi = transform.parent.parent.GetComponent<PropertiesUI>();
    }
    protected override void Awake()
    {
        base.Awake();
        FuckingUnityShitButton();
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        // The base calls keep the Button's own pressed visuals before the state is forwarded.
        base.OnPointerDown(eventData);
        propertiesUi.SetRollMouseDown(true);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        propertiesUi.SetRollMouseDown(false);
    }
}
