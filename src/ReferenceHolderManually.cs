/*
 * Holds a public list of sprites on a component; no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReferenceHolderManually : MonoBehaviour
{
    public List<Sprite> thingTypeBaseSprites;
}
