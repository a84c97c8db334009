/*
 * Defines data holders for account operations: requests to delete a project, create or delete a
 * team or environment, and run a developer quick setup, plus the Team, Env, ServiceCfg,
 * setup-result and quota records. Every class follows one pattern: field initializers set empty
 * strings, zeros or fresh objects, a constructor with optional parameters overwrites them, and a
 * copy constructor clones another instance. Copy constructors copy strings and numbers by value
 * but assign list and Properties references, so an original and its copy share those objects. No
 * method does more than assignment, so any checking of the values happens elsewhere.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solrania {
    // AccountProjectDeleteIn: data from the client: project deletion
    public class AccountProjectDeleteIn : AccountChange {
        public string Proj = ""; // Project ID

        /// <summary>
        /// Forwards _base to AccountChange, so the request can be built on top of an existing
        /// change; with all defaults Proj is empty and the base constructor receives null.
        /// </summary>
        public AccountProjectDeleteIn(string _proj = "", AccountChange _base = null) : base(_base) { 
            Proj = _proj;
        }

        public AccountProjectDeleteIn(AccountProjectDeleteIn _copy) : base(_copy) { 
            // A null source returns early and leaves Proj at its empty-string initializer; the
            // base constructor has already been handed that same null.
            if (_copy == null) {
                return;
            }
            Proj = _copy.Proj;
        }
    }
        
    // Team defines a Solrania team
    public class Team : ItemCommon {
        public string ID = ""; // Team's ID
        public string Account = ""; // Account ID
        public string Desc = ""; // Description
        /// <summary>
        /// When the main constructor gets a null _devs, this empty list stays in place, so Devs is
        /// not null after construction.
        /// </summary>
        public List<string> Devs = new List<string>(); // List of developers

        public Team(string _id = "", string _account = "", string _desc = "", List<string> _devs = null, ItemCommon _base = null) : base(_base) { 
            ID = _id;
            this.Account = _account;
            Desc = _desc;
            // A supplied list is stored as-is, not copied, so later changes the caller makes to
            // that list show up in the team.
            if (_devs != null) {
                Devs = _devs;
            }
        }

        public Team(Team _copy) : base(_copy) { 
            if (_copy == null) {
                return;
            }
            ID = _copy.ID;
            this.Account = _copy.Account;
            Desc = _copy.Desc;
            // Assigns the source's list reference, so the copy and the original share one Devs
            // list and adding a developer to either changes both; a null list on the source leaves
            // the copy's own empty list.
            if (_copy.Devs != null) {
                Devs = _copy.Devs;
            }
        }
    }

    // AccountTeamCreateIn: data from the client: team creation
    public class AccountTeamCreateIn : AccountChange {
        public string Title = ""; // Team title
        public string Desc = ""; // Team description
        /// <summary>
        /// The cast to Variant fixes the type of the null third argument for overload resolution;
        /// each new instance gets its own Properties object here.
        /// </summary>
        public Properties Props = new Properties(0, "", (Variant)null); // Custom properties
        public List<string> Devs = new List<string>(); // List of Developer IDs

        public AccountTeamCreateIn(string _title = "", string _desc = "", Properties _props = null, List<string> _devs = null, AccountChange _base = null) : base(_base) { 
            Title = _title;
            Desc = _desc;
            // Null _props keeps the default Properties created above, and null _devs keeps the
            // empty list, so neither field ends up null through this constructor.
            if (_props != null) {
                Props = _props;
            }
            if (_devs != null) {
                Devs = _devs;
            }
        }

        public AccountTeamCreateIn(AccountTeamCreateIn _copy) : base(_copy) { 
            if (_copy == null) {
                return;
            }
            Title = _copy.Title;
            Desc = _copy.Desc;
            // Props and Devs are taken by reference, so the copy and the source share one
            // Properties object and one developer list.
            if (_copy.Props != null) {
                Props = _copy.Props;
            }
            if (_copy.Devs != null) {
                Devs = _copy.Devs;
            }
        }
    }
        
    // AccountTeamDeleteIn: data from the client: team deletion
    public class AccountTeamDeleteIn : AccountChange {
        public string Team = ""; // Team ID

        public AccountTeamDeleteIn(string _team = "", AccountChange _base = null) : base(_base) { 
            Team = _team;
        }

        public AccountTeamDeleteIn(AccountTeamDeleteIn _copy) : base(_copy) { 
            if (_copy == null) {
                return;
            }
            Team = _copy.Team;
        }
    }

    // AccountEnvCreateIn: data from the client: environment creation
    public class AccountEnvCreateIn {
        /// <summary>
        /// Unlike the project and team requests, this class has no base type, so it carries only
        /// these four fields.
        /// </summary>
        public string Proj = ""; // Project ID
        public string Title = ""; // Environment title
        public string Desc = ""; // Environment description
        public Properties Props = new Properties(0, "", (Variant)null); // Custom properties

        public AccountEnvCreateIn(string _proj = "", string _title = "", string _desc = "", Properties _props = null) { 
            Proj = _proj;
            Title = _title;
            Desc = _desc;
            if (_props != null) {
                Props = _props;
            }
        }

        /// <summary>
        /// With no base constructor involved, a null source just leaves Proj, Title, Desc and the
        /// default Props in place.
        /// </summary>
        public AccountEnvCreateIn(AccountEnvCreateIn _copy) { 
            if (_copy == null) {
                return;
            }
            Proj = _copy.Proj;
            Title = _copy.Title;
            Desc = _copy.Desc;
            if (_copy.Props != null) {
                Props = _copy.Props;
            }
        }
    }
        
    // ServiceCfg: service configuration
    public class ServiceCfg {
        public string ServiceType = ""; // Service type
        /// <summary>
        /// All counts start at zero; for example new ServiceCfg("x") yields MaxScale, CurScale,
        /// CloudScale, Busy and Idle all 0 and an empty Params.
        /// </summary>
        public int MaxScale = default(int); // Max scale
        public int CurScale = default(int); // Curr scale
        public int CloudScale = default(int); // New cloud scale
        public int Busy = default(int); // Number of busy instances
        public int Idle = default(int); // Number of idle instances
        public string Params = ""; // Service specific parameters

        public ServiceCfg(string _servicetype = "", int _maxscale = default(int), int _curscale = default(int), int _cloudscale = default(int), int _busy = default(int), int _idle = default(int), string _params = "") { 
            ServiceType = _servicetype;
            MaxScale = _maxscale;
            CurScale = _curscale;
            CloudScale = _cloudscale;
            Busy = _busy;
            Idle = _idle;
            Params = _params;
        }

        /// <summary>
        /// Every field is a string or an int, so unlike the other copy constructors this one yields
        /// a copy that shares no mutable state with the source.
        /// </summary>
        public ServiceCfg(ServiceCfg _copy) { 
            if (_copy == null) {
                return;
            }
            ServiceType = _copy.ServiceType;
            MaxScale = _copy.MaxScale;
            CurScale = _copy.CurScale;
            CloudScale = _copy.CloudScale;
            Busy = _copy.Busy;
            Idle = _copy.Idle;
            Params = _copy.Params;
        }
    }

    // Env defines a virtual universe of a project
    public class Env : ItemCommon {
        public string ID = ""; // Env's ID
        public string Proj = ""; // Project ID
        public string Account = ""; // Account ID
        public string Desc = ""; // Description
        public int MaxScale = default(int); // Max Scale
        public int CurScale = default(int); // Curr Scale
        /// <summary>
        /// Starts empty so an Env built without services has an empty list rather than null.
        /// </summary>
        public List<ServiceCfg> Services = new List<ServiceCfg>(); // Services configuration

        public Env(string _id = "", string _proj = "", string _account = "", string _desc = "", int _maxscale = default(int), int _curscale = default(int), List<ServiceCfg> _services = null, ItemCommon _base = null) : base(_base) { 
            ID = _id;
            this.Proj = _proj;
            this.Account = _account;
            Desc = _desc;
            MaxScale = _maxscale;
            CurScale = _curscale;
            // A supplied list is kept by reference, so the caller and the Env see the same
            // ServiceCfg entries.
            if (_services != null) {
                this.Services = _services;
            }
        }

        public Env(Env _copy) : base(_copy) { 
            if (_copy == null) {
                return;
            }
            ID = _copy.ID;
            this.Proj = _copy.Proj;
            this.Account = _copy.Account;
            Desc = _copy.Desc;
            MaxScale = _copy.MaxScale;
            CurScale = _copy.CurScale;
            // Only the list reference is copied: the ServiceCfg objects inside are the same
            // instances, so changing a service's scale through the copy also changes it in the
            // original.
            if (_copy.Services != null) {
                this.Services = _copy.Services;
            }
        }
    }

    // AccountEnvDeleteIn: data from the client: environment deletion
    public class AccountEnvDeleteIn {
        /// <summary>
        /// Deletion needs both the project and the environment ID; like AccountEnvCreateIn this
        /// class has no base type.
        /// </summary>
        public string Proj = ""; // Project ID
        public string Env = ""; // Environment ID

        public AccountEnvDeleteIn(string _proj = "", string _env = "") { 
            Proj = _proj;
            Env = _env;
        }

        public AccountEnvDeleteIn(AccountEnvDeleteIn _copy) { 
            if (_copy == null) {
                return;
            }
            Proj = _copy.Proj;
            Env = _copy.Env;
        }
    }
        
    // AccountDevQuickSetupIn: data from the client for a developer quick setup
    public class AccountDevQuickSetupIn {
        public string Login = ""; // Developer's login
        public string Title = ""; // Team Title
        public string PWHash = ""; // Password hash

        /// <summary>
        /// All three values are stored exactly as passed; no hashing or validation takes place in
        /// this constructor.
        /// </summary>
        public AccountDevQuickSetupIn(string _login = "", string _title = "", string _pwhash = "") { 
            Login = _login;
            Title = _title;
            PWHash = _pwhash;
        }

        public AccountDevQuickSetupIn(AccountDevQuickSetupIn _copy) { 
            if (_copy == null) {
                return;
            }
            Login = _copy.Login;
            Title = _copy.Title;
            PWHash = _copy.PWHash;
        }
    }
        
    // AccountDevQuickSetupOut: data to the client with information about the quick setup result
    public class AccountDevQuickSetupOut {
        public string Login = ""; // Login
        public string Account = ""; // Account ID
        public string User = ""; // User ID
        public string Dev = ""; // Developer ID
        public string Team = ""; // Team ID
        public string Proj = ""; // Project ID
        public string Env = ""; // Environment ID
        public string APIKey = ""; // API Key

        /// <summary>
        /// Parameters map one to one onto the fields in declaration order, so positional calls must
        /// keep that order: login, account, user, developer, team, project, environment, API key.
        /// </summary>
        public AccountDevQuickSetupOut(string _login = "", string _account = "", string _user = "", string _dev = "", string _team = "", string _proj = "", string _env = "", string _apikey = "") { 
            Login = _login;
            this.Account = _account;
            this.User = _user;
            Dev = _dev;
            this.Team = _team;
            this.Proj = _proj;
            this.Env = _env;
            this.APIKey = _apikey;
        }

        /// <summary>
        /// A null source leaves every ID empty; otherwise all eight strings are copied, and since
        /// strings are immutable the copy shares nothing mutable with the source.
        /// </summary>
        public AccountDevQuickSetupOut(AccountDevQuickSetupOut _copy) { 
            if (_copy == null) {
                return;
            }
            Login = _copy.Login;
            this.Account = _copy.Account;
            this.User = _copy.User;
            Dev = _copy.Dev;
            this.Team = _copy.Team;
            this.Proj = _copy.Proj;
            this.Env = _copy.Env;
            this.APIKey = _copy.APIKey;
        }
    }

    // AccountQuotaInfo: information about account quota
    public class AccountQuotaInfo {
        public string Account = ""; // Account ID
        /// <summary>
        /// Both quotas default to zero, so an instance built from the account ID alone reports 0
        /// for QuotaCL and QuotaBM.
        /// </summary>
        public int QuotaCL = default(int); // CL Quota for the account
        public int QuotaBM = default(int); // BM Quota for the account

        public AccountQuotaInfo(string _account = "", int _quotacl = default(int), int _quotabm = default(int)) { 
            this.Account = _account;
            QuotaCL = _quotacl;
            QuotaBM = _quotabm;
        }

        /// <summary>
        /// Copies the account ID and both quota values; a null source leaves the empty ID and zero
        /// quotas from the initializers.
        /// </summary>
        public AccountQuotaInfo(AccountQuotaInfo _copy) { 
            if (_copy == null) {
                return;
            }
            this.Account = _copy.Account;
            QuotaCL = _copy.QuotaCL;
            QuotaBM = _copy.QuotaBM;
        }
    }
}
