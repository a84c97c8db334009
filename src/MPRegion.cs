/// <summary>
/// Online region. name starts as solraniaName until a localized name replaces it.
/// </summary>
public class MPRegion
{
	public string name;

	public string technicalName;

	public string solraniaName;

	public int isTest;

	public MPRegion(string technicalName, string solraniaName)
	{
		this.technicalName = technicalName;
		this.solraniaName = solraniaName;
		name = solraniaName;
	}
}
