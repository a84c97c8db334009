/*
 * Draws a LineRenderer from a unit's position to one or more order targets and keeps an optional
 * PatternShower in step with it. Init must run first, directly or through InitIfNotDone: it finds
 * the object named Manager to get the General and ManageMovement components, and it caches this
 * object's renderer and pattern shower. UpdateWithTarget draws a single target, while
 * UpdateWithMultipleTargets draws every order of one type. Both pass through UpdatePattern, which
 * shows a grid line pattern only for abilities flagged as line patterns. Positions arrive as
 * integers scaled by 1000 and are divided down to world units, but points from A* paths are used
 * as returned.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using UnityEngine;

public class MovementLine : MonoBehaviour
{
    private LineRenderer lr;
    public Gradient initialGradient;
    private PatternShower patternShower;
    /// <summary>
    /// Stays 0 until Init finishes and is then set to 1, so InitIfNotDone can skip a second Find
    /// and a second PatternShower.Init.
    /// </summary>
    private int initDone = 0;
    private General general;
    private ManageMovement manageMovement;
    /// <summary>
    /// A scratch target that each update call overwrites; the midpoint and grid conversions read
    /// this field, not the caller's V2Int.
    /// </summary>
    V2Int targetPos = new V2Int(0,0);
    public void Init(string debugName)
    {
        // GameObject.Find returns null when no object has this name, and the next line would then
        // throw, so the Manager object has to exist in the scene before Init runs.
        GameObject manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();
        manageMovement = manager.GetComponent<ManageMovement>();
        lr = GetComponent<LineRenderer>();
        patternShower = GetComponent<PatternShower>();
        // The PatternShower component is optional, and every later use checks it for null first.
        if (patternShower)
        {
            patternShower.Init(debugName);
        }
        initDone = 1;
    }

    public void InitIfNotDone(string debugName)
    {
        if (initDone <= 0)
            Init(debugName);
    }

  
    public void UpdateWithTarget(V2Int myPos, V2Int newTarget, Ability ability, LineMode lineMode, Player p, Movement movement = null)
    {
      
        
            // A null target only disables the renderer, and control still reaches UpdatePattern,
            // which then hides the pattern.
            if (newTarget != null)
        {
          
                targetPos.x = newTarget.x;
            targetPos.y = newTarget.y;
            lr.enabled = true;
            switch (lineMode)
            {
                case LineMode.noMidPoint:
                    lr.positionCount = 2;
                    // Scaled integers become world units, so for example myPos (2500, -1000) turns
                    // into (2.5, -1, 0).
                    lr.SetPosition(0, new Vector3(myPos.x / 1000f, myPos.y / 1000f));
                    lr.SetPosition(lr.positionCount - 1, new Vector3(newTarget.x / 1000f, newTarget.y / 1000f));
                    break;
                case LineMode.midPoint:
                    lr.positionCount = 3;
                    lr.SetPosition(0, new Vector3(myPos.x / 1000f, myPos.y / 1000f));
                    // The bend point comes from ManageMovement, so the three-point line runs
                    // through the point it computes for this move.
                    V2Int mid = manageMovement.CalcMidPosOfMovement(myPos, targetPos);
                    lr.SetPosition(1, new Vector3(mid.x / 1000f, mid.y / 1000f));
                    lr.SetPosition(lr.positionCount - 1, new Vector3(newTarget.x / 1000f, newTarget.y / 1000f));
                    break;
                case LineMode.pathing:
                    Thing thing = movement.thing;
                    // Pathing needs a non-null movement and starts the search from
                    // movement.choosingStartPos, not from myPos.
                    V2Int fromGridPos = general.CalcGridPos(movement.choosingStartPos);
                    V2Int toGridPos = general.CalcGridPos(targetPos);
                    AStarPath path = movement.aStar.Search(fromGridPos, toGridPos, thing.realMovementRange, movement, 1, AStarMode.path, p);
                    // When there is no path, either null or empty, the renderer stays enabled with
                    // zero points, so nothing is visible.
                    if (path != null && path.points.Count > 0)
                    {
                        lr.positionCount = path.points.Count;
                        for (int i = 0; i < path.points.Count; i++)
                        {
                            // Path points are not divided by 1000, unlike the positions in the
                            // other modes.
                            lr.SetPosition(i, new Vector3(path.points[i].x, path.points[i].y));
                        }
                    }
                    else
                    {
                        lr.positionCount = 0;
                    }
                    break;
                default:
                    break;

            }
            

        }
        else
        {
            lr.enabled = false;
        }
        UpdatePattern(myPos, newTarget, ability);
    }

    /// <summary>
    /// Shows the line pattern between the grid cells of myPos and newTarget only when the ability
    /// has isLinePattern above 0 and both positions are set. Every other case hides it, and a null
    /// myPos also logs an error.
    /// </summary>
    void UpdatePattern(V2Int myPos, V2Int newTarget, Ability ability)
    {
        if (patternShower != null)
        {
            if (ability != null && ability.isLinePattern > 0)
            {
                if (myPos != null)
                {
                    if (newTarget != null)
                    {
                        V2Int myGridPos = general.CalcGridPos(myPos);
                        V2Int newTargetGridPos = general.CalcGridPos(newTarget);
                        patternShower.ShowLine(myGridPos, newTargetGridPos);
                    }
                    else
                    {
                        patternShower.Hide();
                    }

                }
                else
                {
                    patternShower.Hide();
                    Debug.LogError("Mypos null!");
                }
            }
            else
            {
                patternShower.Hide();
            }
        }
    }

    /// <summary>
    /// Draws the orders whose orderType equals onlyOrderType, and pathing segments are chained from
    /// one target to the next. Null or empty orders, or a null myPos, hide both the line and the
    /// pattern.
    /// </summary>
    public void UpdateWithMultipleTargets(V2Int myPos, V2Int myGridPos, List<Order> orders, int onlyOrderType, LineMode lineMode, Player p, Movement movement)
    {
        //Always draw lines between multiple orders if there is(for example movement and using ability(charging))
        if (orders == null || orders.Count <= 0 || myPos == null)
        {
            lr.enabled = false;
            if (patternShower != null)
                patternShower.Hide();
            return;
        }

        
        lr.enabled = true;
        // Clearing the line lets the pathing segments append onto an empty line.
        lr.positionCount = 0;
        V2Int previousPos = new V2Int(myPos.x, myPos.y);
        int linesDrawn = 0;
        for (int i = 0; i < orders.Count; i++)
        {
            Order o = orders[i];
            
            // Null entries and orders of other types are skipped without moving previousPos or
            // touching the pattern.
            if (o != null && o.orderType == onlyOrderType)
            {
                targetPos.x = o.xTimesK;
                targetPos.y = o.yTimesK;
                linesDrawn++;
                switch (lineMode)
                {
                    case LineMode.noMidPoint:
                    case LineMode.midPoint:
                        // In the straight modes each matching order restarts the line from myPos,
                        // so only the last matching order's line is left. With three matching
                        // orders the renderer ends with 2 or 3 points, not 6 or 9.
                        lr.positionCount = 1;
                        lr.SetPosition(0, new Vector3(myPos.x / 1000f, myPos.y / 1000f));
                        lr.positionCount++;
                        if(lineMode==LineMode.midPoint)
                        {
                            lr.positionCount++;
                            V2Int mid = manageMovement.CalcMidPosOfMovement(myPos, targetPos);
                            lr.SetPosition(lr.positionCount - 2, new Vector3(mid.x / 1000f, mid.y / 1000f));
                        }
                        lr.SetPosition(lr.positionCount-1, new Vector3(targetPos.x / 1000f, targetPos.y / 1000f));
                        break;
                    case LineMode.pathing:
                        Thing thing = movement.thing;
                        V2Int fromGridPos;
                        // The check uses the list index, so when the order at index 0 does not
                        // match, the first drawn segment starts from myPos converted by
                        // CalcGridPos instead of from myGridPos.
                        if (i == 0)//First
                            fromGridPos = myGridPos;
                        else
                            fromGridPos = general.CalcGridPos(previousPos);
                        V2Int toGridPos = general.CalcGridPos(targetPos);
                        AStarPath path = movement.aStar.Search(fromGridPos, toGridPos, thing.realMovementRange, movement, 0, AStarMode.path, p);
                        if (path != null && path.points.Count > 0)
                        {
                            // Each segment's points go after the earlier ones, so a chain of moves
                            // forms a single polyline.
                            int addIndex = lr.positionCount;
                            lr.positionCount += path.points.Count;
                            for (int j = 0; j < path.points.Count; j++)
                            {
                                lr.SetPosition(addIndex + j, new Vector3(path.points[j].x, path.points[j].y));
                            }

                            // The first path point is a grid position, so it is overwritten with
                            // the exact unit position.
                            if (i == 0 && lr.positionCount > 0)
                                lr.SetPosition(0, new Vector3(myPos.x / 1000f, myPos.y / 1000f));//start from my pos instead of the grid pos!

                        }
                        break;
                    default:
                        break;

                }
                
               
                // The next pathing segment starts where this order's target ends.
                previousPos.x = targetPos.x;
                previousPos.y = targetPos.y;


                // o.i2 is looked up as an ability id. Each order with a known ability redraws the
                // pattern from myPos to its own target, so the last such order wins, and orders
                // without one leave the pattern unchanged.
                Ability ability = general.manageContent.defineAbilities.GetAbilityFromId(o.i2);
                if (ability != null)
                {
                    UpdatePattern(myPos, new V2Int(targetPos.x, targetPos.y), ability);
                }
            }

           

        }

        // If no order matched, the pattern is hidden, but the renderer stays enabled with zero
        // points.
        if (linesDrawn<=0 && patternShower!=null)
        {
            patternShower.Hide();
        }
    }

    

    public void Hide()
    {

        lr.enabled = false;
        if (patternShower != null)
            patternShower.Hide();
    }

    /// <summary>
    /// Puts back the gradient assigned in the inspector.
    /// </summary>
    public void SetColorsInitial()
    {
        lr.colorGradient = initialGradient;
    }

    /// <summary>
    /// Only the pattern shower is told to remove itself; the LineRenderer is left as it is.
    /// </summary>
    public void Remove()
    {
        if (patternShower != null)
        {
            patternShower.Remove();
        }
    }
}
