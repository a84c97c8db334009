/// <summary>
/// All orders of one player for one lockstep as parallel arrays, the form in which they travel over
/// the network; entry i of every array is one order.
/// </summary>
public struct OrderList
{
	public int lockStepId;
	public int playerNetId;
	public byte playerIdInCasePlayerNetNotExist;
	public byte[] orderType;
	public int[] i1;
	public int[] i2;
	public byte[] b;
	public int[] xTimesK;
	public int[] yTimesK;
	public string[] idsCombined;
	public int networkAverage;
	public int runtimeAverage;
}
