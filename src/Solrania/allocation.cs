/*
 * Defines the request and response shapes for allocation work: a filtered, paginated listing;
 * creating and updating an allocation definition; requesting service by region counts; and the
 * nested scaling, payload and property settings these carry. Each class has a constructor with
 * optional arguments and a copy constructor. Every list and object field starts with its own
 * default instance, so a default AllocationCreateIn already holds a full tree down to the payload
 * definition, quotas and safety limits. Null list or object arguments never replace those
 * defaults. Copying is shallow: lists and nested objects are shared between a copy and its source,
 * not cloned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Solrania
{
    /// <summary>
    /// Filter for an allocation listing. With no arguments it holds an empty ID list, empty region
    /// and OS strings, and both flags false.
    /// </summary>
    public class AllocationGetIn : AllocationPagination
    {
        public List<string> AllocationIDs = new List<string>();
        public bool GetDisabled;
        public bool GetEnabled;
        public string Region = "";
        public string OS = "";

        [SuppressMessage("ReSharper", "BaseObjectEqualsIsObjectEquals")]
        public AllocationGetIn(
            List<string> _allocationids = default,
            bool _getdisabled = default,
            bool _getenabled = default,
            string _region = "",
            string _os = "",
            AllocationPagination _base = default
            ) : base(_base)
        {
            // A null list keeps the empty list from the initializer, so AllocationIDs is never
            // null after this constructor. A non-null list is stored by reference, so the caller's
            // later changes to it show up here.
            if (_allocationids != null)
            {
                AllocationIDs = _allocationids;
            }

            GetDisabled = _getdisabled;
            GetEnabled = _getenabled;
            // Strings are stored as passed with no null check, unlike the list, so a null region
            // stays null instead of becoming empty.
            Region = _region;
            OS = _os;
        }

        /// <summary>
        /// Pagination values on _copy are carried over through the base copy constructor.
        /// </summary>
        public AllocationGetIn(AllocationGetIn _copy) : base(_copy)
        {
            // The base constructor has already been called with the same argument. A null source
            // leaves every field here at its initializer default.
            if (_copy == null) return;
            
            if (_copy.AllocationIDs != null)
            {
                // This shares the source's list. Adding an ID through either object changes both.
                AllocationIDs = _copy.AllocationIDs;
            }

            GetDisabled = _copy.GetDisabled;
            GetEnabled = _copy.GetEnabled;
            Region = _copy.Region;
            OS = _copy.OS;

        }
    } // class AllocationGetIn

    /// <summary>
    /// Pairs one provider name with its resource types. Both constructors keep ResourceTypes
    /// non-null by ignoring a null list.
    /// </summary>
    public class ProviderResourceTypes
    {
        public string Provider = "";
        public List<string> ResourceTypes = new List<string>();
        
        public ProviderResourceTypes(string _provider = "", List<string> _resourcetypes = default)
        {
            Provider = _provider;
            if (_resourcetypes != null)
            {
                ResourceTypes = _resourcetypes;
            }
        }

        public ProviderResourceTypes(ProviderResourceTypes _copy)
        {
            if (_copy == null) return;
            
            Provider = _copy.Provider;
    
            if (_copy.ResourceTypes != null)
            {
                // The list is shared with the source, as in the other copy constructors.
                ResourceTypes = _copy.ResourceTypes;
            }

        }
    } // class ProviderResourceTypes

    /// <summary>
    /// Describes one payload. Cmd and Ports stay non-null because null arguments are ignored, while
    /// HostOS and Image take whatever string is passed.
    /// </summary>
    public class PayloadDef
    {
        public List<string> Cmd = new List<string>();
        public List<PortDef> Ports = new List<PortDef>();
        public string HostOS = "";
        public string Image = "";
        public int ServerStats;

        public PayloadDef(
            string _hostos = "", 
            string _image = "", 
            List<string> _cmd = default, 
            List<PortDef> _ports = default, 
            int _serverstats = default)
        {
            HostOS = _hostos;
            Image = _image;
            if (_cmd != null)
            {
                Cmd = _cmd;
            }

            if (_ports != null)
            {
                Ports = _ports;
            }

            ServerStats = _serverstats;
        }

        public PayloadDef(PayloadDef _copy)
        {
            if (_copy == null) return;
            
            HostOS = _copy.HostOS;
            Image = _copy.Image;
    
            if (_copy.Cmd != null)
            {
                Cmd = _copy.Cmd;
            }

            if (_copy.Ports != null)
            {
                Ports = _copy.Ports;
            }

            ServerStats = _copy.ServerStats;

        }
    } // class PayloadDef

    public class PayloadScalingRules
    {
        public PayloadDef PayloadDef = new PayloadDef();
        /// <summary>
        /// Each quota starts as a zero-filled instance rather than null, so reading PayloadQuota or
        /// PayloadQuotaCloud after default construction gives zeros, not a null reference.
        /// </summary>
        public PayloadQuota PayloadQuota = new PayloadQuota(0d, 0, 0, 0, 0);
        public PayloadQuota PayloadQuotaCloud = new PayloadQuota(0d, 0, 0, 0, 0);
        public SafetyLimits SafetyLimits = new SafetyLimits(0d, 0, 0, 0, 0, 0);
        public bool EnableScaling;
        /// <summary>
        /// Min and max are stored independently. Nothing here checks their order, so a minimum of 5
        /// and a maximum of 2 are kept as given.
        /// </summary>
        public int MinUnreservedPayloads;
        public int MaxUnreservedPayloads;

        /// <summary>
        /// EnableScaling defaults to false, so rules built with no arguments carry a full default
        /// payload definition with scaling off.
        /// </summary>
        public PayloadScalingRules(
            bool _enablescaling = default, 
            PayloadDef _payloaddef = default, 
            PayloadQuota _payloadquota = default, 
            PayloadQuota _payloadquotacloud = default, 
            SafetyLimits _safetylimits = default, 
            int _minunreservedpayloads = default, 
            int _maxunreservedpayloads = default)
        {
            EnableScaling = _enablescaling;
            if (_payloaddef != null)
            {
                PayloadDef = _payloaddef;
            }

            if (_payloadquota != null)
            {
                PayloadQuota = _payloadquota;
            }

            if (_payloadquotacloud != null)
            {
                PayloadQuotaCloud = _payloadquotacloud;
            }

            if (_safetylimits != null)
            {
                SafetyLimits = _safetylimits;
            }

            MinUnreservedPayloads = _minunreservedpayloads;
            MaxUnreservedPayloads = _maxunreservedpayloads;
        }

        public PayloadScalingRules(PayloadScalingRules _copy)
        {
            // Field initializers run before this check, so a null source still yields default
            // nested objects rather than nulls.
            if (_copy == null) return;

            EnableScaling = _copy.EnableScaling;
            if (_copy.PayloadDef != null)
            {
                PayloadDef = _copy.PayloadDef;
            }
            if (_copy.PayloadQuota != null)
            {
                PayloadQuota = _copy.PayloadQuota;
            }
            if (_copy.PayloadQuotaCloud != null)
            {
                PayloadQuotaCloud = _copy.PayloadQuotaCloud;
            }
            if (_copy.SafetyLimits != null)
            {
                SafetyLimits = _copy.SafetyLimits;
            }
            MinUnreservedPayloads = _copy.MinUnreservedPayloads;
            MaxUnreservedPayloads = _copy.MaxUnreservedPayloads;
        }
    } // class PayloadScalingRules

    public class ScalingRules
    {
        /// <summary>
        /// Default machine rules are built from fixed constructor arguments. Passing null for
        /// _machine keeps this instance.
        /// </summary>
        public MachineScalingRules Machine = new MachineScalingRules(false, 0, false, 0, 0, 0, false, 0, null, null, null);
        /// <summary>
        /// This default builds its own PayloadDef, two quotas and SafetyLimits, so a default
        /// ScalingRules is never missing a nested part.
        /// </summary>
        public PayloadScalingRules Payload = new PayloadScalingRules();

        public ScalingRules(
            MachineScalingRules _machine = default, 
            PayloadScalingRules _payload = default)
        {
            if (_machine != null)
            {
                Machine = _machine;
            }

            if (_payload != null)
            {
                Payload = _payload;
            }

        }

        public ScalingRules(ScalingRules _copy)
        {
            if (_copy == null) return;

            if (_copy.Machine != null)
            {
                Machine = _copy.Machine;
            }

            if (_copy.Payload != null)
            {
                Payload = _copy.Payload;
            }
        }
    } // class ScalingRules

    public class AllocationGetOut
    {
        public List<AllocationInfo> Items = new List<AllocationInfo>();
        /// <summary>
        /// Count is stored as given, not derived from Items, so an empty Items list with a Count of
        /// 40 is kept unchanged.
        /// </summary>
        public long Count;
        
        public AllocationGetOut(List<AllocationInfo> _items = default, long _count = default)
        {
            if (_items != null)
            {
                Items = _items;
            }

            Count = _count;
        }

        public AllocationGetOut(AllocationGetOut _copy)
        {
            if (_copy == null) return;
            
            if (_copy.Items != null)
            {
                Items = _copy.Items;
            }

            Count = _copy.Count;

        }
    } // class AllocationGetOut

    public class AllocationDef
    {
        public List<string> Regions = new List<string>();
        /// <summary>
        /// The default minimum spec is a zero-filled instance with an empty first argument, used
        /// when _machineminspec is null.
        /// </summary>
        public MachineSpec MachineMinSpec = new MachineSpec("", 0, 0, 0, 0, 0, 0);
        /// <summary>
        /// Building this default in turn builds default machine and payload rules, so every
        /// AllocationDef starts with complete scaling settings.
        /// </summary>
        public ScalingRules ScalingRules = new ScalingRules();
        public string Description = "";
        
        public AllocationDef(
            string _description = "", 
            List<string> _regions = default, 
            ScalingRules _scalingrules = default, 
            MachineSpec _machineminspec = default)
        {
            Description = _description;
            if (_regions != null)
            {
                Regions = _regions;
            }

            if (_scalingrules != null)
            {
                ScalingRules = _scalingrules;
            }

            if (_machineminspec != null)
            {
                MachineMinSpec = _machineminspec;
            }

        }

        public AllocationDef(AllocationDef _copy)
        {
            // A null source keeps the defaults above: an empty description, no regions, and
            // default scaling rules and spec.
            if (_copy == null) return;
            
            Description = _copy.Description;
    
            if (_copy.Regions != null)
            {
                Regions = _copy.Regions;
            }

            if (_copy.ScalingRules != null)
            {
                // The same ScalingRules object is shared, so editing scaling on the copy also
                // edits the source.
                ScalingRules = _copy.ScalingRules;
            }

            if (_copy.MachineMinSpec != null)
            {
                MachineMinSpec = _copy.MachineMinSpec;
            }

        }
    } // class AllocationDef

    public class AllocationCreateIn
    {
        public string ProjID = "";
        public string EnvID = "";
        /// <summary>
        /// With no arguments this request carries the full default definition tree, with empty
        /// project and environment IDs.
        /// </summary>
        public AllocationDef AllocationDef = new AllocationDef();

        public AllocationCreateIn(
            string _projid = "", 
            string _envid = "", 
            AllocationDef _allocationdef = default)
        {
            ProjID = _projid;
            EnvID = _envid;
            if (_allocationdef != null)
            {
                AllocationDef = _allocationdef;
            }
        }

        public AllocationCreateIn(AllocationCreateIn _copy)
        {
            if (_copy == null) return;
            
            ProjID = _copy.ProjID;
            EnvID = _copy.EnvID;

            if (_copy.AllocationDef != null)
            {
                AllocationDef = _copy.AllocationDef;
            }
        }
    } // class AllocationCreateIn

    public class AllocationUpdateIn
    {
        public bool Enabled;
        public string AllocationID = "";
        public AllocationDef AllocationDef = new AllocationDef();

        public AllocationUpdateIn(
            string _allocationid = "", 
            AllocationDef _allocationdef = default,
            bool _enabled = default)
        {
            AllocationID = _allocationid;
            if (_allocationdef != null)
            {
                AllocationDef = _allocationdef;
            }
            // Enabled defaults to false, so an update built without _enabled carries false rather
            // than leaving that field out.
            Enabled = _enabled;
        }

        public AllocationUpdateIn(AllocationUpdateIn _copy)
        {
            if (_copy == null) return;
            
            AllocationID = _copy.AllocationID;

            if (_copy.AllocationDef != null)
            {
                // Shares the source's definition object; its lists and nested rules are not
                // cloned.
                AllocationDef = _copy.AllocationDef;
            }

            Enabled = _copy.Enabled;
        }
    } // class AllocationUpdateIn

    public class AllocationRequestServiceIn
    {
        /// <summary>
        /// Per-region counts for the request. A null argument leaves this list empty, never null.
        /// </summary>
        public List<AllocationRegionCount> RegionCount = new List<AllocationRegionCount>();
        public string AllocationID = "";
        public int TimeoutSeconds;

        public AllocationRequestServiceIn(
            string _allocationid = "", 
            List<AllocationRegionCount> _regioncount = default,
            int _timeoutseconds = default)
        {
            AllocationID = _allocationid;
            if (_regioncount != null)
            {
                RegionCount = _regioncount;
            }

            // A timeout of 0 is what a caller gets by omitting _timeoutseconds. Any meaning of 0
            // is not set here.
            TimeoutSeconds = _timeoutseconds;
        }

        public AllocationRequestServiceIn(AllocationRequestServiceIn _copy)
        {
            if (_copy == null) return;
            
            AllocationID = _copy.AllocationID;

            if (_copy.RegionCount != null)
            {
                RegionCount = _copy.RegionCount;
            }

            TimeoutSeconds = _copy.TimeoutSeconds;
        }
    } // class AllocationRequestServiceIn

    public class Properties
    {
        /// <summary>
        /// Val starts as a new default Variant, so it is non-null unless replaced by a non-null
        /// argument.
        /// </summary>
        public Variant Val = new Variant();
        public int Version;
        public string Tags = "";

        public Properties(
            int _version = default, 
            string _tags = "", 
            Variant _val = default)
        {
            Version = _version;
            Tags = _tags;
            if (_val != null)
            {
                Val = _val;
            }
        }

        public Properties(Properties _copy)
        {
            if (_copy == null) return;
            
            Version = _copy.Version;
            Tags = _copy.Tags;

            if (_copy.Val != null)
            {
                // The Variant is shared by reference with the source, not copied.
                Val = _copy.Val;
            }
        }
    } // class Properties
} // namespace Solrania
