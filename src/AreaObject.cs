/*
 * Empty component; CreateArea fetches it from each spawned area prefab.
 */
using UnityEngine;

public class AreaObject: MonoBehaviour
{
}
