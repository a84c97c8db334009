/*
 * Holds one ability applied to a unit: the ability, its remaining duration, and the casting unit
 * and player. The constructor leaves framesOnTarget and effectObject at their defaults.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityEffect {
  public Ability ability;
  public int duration;
  public int framesOnTarget;
  public GameObject effectObject;
  public Thing castingThing;
  public Player castingPlayer;

  public AbilityEffect(Ability ability, int duration, Thing castingThing, Player castingPlayer)
  {
    this.ability = ability;
    this.duration = duration;
    this.castingPlayer = castingPlayer;
    this.castingThing = castingThing;
  }
}
