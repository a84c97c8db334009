/*
 * Defines the plain data objects that the payload calls send and receive: filters, pagination,
 * payload records, port mappings, counts and state snapshots. Each class has public fields with
 * initialisers, a constructor with optional arguments, and a copy constructor. Most of them feed
 * Client.CreateRequest as inputs or serve as ToObject templates in the payload request wrappers.
 * In all the shown constructors, a null collection or PayloadDef argument is ignored, so the field
 * keeps its initialiser value and stays non-null. Strings, numbers, bools and Timestamps are
 * assigned as given, and the copy constructors pass reference-type members by reference, not as
 * clones.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solrania
{
    /// <summary>
    /// Paging and ordering options shared by filter inputs. PayloadGetIn inherits it, so these
    /// fields travel in the same object as the filters.
    /// </summary>
    public class PayloadPagination
    {
        public bool GetTotal = false;
        public int Offset = 0;
        public int Limit = 0;
        public string OrderBy = "";
        public bool OrderAsc = false;

        /// <summary>
        /// Every field is assigned unconditionally. A null _orderby is stored as null and does not
        /// fall back to "".
        /// </summary>
        public PayloadPagination(
            bool _gettotal = false,
            int _offset = 0,
            int _limit = 0,
            string _orderby = "",
            bool _orderasc = false
            )
        {
            GetTotal = _gettotal;
            Offset = _offset;
            Limit = _limit;
            OrderBy = _orderby;
            OrderAsc = _orderasc;
        }

        /// <summary>
        /// A null _copy returns early and leaves every field at its initialiser value. PayloadGetIn
        /// depends on this to build a default base when its _base argument is null.
        /// </summary>
        public PayloadPagination(PayloadPagination _copy)
        {
            if (_copy == null)
            {
                return;
            }

            GetTotal = _copy.GetTotal;
            Offset = _copy.Offset;
            Limit = _copy.Limit;
            OrderBy = _copy.OrderBy;
            OrderAsc = _copy.OrderAsc;
        }
    }
    /// <summary>
    /// Filter for "payload_get" and "payload_getcount". It extends PayloadPagination, so a single
    /// object carries both the filters and the paging settings.
    /// </summary>
    public class PayloadGetIn : PayloadPagination
    {
        public List<string> AllocationIDs = new List<string> () ;
        public List<string> MachineIDs = new List<string> () ;
        public List<string> PayloadIDs = new List<string> () ;
        public string LocationType = "";
        public string RegionID = "";
        public bool GetReserved = false;
        public bool GetUnreserved = false;
        public bool GetActive = false;
        public bool GetInactive = false;

        /// <summary>
        /// The pagination part comes from _base through the base copy constructor: a null _base
        /// gives defaults, and a non-null one has its five fields copied. Example: passing new
        /// PayloadPagination(true, 20, 10) yields Offset 20, Limit 10 and GetTotal true on the new
        /// filter.
        /// </summary>
        public PayloadGetIn(
            List<string> _allocationids = null,
            List<string> _machineids = null,
            List<string> _payloadids = null,
            string _locationtype = "",
            string _regionid = "",
            bool _getreserved = false,
            bool _getunreserved = false,
            bool _getactive = false,
            bool _getinactive = false,
            PayloadPagination _base = null) : base (
                _base
            )
        {
            // Each list argument replaces the default only when non-null. A list passed in is
            // stored by reference, so later changes to that list show up in this filter.
            if (_allocationids != null)
            {
                AllocationIDs = _allocationids;
            }
            if (_machineids != null)
            {
                MachineIDs = _machineids;
            }
            if (_payloadids != null)
            {
                PayloadIDs = _payloadids;
            }
            // Strings and flags are assigned directly, so a null string argument is stored as
            // null.
            LocationType = _locationtype;
            RegionID = _regionid;
            GetReserved = _getreserved;
            GetUnreserved = _getunreserved;
            GetActive = _getactive;
            GetInactive = _getinactive;
        }

        /// <summary>
        /// The base copy constructor handles the pagination fields first; this body then copies the
        /// filter fields.
        /// </summary>
        public PayloadGetIn(PayloadGetIn _copy) : base (
            _copy
        )
        {
            if (_copy == null)
            {
                return;
            }

            // The copied lists are the same instances as in _copy. Adding an ID to one filter's
            // list also changes the other's.
            if (_copy.AllocationIDs != null)
            {
                AllocationIDs = _copy.AllocationIDs;
            }
            if (_copy.MachineIDs != null)
            {
                MachineIDs = _copy.MachineIDs;
            }
            if (_copy.PayloadIDs != null)
            {
                PayloadIDs = _copy.PayloadIDs;
            }
            LocationType = _copy.LocationType;
            RegionID = _copy.RegionID;
            GetReserved = _copy.GetReserved;
            GetUnreserved = _copy.GetUnreserved;
            GetActive = _copy.GetActive;
            GetInactive = _copy.GetInactive;
        }
    }
    /// <summary>
    /// A pair of port numbers. Both default to 0, and neither is range-checked.
    /// </summary>
    public class PayloadPortMapping
    {
        public int InternalPort = 0;
        public int ExternalPort = 0;

        public PayloadPortMapping(
            int _internalport = 0,
            int _externalport = 0
            )
        {
            InternalPort = _internalport;
            ExternalPort = _externalport;
        }

        public PayloadPortMapping(PayloadPortMapping _copy)
        {
            if (_copy == null)
            {
                return;
            }

            InternalPort = _copy.InternalPort;
            ExternalPort = _copy.ExternalPort;
        }
    }
    /// <summary>
    /// A payload record as returned by create, update, resume, restart, get, search and allocate.
    /// </summary>
    public class PayloadInfo
    {
        public string PayloadID = "";
        public string MachineID = "";
        public string AllocationID = "";
        public string EnvID = "";
        public List<string> Regions = new List<string> () ;
        /// <summary>
        /// Starts as a new PayloadDef, so PayloadDef stays non-null unless a constructor later
        /// assigns a null from _copy.
        /// </summary>
        public PayloadDef PayloadDef = new PayloadDef();
        public bool Active = false;
        public bool Reservable = false;
        public bool Reserved = false;
        public string IP = "";
        public List<PayloadPortMapping> PortMapping = new List<PayloadPortMapping> () ;
        public string Handling = "";
        public string LocationType = "";
        /// <summary>
        /// Created and Modified have initialisers, but both constructors overwrite them: the main
        /// constructor always assigns its Timestamp arguments, and the copy constructor assigns
        /// _copy's values.
        /// </summary>
        public Timestamp Created = new Timestamp();
        public Timestamp Modified = new Timestamp();

        /// <summary>
        /// Only _regions, _payloaddef and _portmapping are guarded against null. Every other
        /// argument, the Timestamps included, is stored exactly as passed.
        /// </summary>
        public PayloadInfo(
            string _payloadid = "",
            string _machineid = "",
            string _allocationid = "",
            string _envid = "",
            List<string> _regions = null,
            PayloadDef _payloaddef = null,
            bool _active = false,
            bool _reservable = false,
            bool _reserved = false,
            string _ip = "",
            List<PayloadPortMapping> _portmapping = null,
            string _handling = "",
            string _locationtype = "",
            Timestamp _created = default(Timestamp),
            Timestamp _modified = default(Timestamp)
            )
        {
            PayloadID = _payloadid;
            MachineID = _machineid;
            AllocationID = _allocationid;
            EnvID = _envid;
            // A null _regions keeps the empty list from the initialiser, which lets the request
            // wrappers build default records with null list arguments.
            if (_regions != null)
            {
                Regions = _regions;
            }
            if (_payloaddef != null)
            {
                PayloadDef = _payloaddef;
            }
            Active = _active;
            Reservable = _reservable;
            Reserved = _reserved;
            IP = _ip;
            if (_portmapping != null)
            {
                PortMapping = _portmapping;
            }
            Handling = _handling;
            LocationType = _locationtype;
            // With the argument omitted, Created and Modified receive default(Timestamp), not the
            // new Timestamp() from the initialiser.
            Created = _created;
            Modified = _modified;
        }

        /// <summary>
        /// A null _copy leaves an all-default record. Otherwise the fields are copied across, with
        /// reference-type members shared, not cloned.
        /// </summary>
        public PayloadInfo(PayloadInfo _copy)
        {
            if (_copy == null)
            {
                return;
            }

            PayloadID = _copy.PayloadID;
            MachineID = _copy.MachineID;
            AllocationID = _copy.AllocationID;
            EnvID = _copy.EnvID;
            // Copy takes place only when the source list is non-null, so a source with a null list
            // still gives this copy an empty list.
            if (_copy.Regions != null)
            {
                Regions = _copy.Regions;
            }
            if (_copy.PayloadDef != null)
            {
                PayloadDef = _copy.PayloadDef;
            }
            Active = _copy.Active;
            Reservable = _copy.Reservable;
            Reserved = _copy.Reserved;
            IP = _copy.IP;
            if (_copy.PortMapping != null)
            {
                PortMapping = _copy.PortMapping;
            }
            Handling = _copy.Handling;
            LocationType = _copy.LocationType;
            Created = _copy.Created;
            Modified = _copy.Modified;
        }
    }
    /// <summary>
    /// Result of "payload_get": one page of items plus a count.
    /// </summary>
    public class PayloadGetOut
    {
        public List<PayloadInfo> Items = new List<PayloadInfo> () ;
        /// <summary>
        /// Count is a long here, while PayloadCountGetOut.Count is an int.
        /// </summary>
        public long Count = 0;

        public PayloadGetOut(
            List<PayloadInfo> _items = null,
            long _count = 0
            )
        {
            if (_items != null)
            {
                Items = _items;
            }
            Count = _count;
        }

        /// <summary>
        /// The Items list is shared with _copy when non-null, and stays an empty list otherwise.
        /// </summary>
        public PayloadGetOut(PayloadGetOut _copy)
        {
            if (_copy == null)
            {
                return;
            }

            if (_copy.Items != null)
            {
                Items = _copy.Items;
            }
            Count = _copy.Count;
        }
    }
    /// <summary>
    /// Result of "payload_getcount": just the count, which defaults to 0.
    /// </summary>
    public class PayloadCountGetOut
    {
        public int Count = 0;

        public PayloadCountGetOut(
            int _count = 0
            )
        {
            Count = _count;
        }

        public PayloadCountGetOut(PayloadCountGetOut _copy)
        {
            if (_copy == null)
            {
                return;
            }

            Count = _copy.Count;
        }
    }
    /// <summary>
    /// Input for "payload_search". Query and Size are sent as given, with no validation.
    /// </summary>
    public class PayloadSearchIn
    {
        public string Query = "";
        public int Size = 0;

        public PayloadSearchIn(
            string _query = "",
            int _size = 0
            )
        {
            Query = _query;
            Size = _size;
        }

        public PayloadSearchIn(PayloadSearchIn _copy)
        {
            if (_copy == null)
            {
                return;
            }

            Query = _copy.Query;
            Size = _copy.Size;
        }
    }
    /// <summary>
    /// Result of "payload_search". Items starts empty and is replaced only by a non-null list.
    /// </summary>
    public class PayloadSearchOut
    {
        public List<PayloadInfo> Items = new List<PayloadInfo> () ;

        public PayloadSearchOut(
            List<PayloadInfo> _items = null
            )
        {
            if (_items != null)
            {
                Items = _items;
            }
        }

        public PayloadSearchOut(PayloadSearchOut _copy)
        {
            if (_copy == null)
            {
                return;
            }

            if (_copy.Items != null)
            {
                Items = _copy.Items;
            }
        }
    }
    /// <summary>
    /// Input for "payload_create".
    /// </summary>
    public class PayloadCreateIn
    {
        public string AllocationID = "";
        public string MachineID = "";
        /// <summary>
        /// The default PayloadDef is replaced only by a non-null argument, so a create input always
        /// carries a definition object.
        /// </summary>
        public PayloadDef PayloadDef = new PayloadDef();
        public string Hostname = "";
        public int TTL = 0;

        public PayloadCreateIn(
            string _allocationid = "",
            string _machineid = "",
            PayloadDef _payloaddef = null,
            string _hostname = "",
            int _ttl = 0
            )
        {
            AllocationID = _allocationid;
            MachineID = _machineid;
            if (_payloaddef != null)
            {
                PayloadDef = _payloaddef;
            }
            Hostname = _hostname;
            TTL = _ttl;
        }

        /// <summary>
        /// A null _copy returns defaults. Otherwise PayloadDef is shared with _copy, not cloned.
        /// </summary>
        public PayloadCreateIn(PayloadCreateIn _copy)
        {
            if (_copy == null)
            {
                return;
            }

            AllocationID = _copy.AllocationID;
            MachineID = _copy.MachineID;
            if (_copy.PayloadDef != null)
            {
                PayloadDef = _copy.PayloadDef;
            }
            Hostname = _copy.Hostname;
            TTL = _copy.TTL;
        }
    }
    /// <summary>
    /// Input for "payload_update". It carries the target PayloadID, a PayloadDef, and a
    /// PayloadRelocate string sent as given.
    /// </summary>
    public class PayloadUpdateIn
    {
        public string PayloadID = "";
        public PayloadDef PayloadDef = new PayloadDef();
        public string PayloadRelocate = "";

        public PayloadUpdateIn(
            string _payloadid = "",
            PayloadDef _payloaddef = null,
            string _payloadrelocate = ""
            )
        {
            PayloadID = _payloadid;
            if (_payloaddef != null)
            {
                PayloadDef = _payloaddef;
            }
            PayloadRelocate = _payloadrelocate;
        }

        public PayloadUpdateIn(PayloadUpdateIn _copy)
        {
            if (_copy == null)
            {
                return;
            }

            PayloadID = _copy.PayloadID;
            if (_copy.PayloadDef != null)
            {
                PayloadDef = _copy.PayloadDef;
            }
            PayloadRelocate = _copy.PayloadRelocate;
        }
    }
    /// <summary>
    /// Input for "payload_resume". It has the same fields as PayloadCreateIn plus a PayloadID.
    /// </summary>
    public class PayloadResumeIn
    {
        public string PayloadID = "";
        public string AllocationID = "";
        public string MachineID = "";
        public PayloadDef PayloadDef = new PayloadDef();
        public string Hostname = "";
        public int TTL = 0;

        public PayloadResumeIn(
            string _payloadid = "",
            string _allocationid = "",
            string _machineid = "",
            PayloadDef _payloaddef = null,
            string _hostname = "",
            int _ttl = 0
            )
        {
            PayloadID = _payloadid;
            AllocationID = _allocationid;
            MachineID = _machineid;
            if (_payloaddef != null)
            {
                PayloadDef = _payloaddef;
            }
            Hostname = _hostname;
            TTL = _ttl;
        }

        public PayloadResumeIn(PayloadResumeIn _copy)
        {
            if (_copy == null)
            {
                return;
            }

            PayloadID = _copy.PayloadID;
            AllocationID = _copy.AllocationID;
            MachineID = _copy.MachineID;
            if (_copy.PayloadDef != null)
            {
                PayloadDef = _copy.PayloadDef;
            }
            Hostname = _copy.Hostname;
            TTL = _copy.TTL;
        }
    }
    /// <summary>
    /// Input for "payload_allocate". Count is an int with default 0, and it is not range-checked.
    /// </summary>
    public class PayloadAllocateIn
    {
        public string AllocationID = "";
        public string RegionID = "";
        public int Count = 0;

        public PayloadAllocateIn(
            string _allocationid = "",
            string _regionid = "",
            int _count = 0
            )
        {
            AllocationID = _allocationid;
            RegionID = _regionid;
            Count = _count;
        }

        public PayloadAllocateIn(PayloadAllocateIn _copy)
        {
            if (_copy == null)
            {
                return;
            }

            AllocationID = _copy.AllocationID;
            RegionID = _copy.RegionID;
            Count = _copy.Count;
        }
    }
    /// <summary>
    /// Input for "payload_stateinfo" and "payload_stateupdate", made of three ID lists that default
    /// to empty.
    /// </summary>
    public class PayloadStateGetIn
    {
        public List<string> AllocationIDs = new List<string> () ;
        public List<string> MachineIDs = new List<string> () ;
        public List<string> PayloadIDs = new List<string> () ;

        /// <summary>
        /// Each list argument is kept by reference when non-null; a null one leaves the empty
        /// default in place.
        /// </summary>
        public PayloadStateGetIn(
            List<string> _allocationids = null,
            List<string> _machineids = null,
            List<string> _payloadids = null
            )
        {
            if (_allocationids != null)
            {
                AllocationIDs = _allocationids;
            }
            if (_machineids != null)
            {
                MachineIDs = _machineids;
            }
            if (_payloadids != null)
            {
                PayloadIDs = _payloadids;
            }
        }

        /// <summary>
        /// The copy shares list instances with _copy, in the same way as PayloadGetIn's copy
        /// constructor.
        /// </summary>
        public PayloadStateGetIn(PayloadStateGetIn _copy)
        {
            if (_copy == null)
            {
                return;
            }

            if (_copy.AllocationIDs != null)
            {
                AllocationIDs = _copy.AllocationIDs;
            }
            if (_copy.MachineIDs != null)
            {
                MachineIDs = _copy.MachineIDs;
            }
            if (_copy.PayloadIDs != null)
            {
                PayloadIDs = _copy.PayloadIDs;
            }
        }
    }
    /// <summary>
    /// One entry of the state lists returned by "payload_stateinfo" and "payload_stateupdate".
    /// </summary>
    public class PayloadStateInfo
    {
        public string PayloadID = "";
        public int State = 0;
        public int PlayerCount = 0;
        /// <summary>
        /// Maps string keys to string values. It starts empty, and a non-null argument or copy
        /// source replaces it by reference.
        /// </summary>
        public Dictionary<string, string> PlayerList = new Dictionary<string, string> () ;

        public PayloadStateInfo(
            string _payloadid = "",
            int _state = 0,
            int _playercount = 0,
            Dictionary<string, string> _playerlist = null
            )
        {
            PayloadID = _payloadid;
            State = _state;
            PlayerCount = _playercount;
            if (_playerlist != null)
            {
                PlayerList = _playerlist;
            }
        }

        /// <summary>
        /// A null _copy yields an entry with empty strings, zeros and an empty dictionary.
        /// </summary>
        public PayloadStateInfo(PayloadStateInfo _copy)
        {
            if (_copy == null)
            {
                return;
            }

            PayloadID = _copy.PayloadID;
            State = _copy.State;
            PlayerCount = _copy.PlayerCount;
            if (_copy.PlayerList != null)
            {
                PlayerList = _copy.PlayerList;
            }
        }
    }
    /// <summary>
    /// Input for "payload_reservableset": the payload IDs plus the single Reservable flag to apply
    /// to them.
    /// </summary>
    public class PayloadReservableSetIn
    {
        public List<string> PayloadIDs = new List<string> () ;
        public bool Reservable = false;

        public PayloadReservableSetIn(
            List<string> _payloadids = null,
            bool _reservable = false
            )
        {
            if (_payloadids != null)
            {
                PayloadIDs = _payloadids;
            }
            Reservable = _reservable;
        }

        /// <summary>
        /// A null _copy leaves an empty ID list and false. Otherwise the list instance is shared
        /// with _copy.
        /// </summary>
        public PayloadReservableSetIn(PayloadReservableSetIn _copy)
        {
            if (_copy == null)
            {
                return;
            }

            if (_copy.PayloadIDs != null)
            {
                PayloadIDs = _copy.PayloadIDs;
            }
            Reservable = _copy.Reservable;
        }
    }
}
