/*
 * Chance card panel with no behavior beyond the base panel.
 */
using UnityEngine;

public class ChancePanel2 : CardPanel2
{
    
}
