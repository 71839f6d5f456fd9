/*
 * Holds a reel item's index, set by UISlotView, and its current vertical velocity.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISlotMachineItem : MonoBehaviour{
	public int ID;
	public float Velocity { get; set; }
}
