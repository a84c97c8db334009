namespace Solrania
{
	/// <summary>
	/// One allocation as listed by AllocationGetOut: its ids, whether it is enabled, and the
	/// definition it was created or updated with.
	/// </summary>
	public class AllocationInfo
	{
		public string AllocationID = "";
		public string ProjID = "";
		public string EnvID = "";
		public bool Enabled = false;
		public AllocationDef AllocationDef = new AllocationDef();
		public Timestamp Created;
		public Timestamp Modified;
		public AllocationInfo(string _allocationid="", string _projid="", string _envid="", bool _enabled=false, AllocationDef _allocationdef=null, Timestamp _created=default(Timestamp), Timestamp _modified=default(Timestamp)) { AllocationID=_allocationid; ProjID=_projid; EnvID=_envid; Enabled=_enabled; if (_allocationdef!=null) AllocationDef=_allocationdef; Created=_created; Modified=_modified; }
	}
}
