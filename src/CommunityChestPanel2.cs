/*
 * Community chest panel with no behavior beyond the base card panel.
 */
using UnityEngine;

public class CommunityChestPanel2 : CardPanel2
{

}
