/*
 * Holds the price label of the gear buy button; it has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ui_Gear_Buy_Btn : MonoBehaviour {
  public Text txt_Price;
}
