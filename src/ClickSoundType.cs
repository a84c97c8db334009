/*
 * Click sound variants: basic, major, or none.
 */
using UnityEngine;

public enum ClickSoundType
{
    basic,
    major,
    none
}
