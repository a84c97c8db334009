/// <summary>
/// Values of Player.diplomacy entries: above zero is allied, zero or below hostile.
/// </summary>
public enum Diplomacy
{
	neutral = 0
}
