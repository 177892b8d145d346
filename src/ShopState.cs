/*
 * Holds the shop's browsed item index as static state shared across scripts.
 */
using UnityEngine;

public class ShopState : MonoBehaviour {

	public static int activeTail = 0;
}
