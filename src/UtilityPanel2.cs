/*
 * Utility panel that uses the shared market panel behavior unchanged.
 */
using UnityEngine;

public class UtilityPanel2 : MarketCardPanel2
{
    
}
