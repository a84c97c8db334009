/// <summary>
/// Text bubble kinds: general is 0 and creatureReply is 1.
/// </summary>
public enum TextBubbleType
{
	general,
	creatureReply
}
