/*
 * Plain holder for per-player lists of things on a circle, together with the game step of the last
 * shuffle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CirclePlayerList
{
    public int lastGameStepOfShuffling;
    public List<Thing> fightableThings = new List<Thing>();
    public List<Thing> hostileThings = new List<Thing>();
    public List<Thing> ourThings = new List<Thing>();
    public List<Thing> ourSpawners = new List<Thing>();
}
