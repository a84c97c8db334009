/*
 * Only holds a public SpriteRenderer reference and adds no behaviour.
 */
using UnityEngine;

public class BarSegment : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
}
