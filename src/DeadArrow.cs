/*
 * Leaves a spent arrow sprite on the board after a shot. Init sets its grid position, sprite and
 * rotation, and nudges it by a small random offset. An arrow that hit a target goes on a front
 * sorting layer and outlives the match's rounds in practice; any other arrow is removed at the
 * next NewRound. An arrow scaled above 1 is removed at Init and at each end of the action phase.
 * Removal unregisters it from ManageMatch.deadArrows.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeadArrow : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    Circle circle;
    int initDone;

    public V2Int currentPos;

    public float alpha;
    public float alphaReduction;
    public int looper;
    public int looperMax;
    int roundsToExist;
    public string layerHitTarget = "MobilesFrontal";
    GameObject manager;
    General general;
    ManageMatch manageMatch;
    Net net;

    /// <summary>
    /// Needs a GameObject tagged "Manager" that carries General and ManageMatch; looper starts at a
    /// random value in 0..499.
    /// </summary>
    void Awake()
    {
        manager = GameObject.FindGameObjectWithTag("Manager");
        general = manager.GetComponent<General>();
        manageMatch = manager.GetComponent<ManageMatch>();
        net = general.net;
        spriteRenderer = GetComponent<SpriteRenderer>();
        initDone = 0;
        alpha = spriteRenderer.color.a;
        looperMax = 500;
        looper = UnityEngine.Random.Range(0, looperMax);
        alphaReduction = 0f;
    }

    public void Init(int xx, int yy, Circle tcricle, Quaternion rotation,Sprite sprite, int hitTarget)
    {
        currentPos = new V2Int(xx, yy);
        circle = tcricle;
        spriteRenderer.sprite = sprite;
        transform.rotation = rotation;
        float random = 0.2f;
        // Offsets each axis by up to 0.2 units from the current position.
        transform.position += new Vector3(UnityEngine.Random.Range(-random, random), UnityEngine.Random.Range(-random, random));
        
        initDone = 1;
        if (hitTarget > 0)
        {
            spriteRenderer.sortingLayerName = layerHitTarget;
            roundsToExist = 99999;
            }
        else
        {
            // With zero, the first NewRound takes the count to -1 and removes the arrow.
            roundsToExist = 0;
        }
        CheckOverScale();
    }

    public void NewRound()
    {
        
            roundsToExist--;
            if (roundsToExist <= 0)
            {
                Remove();
            }
        

    }

    public void EndOfActionPhase()
    {
        CheckOverScale();
    }

    public void CheckOverScale()
    {
        if (transform.localScale.x > 1)
        {
            Remove();
        }
    }

    public void Remove()
    {
        // Leaves the match list first, so it never holds a destroyed arrow.
        manageMatch.deadArrows.Remove(this);
        Destroy(gameObject);
    }
}
