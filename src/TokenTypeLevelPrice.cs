/// <summary>
/// Pairs a token type with a level and that level's price, computed once at construction, plus
/// counters used when picking tokens.
/// </summary>
public class TokenTypeLevelPrice
{
	public TokenType tokenType;

	public int level;

	public int price;

	public int timesSpawned;

	public int tempSortValue;

	public TokenTypeLevelPrice(TokenType tokenType, int level)
	{
		this.tokenType = tokenType;
		this.level = level;
		price = tokenType.GetPriceAtLevel(level, 1000);
	}

	public string ToStringCustom()
	{
		return tokenType.GetName() + "\t" + level;
	}
}
