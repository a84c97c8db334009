/// <summary>
/// One player command for a lockstep. orderType is one of the OrderType values; the meaning of
/// i1, i2, b and the K (thousandths) coordinates depends on it, and ids carries extra ints.
/// </summary>
[System.Serializable]
public class Order
{
	public int lockStepId;
	public int playerNetId;
	public byte playerIdInCasePlayerNetNotExist;
	public byte orderType;
	public int i1;
	public int i2;
	public byte b;
	public int xTimesK;
	public int yTimesK;
	public int[] ids;

	public Order()
	{
	}

	public Order(int lockStepId, int playerNetId, byte playerIdInCasePlayerNetNotExist, byte orderType, int i1, int i2, byte b, int xTimesK, int yTimesK, int[] ids)
	{
		this.lockStepId = lockStepId;
		this.playerNetId = playerNetId;
		this.playerIdInCasePlayerNetNotExist = playerIdInCasePlayerNetNotExist;
		this.orderType = orderType;
		this.i1 = i1;
		this.i2 = i2;
		this.b = b;
		this.xTimesK = xTimesK;
		this.yTimesK = yTimesK;
		this.ids = ids;
	}

	public string ToStringCustom()
	{
		string s = "step " + lockStepId + " net " + playerNetId + " player " + playerIdInCasePlayerNetNotExist + " type " + orderType
			+ " i1 " + i1 + " i2 " + i2 + " b " + b + " pos " + xTimesK + "," + yTimesK;
		if (ids != null)
		{
			s += " ids " + string.Join(",", ids);
		}
		return s;
	}
}
