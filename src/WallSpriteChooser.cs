/*
 * Chooses how a wall piece looks from which neighbouring grid cells hold walls of the same base
 * type. Stone walls swap and mirror one sprite and set sorting order by height. Wood walls add or
 * remove connector child objects toward the right and up. RefreshSprite must be called first
 * because it caches the thing, general and movement manager that Connects and both style methods
 * read.
 */
using UnityEngine;

// Controoll sprites on stonewall pieces, example: location (above) is air and right is other wall => wall uses rightup sprite

public class WallSpriteChooser : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;

    public Sprite right;

    public Sprite rightAndUp;

    public Sprite horAndUp;

    public Sprite horAndUpLeftEmpty;

    public Sprite horAndUpBothEmpty;

    public Sprite horMid;

    public Sprite up;


    public GameObject woodWallMidPieceHorPref;

    public GameObject woodWallMidPieceVerPref;

    /// <summary>
    /// Connector objects created by the wood style, kept so later refreshes can reuse or remove
    /// them.
    /// </summary>
    GameObject midPieceUps;
    GameObject midPieceRight;

    Thing thing;
    General general;
    ManageMovement manageMovement;

    /// <summary>
    /// Dispatches on the thing type's wallSpriteStyle; any other style leaves the visuals
    /// unchanged.
    /// </summary>
    public void RefreshSprite(Thing thing, General general) {
        this.thing = thing;
        this.general = general;
        this.manageMovement = general.manageMovement;

        // Only logs an error and still continues.
        if (thing.thingType.isBaseThingType > 0) {
            Debug.LogError("Not supposed to use for base thingtypes. Use only thingtypes that are player.thingtypes (duplicates of base thingtypes per player)");
        }

        switch (thing.thingType.wallSpriteStyle) {
            case WallSpriteStyle.stone_wall:
                RefreshSpriteStoneWall();
                break;
            case WallSpriteStyle.wood_wall:
                RefreshSpriteWoodWall();
                break;

        }
    }

    public void RefreshSpriteStoneWall() {
        // Lower walls draw on top: a y of 3.7 gives order -3 and a y of 5.2 gives -5.
        int leyerOrder = -Mathf.FloorToInt(transform.position.y);
        // Reset each time because only the left-facing cases mirror the right-facing sprites.
        spriteRenderer.flipX = false;

        // Down is never checked; the choice uses right, left, up and the two upper diagonals.
        if (Connects(1, 0)) {
            if (Connects(-1, 0)) {
                if (Connects(0, 1)) {
                    if (Connects(-1, 1)) {
                        if (Connects(1, 1)) {
                            spriteRenderer.sprite = horAndUp;
                        }
                        else {
                            // With both sides and up joined, an empty upper-right is drawn as the
                            // left-empty sprite mirrored.
                            spriteRenderer.sprite = horAndUpLeftEmpty;
                            spriteRenderer.flipX = true;
                        }
                    }
                    else {
                        if (Connects(1, 1)) {
                            spriteRenderer.sprite = horAndUpLeftEmpty;
                        }
                        else {
                            spriteRenderer.sprite = horAndUpBothEmpty;
                        }
                    }
                }
                else {
                    spriteRenderer.sprite = horMid;
                }

            } else {
                if (Connects(0, 1)) {
                    spriteRenderer.sprite = rightAndUp;
                }
                else {
                    spriteRenderer.sprite = right;
                }
            }
        }
        else {
            if (Connects(-1, 0)) {
                if (Connects(0, 1)) {
                    spriteRenderer.sprite = rightAndUp;
                    spriteRenderer.flipX = true;
                }
                else {
                    spriteRenderer.sprite = right;
                    spriteRenderer.flipX = true;
                }

            } else {
                // With no side neighbours and no up neighbour, the sprite is left as it was.
                if (Connects(0, 1)) {
                    spriteRenderer.sprite = up;
                }
            }
        }

        spriteRenderer.sortingOrder = leyerOrder;
    }

    /// <summary>
    /// Tests whether the cell at this offset from the wall's own grid position holds a matching
    /// wall.
    /// </summary>
    bool Connects(int xOff, int yOff) {
        V2Int gp = new V2Int(thing.movement.gridPos.x + xOff, thing.movement.gridPos.y + yOff);
        // Cells outside the square mapSizeGrids map never count as connected.
        if (gp.x < 0 || gp.x >= manageMovement.mapSizeGrids || gp.y < 0 || gp.y >= manageMovement.mapSizeGrids) { return false; }; //out of map bounds
        Movement otherMovement = manageMovement.GetReservationOwner(gp);
        // Matches on base type id, so player copies of the same base wall join each other; a base
        // thing type itself never matches.
        if (otherMovement != null && otherMovement.thing != null && otherMovement.thing.thingType.isBaseThingType <= 0 && otherMovement.thing.thingType.baseThingType.id == thing.thingType.baseThingType.id) { return true; }
        return false;
    }

    public void RefreshSpriteWoodWall() {
        // Half a cell in world units, assuming cellSize is in thousandths: a cellSize of 1000 puts
        // pieces 0.5 to the right or above.
        float cellHalf = general.cellSize / 2f / 1000f;
        
        // Only joins toward +x and +y are built, so a pair of neighbours gets its connector from
        // the left or lower wall.
        if (Connects(1,0)) {
            //create a mid piece
            if (midPieceRight == null) {
                midPieceRight = Instantiate(woodWallMidPieceHorPref, thing.visualGroup.transform);
                midPieceRight.transform.localPosition = new Vector3(cellHalf, 0f);
                midPieceRight.GetComponent<WallMidPiece>().Init();
            }


        } else {
            // Unity's null check reports a destroyed object as null, so a later refresh can build
            // a new piece.
            if (midPieceRight != null) {
                    Destroy(midPieceRight);
            }
        }

        if (Connects(0, 1)) {
            //create a mid piece
            if (midPieceUps == null) {
                GameObject midPiece = Instantiate(woodWallMidPieceVerPref, thing.visualGroup.transform);
                midPiece.transform.localPosition = new Vector3(0f, cellHalf);
                midPiece.GetComponent<WallMidPiece>().Init();
                midPieceUps = midPiece;
            }
        }
        else {
            if (midPieceUps != null) {
                Destroy(midPieceUps);
            }
        }
    }
}
