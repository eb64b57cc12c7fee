/*
 * Chance card panel that keeps the base show and hide behavior.
 */
using UnityEngine;

public class ChancePanel : CardPanel
{
}
