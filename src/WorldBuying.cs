using UnityEngine;

/// <summary>
/// Overworld buying component on the Manager object; ManageContent only keeps a reference to it.
/// </summary>
public class WorldBuying : MonoBehaviour
{
}
