/// <summary>
/// Snapshot of one token pick for the log, with a tab-separated text form.
/// </summary>
public class ResultLogItem
{
	public int id;

	public long maxPrice;

	public TokenTypeLevelPrice tokenTypeLevelPrice;

	public int timesAllSpawned;

	public ResultLogItem(int id, long maxPrice, TokenTypeLevelPrice source, int timesAllSpawned)
	{
		this.id = id;
		this.maxPrice = maxPrice;
		// A fresh copy is made so later timesSpawned increases on the shared entry do not change
		// this record.
		tokenTypeLevelPrice = new TokenTypeLevelPrice(source.tokenType, source.level);
		this.timesAllSpawned = timesAllSpawned;
		tokenTypeLevelPrice.timesSpawned = source.timesSpawned;
	}

	public string ToStringCustom()
	{
		TokenTypeLevelPrice tokenTypeLevelPrice = this.tokenTypeLevelPrice;
		return id + "\t" + maxPrice + "\t" + tokenTypeLevelPrice.ToStringCustom() + "\t" + tokenTypeLevelPrice.timesSpawned + "\t" + timesAllSpawned;
	}
}
