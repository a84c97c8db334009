/*
 * Holds six caps, each filled by the constructor argument in the same position, and all of them
 * default to 0. For example, new SafetyLimits(5d, 10) caps cost per hour at 5 and machines at 10,
 * and leaves the other four unbounded.
 */
namespace Solrania
{
	/// <summary>
	/// Upper bounds that scaling never passes; 0 means no bound.
	/// </summary>
	public class SafetyLimits
	{
		public double MaxCostPerHour = 0d;
		public int MaxMachines = 0;
		public int MaxPayloads = 0;
		public int MaxMachinesPerRegion = 0;
		public int MaxPayloadsPerMachine = 0;
		public int MaxNewMachinesPerHour = 0;
		public SafetyLimits(double _maxcostperhour=0d, int _maxmachines=0, int _maxpayloads=0, int _maxmachinesperregion=0, int _maxpayloadspermachine=0, int _maxnewmachinesperhour=0) { MaxCostPerHour=_maxcostperhour; MaxMachines=_maxmachines; MaxPayloads=_maxpayloads; MaxMachinesPerRegion=_maxmachinesperregion; MaxPayloadsPerMachine=_maxpayloadspermachine; MaxNewMachinesPerHour=_maxnewmachinesperhour; }
	}
}
