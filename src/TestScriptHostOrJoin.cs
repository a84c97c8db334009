/// <summary>
/// Test script roles; both is 0 and therefore the default value.
/// </summary>
public enum TestScriptHostOrJoin
{
	both,
	host,
	join
}
