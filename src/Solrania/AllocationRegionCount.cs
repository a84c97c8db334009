namespace Solrania
{
	/// <summary>
	/// How many services an allocation request asks for in one region.
	/// </summary>
	public class AllocationRegionCount
	{
		public string Region = "";
		public int Count = 0;
		public AllocationRegionCount(string _region="", int _count=0) { Region=_region; Count=_count; }
	}
}
