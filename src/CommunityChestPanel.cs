/*
 * Declares an empty subclass of CardPanel, so it has only CardPanel's inherited members.
 */
using UnityEngine;

public class CommunityChestPanel : CardPanel
{
}
