/*
 * Holds a serializable snapshot of one arrow as plain ints. Refresh copies the live arrow's state
 * from the match manager on the "Manager" object, storing circle, player and shooting thing as
 * list indexes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO.Compression;
using System;

[System.Serializable]
public class ArrowData {
  public int id;
  public int x;
  public int y;
  public int thingTypeId;
  public int vspeed;
  public int hspeed;
  public int targetPosX;
  public int targetPosY;
  public int targetThingId;
  public int circleId;
  public int playerId;
  public int shootingThingId;

  /// <summary>
  /// Only the id is set here; the other fields stay zero until Refresh runs.
  /// </summary>
  public ArrowData(int tid){
    id = tid;
  }

  public void Refresh(){
    General gen = GameObject.Find("Manager").GetComponent<General>();
    ManageMatch mm = gen.manageMatch;
    Arrow ar = mm.arrows[this.id];
    // If the slot is null, every field keeps its previous value.
    if(ar != null){
      this.x = ar.currentPos.x;
      this.y = ar.currentPos.y;
      this.thingTypeId = ar.thingType.id;
      this.vspeed = ar.vspeed;
      this.hspeed = ar.hspeed;
      this.targetPosX = ar.targetPos.x;
      this.targetPosY = ar.targetPos.y;
      this.circleId = mm.circles.IndexOf(ar.circle);
      this.playerId = gen.players.IndexOf(ar.player);
      this.shootingThingId = mm.battleThings.IndexOf(ar.shootingThing);
    }
  }
}
