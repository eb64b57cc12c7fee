/*
 * Publishes the Inspector-assigned dice layer mask through a static field on Awake.
 */
using FishNet.Object.Synchronizing;
using FishNet.Object;
using UnityEngine;

public class DiceScript : MonoBehaviour
{
	public LayerMask diceNumberMask;
	public static LayerMask DiceLayerMask;


	private void Awake()
	{
		DiceLayerMask = diceNumberMask;
	}
}
