/*
 * Tags the GameObject it is attached to with an integer pattern number.
 */
using UnityEngine;

public class BossStatusPatternIcon : MonoBehaviour
{
    public int patternNumber;
}
