using System.Collections.Generic;

namespace Solrania
{
	/// <summary>
	/// When machines are added or removed for an allocation: cloud (CL) and bare metal (BM)
	/// machines each with an on/off and a maximum, kept between MinIdleMachines and
	/// MaxIdleMachines spare, from the listed providers, resource types and locations.
	/// </summary>
	public class MachineScalingRules
	{
		public bool EnableScaling = false;
		public int MinMachines = 0;
		public bool UseCloud = false;
		public int MaxCloudMachines = 0;
		public int MinIdleMachines = 0;
		public int MaxIdleMachines = 0;
		public bool UseBareMetal = false;
		public int MaxBareMetalMachines = 0;
		public List<string> Providers = new List<string>();
		public List<ProviderResourceTypes> ResourceTypes = new List<ProviderResourceTypes>();
		public List<string> Locations = new List<string>();
		public MachineScalingRules(bool _enablescaling=false, int _minmachines=0, bool _usecloud=false, int _maxcloudmachines=0, int _minidlemachines=0, int _maxidlemachines=0, bool _usebaremetal=false, int _maxbaremetalmachines=0, List<string> _providers=null, List<ProviderResourceTypes> _resourcetypes=null, List<string> _locations=null) { EnableScaling=_enablescaling; MinMachines=_minmachines; UseCloud=_usecloud; MaxCloudMachines=_maxcloudmachines; MinIdleMachines=_minidlemachines; MaxIdleMachines=_maxidlemachines; UseBareMetal=_usebaremetal; MaxBareMetalMachines=_maxbaremetalmachines; if (_providers!=null) Providers=_providers; if (_resourcetypes!=null) ResourceTypes=_resourcetypes; if (_locations!=null) Locations=_locations; }
	}
}
