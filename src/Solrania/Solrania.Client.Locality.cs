/*
 * Defines filter inputs for locality lookups and the Region and Provider records.
 * LocalityLocationGetIn, LocalityRegionGetIn and LocalityProviderGetIn carry lists of IDs, names
 * and other keys, plus a region string or provider flags. Region and Provider add their own fields
 * on top of ItemCommon. Each class has a field-by-field constructor and a copy constructor, and
 * the list-holding classes share list objects rather than duplicating them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Solrania;

namespace Solrania {
/// <summary>
/// Every list field starts as an empty list, and the constructor replaces one only when its
/// argument is non-null. Passing null therefore yields an empty list, not a null field.
/// </summary>
public class LocalityLocationGetIn {
public List<string> LocationIDs = new List<string>();
public List<string> DisplayNames = new List<string>();
public List<string> Providers = new List<string>();
public List<string> LocationType = new List<string>();
public String WithinRegion = "";
public LocalityLocationGetIn(List<string> _locationids = null, List<string> _displaynames = null, List<string> _providers = null, List<string> _locationtype = null, string _withinregion = "") {
    // The caller's list object itself is stored, so later changes the caller makes to it show up
    // here.
    if (_locationids != null) {
        LocationIDs = _locationids;
    }
    if (_displaynames != null) {
        DisplayNames = _displaynames;
    }
    if (_providers != null) {
        Providers = _providers;
    }
    if (_locationtype != null) {
        LocationType = _locationtype;
    }
    WithinRegion = _withinregion;
}
/// <summary>
/// The copy shares each list with _copy, so adding to one adds to both. A null _copy or a null list
/// in it leaves the empty defaults in place.
/// </summary>
public LocalityLocationGetIn(LocalityLocationGetIn _copy) {
    if (_copy == null) {
        return;
    }
    if (_copy.LocationIDs != null) {
        this.LocationIDs = _copy.LocationIDs;
    }
    if (_copy.DisplayNames != null) {
        this.DisplayNames = _copy.DisplayNames;
    }
    if (_copy.Providers != null) {
        this.Providers = _copy.Providers;
    }
    if (_copy.LocationType != null) {
        this.LocationType = _copy.LocationType;
    }
    this.WithinRegion = _copy.WithinRegion;
}
}

/// <summary>
/// Follows the same null-to-empty and list-sharing rules as LocalityLocationGetIn.
/// </summary>
public class LocalityRegionGetIn {
public List<string> RegionIDs = new List<string>();
public List<string> DisplayNames = new List<string>();
public List<string> ContainsLocations = new List<string>();
public LocalityRegionGetIn(List<string> _regionids = null, List<string> _displaynames = null, List<string> _containslocations = null) {
    if (_regionids != null) {
        RegionIDs = _regionids;
    }
    if (_displaynames != null) {
        DisplayNames = _displaynames;
    }
    if (_containslocations != null) {
        ContainsLocations = _containslocations;
    }
}
public LocalityRegionGetIn(LocalityRegionGetIn _copy) {
    if (_copy == null) {
        return;
    }
    if (_copy.RegionIDs != null) {
        this.RegionIDs = _copy.RegionIDs;
    }
    if (_copy.DisplayNames != null) {
        this.DisplayNames = _copy.DisplayNames;
    }
    if (_copy.ContainsLocations != null) {
        this.ContainsLocations = _copy.ContainsLocations;
    }
}
}

/// <summary>
/// base(_base) fills the ItemCommon part. In the copy constructor, base(_copy) runs before the null
/// check, so a null _copy still reaches ItemCommon.
/// </summary>
public class Region : ItemCommon {
public String RegionID = "";
public String DisplayName = "";
public Region(string _regionid = "", string _displayname = "", ItemCommon _base = null) : base(_base) {
    RegionID = _regionid;
    DisplayName = _displayname;
}
public Region(Region _copy) : base(_copy) {
    if (_copy == null) {
        return;
    }
    this.RegionID = _copy.RegionID;
    this.DisplayName = _copy.DisplayName;
}
}

public class LocalityProviderGetIn {
public List<string> ProviderIDs = new List<string>();
public List<string> Names = new List<string>();
/// <summary>
/// Both flags default to false and are set independently; nothing here ties one to the other.
/// </summary>
public bool GetClientProvisionable = false;
public bool GetNonClientProvisionable = false;
public LocalityProviderGetIn(List<string> _providerids = null, List<string> _names = null, bool _getclientprovisionable = false, bool _getnonclientprovisionable = false) {
    if (_providerids != null) {
        ProviderIDs = _providerids;
    }
    if (_names != null) {
        Names = _names;
    }
    GetClientProvisionable = _getclientprovisionable;
    GetNonClientProvisionable = _getnonclientprovisionable;
}
public LocalityProviderGetIn(LocalityProviderGetIn _copy) {
    if (_copy == null) {
        return;
    }
    if (_copy.ProviderIDs != null) {
        this.ProviderIDs = _copy.ProviderIDs;
    }
    if (_copy.Names != null) {
        this.Names = _copy.Names;
    }
    this.GetClientProvisionable = _copy.GetClientProvisionable;
    this.GetNonClientProvisionable = _copy.GetNonClientProvisionable;
}
}

/// <summary>
/// The constructors follow Region's pattern: the ItemCommon part comes from the base constructor,
/// and the four fields are copied only when _copy is non-null.
/// </summary>
public class Provider : ItemCommon {
public String ProviderID = "";
public String Name = "";
public bool ClientProvisionable = false;
public bool ProvisioningAllowed = false;
public Provider(string _providerid = "", string _name = "", bool _clientprovisionable = false, bool _provisioningallowed = false, ItemCommon _base = null) : base(_base) {
    ProviderID = _providerid;
    Name = _name;
    ClientProvisionable = _clientprovisionable;
    ProvisioningAllowed = _provisioningallowed;
}
public Provider(Provider _copy) : base(_copy) {
    if (_copy == null) {
        return;
    }
    this.ProviderID = _copy.ProviderID;
    this.Name = _copy.Name;
    this.ClientProvisionable = _copy.ClientProvisionable;
    this.ProvisioningAllowed = _copy.ProvisioningAllowed;
}
}

} // Solrania
