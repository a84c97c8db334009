/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behavior of its own.
 */
using UnityEngine;

public class AppearAnimations : MonoBehaviour
{
}
