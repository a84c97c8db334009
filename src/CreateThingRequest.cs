/*
 * Collects the many settings for creating one thing in one object, from position, type and owner
 * to resources, movement, transport, abilities and start state. The constructor copies every
 * argument into its field, and ToStringCustom turns a few of them into one line of text for logs.
 */
using System.Collections.Generic;

public class CreateThingRequest
{
	public int xx;

	public int yy;

	public ThingType thingType;

	public Player player;

	public int ignoreFreePlaceFinding;

	public int wasBought;

	public int selectResultingThing;

	public string textBubbleText;

	public float textBubbleDuration;

	/// <summary>
	/// The constructor always overwrites this initial list with its controlGroups argument, so the
	/// field holds whatever the caller passes, null included.
	/// </summary>
	public List<int> controlGroups = new List<int>();

	public Thing addToThisThingsNoTargetSpawnedThings;

	public int usedUpResources;

	public int gainExtraLives;

	public int gainXp;

	public int cameFromLevelUp;

	public ThingType resourceThingType;

	public int resourceAmount;

	public string traceStr;

	public V2Int moveTargetPos;

	public int isAttackMoving;

	public StatRecorder statRecorder;

	public Thing transportedBy;

	public List<Thing> transportingThings;

	public int holdPosition;

	public int startingHPMultiplier;

	public List<Ability> applyTheseAbilities;

	public int startAtLowHpAndConstruct;

	public Ability summoningAbility;

	/// <summary>
	/// Parameter order differs from field order: controlGroups follows gainXp, and cameFromLevelUp
	/// follows resourceAmount, so positional callers must match this list rather than the fields.
	/// </summary>
	public CreateThingRequest(int xx, int yy, ThingType thingType, Player player, int ignoreFreePlaceFinding, int wasBought, int selectResultingThing, string textBubbleText, float textBubbleDuration, Thing addToThisThingsNoTargetSpawnedThings, int usedUpResources, int gainExtraLives, int gainXp, List<int> controlGroups, ThingType resourceThingType, int resourceAmount, int cameFromLevelUp, V2Int moveTargetPos, int isAttackMoving, StatRecorder statRecorder, Thing transportedBy, List<Thing> transportingThings, int holdPosition, int startingHPMultiplier, List<Ability> applyTheseAbilities, int startAtLowHpAndConstruct, Ability summoningAbility)
	{
		this.xx = xx;
		this.yy = yy;
		this.thingType = thingType;
		this.player = player;
		this.ignoreFreePlaceFinding = ignoreFreePlaceFinding;
		this.wasBought = wasBought;
		this.selectResultingThing = selectResultingThing;
		this.textBubbleText = textBubbleText;
		this.textBubbleDuration = textBubbleDuration;
		this.addToThisThingsNoTargetSpawnedThings = addToThisThingsNoTargetSpawnedThings;
		this.usedUpResources = usedUpResources;
		this.gainExtraLives = gainExtraLives;
		this.gainXp = gainXp;
		this.controlGroups = controlGroups;
		this.resourceThingType = resourceThingType;
		this.resourceAmount = resourceAmount;
		this.cameFromLevelUp = cameFromLevelUp;
		this.moveTargetPos = moveTargetPos;
		this.isAttackMoving = isAttackMoving;
		this.statRecorder = statRecorder;
		this.transportedBy = transportedBy;
		this.transportingThings = transportingThings;
		this.holdPosition = holdPosition;
		this.startingHPMultiplier = startingHPMultiplier;
		this.applyTheseAbilities = applyTheseAbilities;
		this.startAtLowHpAndConstruct = startAtLowHpAndConstruct;
		this.summoningAbility = summoningAbility;
	}

	/// <summary>
	/// Builds text from position, type, owner, ignoreFreePlaceFinding, wasBought and
	/// cameFromLevelUp only; every other field is left out.
	/// </summary>
	public string ToStringCustom()
	{
		string text = "";
		text = text + "xx: " + xx;
		text = text + " yy: " + yy;
		// The type's own string form comes first and its name is added only when the type is not
		// null, so a null type leaves just the label.
		text = text + " thingtype: " + thingType;
		if (thingType != null)
		{
			text = text + " " + thingType.name;
		}
		// A missing player is written as a marker instead of being dereferenced, giving text such
		// as "xx: 3 yy: 4 ... player null!  ignfreeplacefinding: 0 ...".
		if (player != null)
		{
			text = text + " player: " + player.playerType.name;
		}
		else
		{
			text += " player null! ";
		}
		text = text + " ignfreeplacefinding: " + ignoreFreePlaceFinding;
		text = text + " wasbought: " + wasBought;
		return text + " cameFromLevelUp: " + cameFromLevelUp;
	}
}
