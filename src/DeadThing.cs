/*
 * Keeps a short-lived marker where a thing died, drawn with the thing's dead sprite (or its normal
 * sprite) in the owning player's transparent material. Awake caches the manager's General, match
 * and network components and the child renderers. Init must follow to set position, owner, type
 * and killer, and removes the marker at once if circle or type is missing. Each NewRound call ages
 * it and removes it after the second round. Removal takes it out of both the match's and the
 * circle's deadThings lists before destroying the GameObject.
 */
using UnityEngine;

public class DeadThing : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    SpriteRenderer shadowSpriteRenderer;

    ThingType killingThingType;
    public Player killingPlayer;
    public Circle circle;
    public Player player;
    public ThingType thingType;
    float fragCreateThingDelay;
    int initDone;
    DeadThing deadThing;
    GameObject visualGroup;
    GameObject visualBody;
    public V2Int currentPos;
    int existanceRounds;
    GameObject manager;
    General general;
    ManageMatch manageMatch;
    Net net;

    void Awake()
    {
        manager = GameObject.FindGameObjectWithTag("Manager");
        general = manager.GetComponent<General>();
        manageMatch = general.manageMatch;
        net = general.net;
        visualGroup = transform.Find("VisualGroup").gameObject;
        visualBody = visualGroup.transform.Find("VisualBody").gameObject;
        spriteRenderer = visualBody.transform.Find("Visual").GetComponent<SpriteRenderer>();
        shadowSpriteRenderer = visualGroup.transform.Find("Shadow").GetComponent<SpriteRenderer>();
        deadThing = GetComponent<DeadThing>();
        fragCreateThingDelay = 4;
        initDone = 0;        
    }
    
    public void Init(int xx, int yy, Circle tcricle, Player player, ThingType tthingType, Thing killingThing)
    {
        currentPos = new V2Int(xx, yy);
        this.player = player;
        thingType = tthingType;
        circle = tcricle;
        // This exit happens before initDone is set, so a rejected marker keeps initDone at 0.
        if (circle == null || thingType == null)
        {
            Debug.Log("Deadthing destroyed. Circle: " + circle + " thingtype: " + thingType);
            DestroyDetailed();
            return;
        }
        // Killer data is stored only when ThingNotNull returns a positive value; otherwise both
        // killer fields keep their defaults.
        if (manageMatch.ThingNotNull(killingThing) > 0)
        {
            killingThingType = killingThing.thingType;
            killingPlayer = killingThing.player;
        }
        if (tthingType.spriteDead != null)
        {
            spriteRenderer.sprite = tthingType.spriteDead;
        }
        else
        {
            spriteRenderer.sprite = tthingType.sprite;
        }
        // Needs player and its colorScheme set, since only circle and type are checked above.
        spriteRenderer.sharedMaterial = player.colorScheme.transparentMaterial;
        initDone = 1;
    }
	
    public void NewRound()
    {
        // existanceRounds starts at 0, so the first call makes it 1 and keeps the marker, and the
        // second makes it 2 and destroys it.
        existanceRounds += 1;
        if (existanceRounds >= 2)
        {
            DestroyDetailed();
        }
    }
    
    void DestroyDetailed()
    {        
        // Both lists drop the reference before Destroy, so neither keeps a destroyed marker. A
        // null circle skips its list.
        manageMatch.deadThings.Remove(deadThing);
        if (circle != null)
        {
            circle.deadThings.Remove(deadThing);
        }
        Destroy(gameObject);
    }
	
    public void HideVisual()
    {
        if (visualGroup != null)
        {
            visualGroup.SetActive(false);
        }
    }
    
    public void ShowVisual()
    {
        if (visualGroup != null)
        {
            visualGroup.SetActive(true);
        }
    }
    
}
