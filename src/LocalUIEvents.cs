using UnityEngine.UI;
using UnityEngine;
using System;
 

/// <summary>
/// All events that are handled and executed locally without RPC
/// </summary>
public class LocalUIEvents : MonoBehaviour
{
	#region EVENTS

	private static LocalUIEvents instance;
	void Awake()
	{
		instance = this;
	}

	public static Action<int, int> MoneyChangedEvent;

	public static void InvokeMoneyChangedEvent(int prev, int next) => MoneyChangedEvent?.Invoke(prev, next);

	#endregion

}
