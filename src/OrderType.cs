/// <summary>
/// Values of Order.orderType, a byte on the wire.
/// </summary>
public static class OrderType
{
	public const byte buy = 0;
	public const byte MoveTo = 2;
	public const byte spawnThing = 7;
	public const byte sendResourcesDEPRECATED = 12;
	public const byte Shoot = 14;
}
