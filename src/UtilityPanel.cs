/*
 * Utility card panel; its Enable override only calls the base version.
 */
using UnityEngine;

public class UtilityPanel : CardPanel
{
    public override void Enable()
    {
        base.Enable();
    }
}
