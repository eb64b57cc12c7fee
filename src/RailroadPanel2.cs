/*
 * Railroad panel that logs its property after the shared market panel setup.
 */
using UnityEngine;

public class RailroadPanel2 : MarketCardPanel2
{

    public override void Setup(Property _property)
    {
        base.Setup(_property);
        Debug.Log(_property);
        Debug.Log(property);
    }

    
}
