/*
 * Plain data classes for developer records, password hash and reset requests, provider
 * credentials, accounts and projects. Every class has a constructor whose parameters are all
 * optional, plus a copy constructor. String fields start as empty strings, and list and Properties
 * fields start as fresh instances. Constructors replace those instances only with non-null
 * arguments, so they are non-null right after construction. Copy constructors leave all fields at
 * their initial values when the source is null; otherwise they assign list and Properties
 * references directly, so copy and source share those objects. Developer, Account and Proj pass an
 * ItemCommon to their base constructor, and AccountProjectCreateIn does the same with
 * AccountChange.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace Solrania {
	/// <summary>
	/// Request data with a role, login, title, description, account ID and password hash, plus a
	/// Properties value.
	/// </summary>
	public class AccountDeveloperCreateIn {

		public sbyte AccountRole;
		public string Login = "";
		public string Title = "";
		public string Desc = "";
		public string AccountID = "";
		public string PWHash = "";
		/// <summary>
		/// Starts as Properties(0, "", null); either constructor keeps this instance when given a
		/// null Props, so the field is non-null right after construction.
		/// </summary>
		public Properties Props = new Properties(0, "", null);

		/// <summary>
		/// String arguments are stored as passed, so an explicit null string is kept as null; only
		/// _props falls back to its initializer.
		/// </summary>
		public AccountDeveloperCreateIn ( string _login = "", string _title = "", string _desc = "", string _accountid = "", sbyte _accountrole = 0, string _pwhash = "", Properties _props = null ) {
			Login = _login;
			Title = _title;
			Desc = _desc;
			AccountID = _accountid;
			AccountRole = _accountrole;
			PWHash = _pwhash;
			if (_props != null) {
				Props = _props;
			}
		}

		/// <summary>
		/// A null _copy leaves every field at its initializer value; otherwise Props is the same
		/// object as _copy.Props, so edits through either instance show in both.
		/// </summary>
		public AccountDeveloperCreateIn( AccountDeveloperCreateIn _copy ) {
			if (_copy == null) {
				return;
			}
			Login = _copy.Login;
			Title = _copy.Title;
			Desc = _copy.Desc;
			AccountID = _copy.AccountID;
			AccountRole = _copy.AccountRole;
			PWHash = _copy.PWHash;
			if (_copy.Props != null) {
				Props = _copy.Props;
			}
		}
	}

	/// <summary>
	/// Developer record on top of ItemCommon, holding identifiers, role, password hash, last login,
	/// string lists of projects and teams, and revocation fields.
	/// </summary>
	public class Developer : ItemCommon {

		public string ID = "";
		public string Account = "";
		public sbyte Role;
		public string Login = "";
		public string Desc = "";
		public string PWHash = "";
		/// <summary>
		/// Timestamp fields have no initializer; the first constructor sets them to
		/// default(Timestamp) unless values are passed.
		/// </summary>
		public Timestamp LastLogin ;
		public List<string> Projects = new List<string>();
		public List<string> Teams = new List<string>();
		public bool Revoked;
		public Timestamp RevokedAt ;
		public Timestamp PasswordRequestExpiry ;

		/// <summary>
		/// _base goes to ItemCommon before this body runs. Null _projects or _teams keep the empty
		/// lists from the initializers, so new Developer().Projects.Count is 0 rather than a null
		/// reference.
		/// </summary>
		public Developer ( string _id = "", string _account = "", sbyte _role = 0, string _login = "", string _desc = "", string _pwhash = "", Timestamp _lastlogin = default(Timestamp), List<string> _projects = null, List<string> _teams = null, bool _revoked = false, Timestamp _revokedat = default(Timestamp), Timestamp _passwordrequestexpiry = default(Timestamp), ItemCommon _base = null ) : base(_base) {
			ID = _id;
			Account = _account;
			Role = _role;
			Login = _login;
			Desc = _desc;
			PWHash = _pwhash;
			LastLogin = _lastlogin;
			if (_projects != null) {
				Projects = _projects;
			}
			if (_teams != null) {
				Teams = _teams;
			}
			Revoked = _revoked;
			RevokedAt = _revokedat;
			PasswordRequestExpiry = _passwordrequestexpiry;
		}

		/// <summary>
		/// base(_copy) runs before the null check, so ItemCommon's constructor also receives null
		/// when _copy is null.
		/// </summary>
		public Developer( Developer _copy ) :base(_copy) {
			if (_copy == null) {
				return;
			}
			ID = _copy.ID;
			Account = _copy.Account;
			Role = _copy.Role;
			Login = _copy.Login;
			Desc = _copy.Desc;
			PWHash = _copy.PWHash;
			LastLogin = _copy.LastLogin;
			if (_copy.Projects != null) {
				// Shared reference: after var d2 = new Developer(d1), d2.Projects.Add("p") also
				// adds "p" to d1.Projects; the same holds for Teams.
				Projects = _copy.Projects;
			}
			if (_copy.Teams != null) {
				Teams = _copy.Teams;
			}
			Revoked = _copy.Revoked;
			RevokedAt = _copy.RevokedAt;
			PasswordRequestExpiry = _copy.PasswordRequestExpiry;
		}
	}

	/// <summary>
	/// Four string fields linking a developer ID and an account ID to two hash values; both
	/// constructors copy them one to one.
	/// </summary>
	public class AccountDeveloperCreatePwHashIn {

		public string DevID = "";
		public string AccountID = "";
		public string Hash = "";
		public string PWHash = "";

		public AccountDeveloperCreatePwHashIn ( string _devid = "", string _accountid = "", string _hash = "", string _pwhash = "") {
			DevID = _devid;
			AccountID = _accountid;
			Hash = _hash;
			PWHash = _pwhash;
		}

		public AccountDeveloperCreatePwHashIn( AccountDeveloperCreatePwHashIn _copy ) {
			if (_copy == null) {
				return;
			}
			DevID = _copy.DevID;
			AccountID = _copy.AccountID;
			Hash = _copy.Hash;
			PWHash = _copy.PWHash;
		}
	}

	/// <summary>
	/// Holds the current and the new password hash side by side.
	/// </summary>
	public class AccountDeveloperSetPwHashIn {

		public string CurrentPWHash = "";
		public string NewPWHash = "";

		public AccountDeveloperSetPwHashIn ( string _currentpwhash = "", string _newpwhash = "") {
			CurrentPWHash = _currentpwhash;
			NewPWHash = _newpwhash;
		}

		public AccountDeveloperSetPwHashIn( AccountDeveloperSetPwHashIn _copy ) {
			if (_copy == null) {
				return;
			}
			CurrentPWHash = _copy.CurrentPWHash;
			NewPWHash = _copy.NewPWHash;
		}
	}

	/// <summary>
	/// Pairs an email string with a token string.
	/// </summary>
	public class AccountDeveloperPasswordResetIn {

		public string Email = "";
		public string Token = "";

		public AccountDeveloperPasswordResetIn ( string _email = "", string _token = "") {
			Email = _email;
			Token = _token;
		}

		public AccountDeveloperPasswordResetIn( AccountDeveloperPasswordResetIn _copy ) {
			if (_copy == null) {
				return;
			}
			Email = _copy.Email;
			Token = _copy.Token;
		}
	}

	/// <summary>
	/// Carries an email, a hash, and a password hash with its confirmation hash; nothing here
	/// compares the two.
	/// </summary>
	public class AccountDeveloperPasswordResetExecuteRequestIn {

		public string Email = "";
		public string Hash = "";
		public string PasswordHash = "";
		public string PasswordConfirmHash = "";

		public AccountDeveloperPasswordResetExecuteRequestIn ( string _email = "", string _hash = "", string _passwordhash = "", string _passwordconfirmhash = "") {
			Email = _email;
			Hash = _hash;
			PasswordHash = _passwordhash;
			PasswordConfirmHash = _passwordconfirmhash;
		}

		public AccountDeveloperPasswordResetExecuteRequestIn( AccountDeveloperPasswordResetExecuteRequestIn _copy ) {
			if (_copy == null) {
				return;
			}
			Email = _copy.Email;
			Hash = _copy.Hash;
			PasswordHash = _copy.PasswordHash;
			PasswordConfirmHash = _copy.PasswordConfirmHash;
		}
	}

	/// <summary>
	/// Credential set for one provider: username and password, API key and secret fields, plus the
	/// Azure and Google groups; unset fields stay empty strings.
	/// </summary>
	public class ProvisioningAccount {

		public string ProviderID = "";
		public string ProviderName = "";

		public bool SpawnInstances;

		public string Username = "";
		public string Password = "";

		public string APIKey = "";

		public string SecretID = "";
		public string SecretKey = "";

		// Azure credentials
		public string SubscriptionID = "";
		public string TenantID = "";
		public string ClientID = "";
		public string ClientSecret = "";

		// Google cloud credentials
		public string ProjectID = "";
		public string GcpCredentialsFile = "";
		public string GcpFileName = "";
		public Timestamp GcpUploadFileDate;

		/// <summary>
		/// All sixteen parameters are optional and each is assigned straight to its field without
		/// checks, so a null string argument is stored as null.
		/// </summary>
		public ProvisioningAccount ( string _providerid = "", string _providername = "", bool _spawninstances = false, string _username = "", string _password = "", string _apikey = "", string _secretid = "", string _secretkey = "", string _subscriptionid = "", string _tenantid = "", string _clientid = "", string _clientsecret = "", string _projectid = "", string _gcpcredentialsfile = "", string _gcpfilename = "", Timestamp _gcpuploadfiledate = default(Timestamp)) {
			ProviderID = _providerid;
			ProviderName = _providername;
			SpawnInstances = _spawninstances;
			Username = _username;
			Password = _password;
			APIKey = _apikey;
			SecretID = _secretid;
			SecretKey = _secretkey;
			SubscriptionID = _subscriptionid;
			TenantID = _tenantid;
			ClientID = _clientid;
			ClientSecret = _clientsecret;
			ProjectID = _projectid;
			GcpCredentialsFile = _gcpcredentialsfile;
			GcpFileName = _gcpfilename;
			GcpUploadFileDate = _gcpuploadfiledate ;
		}

		/// <summary>
		/// Every field here is a string, bool or Timestamp, so unlike the list-holding classes no
		/// list is shared with _copy.
		/// </summary>
		public ProvisioningAccount( ProvisioningAccount _copy ) {
			if (_copy == null) {
				return;
			}
			ProviderID = _copy.ProviderID;
			ProviderName = _copy.ProviderName;
			SpawnInstances = _copy.SpawnInstances;
			Username = _copy.Username;
			Password = _copy.Password;
			APIKey = _copy.APIKey;
			SecretID = _copy.SecretID;
			SecretKey = _copy.SecretKey;
			SubscriptionID = _copy.SubscriptionID;
			TenantID = _copy.TenantID;
			ClientID = _copy.ClientID;
			ClientSecret = _copy.ClientSecret;
			ProjectID = _copy.ProjectID;
			GcpCredentialsFile = _copy.GcpCredentialsFile;
			GcpFileName = _copy.GcpFileName;
			GcpUploadFileDate = _copy.GcpUploadFileDate;
		}
	}

	/// <summary>
	/// Input for creating an account: description, email, company, address fields, a Properties
	/// value and a list of ProvisioningAccount entries.
	/// </summary>
	public class AccountCreateIn {

		public string Title = "";
		public string Desc = "";
		public string EMail = "";
		public string Company = "";
		public string Department = "";
		public string Country = "";
		public string ZIP = "";
		public string City = "";
		public string StreetAddr = "";
		public Properties Props = new Properties(0, "", null);
		public List<ProvisioningAccount> ProvisioningAccounts = new List<ProvisioningAccount>();

		/// <summary>
		/// Null _props or _provisioningaccounts keep the fresh defaults; non-null ones are stored
		/// as given, so the caller's list becomes this object's list.
		/// </summary>
		public AccountCreateIn (string _title = "", string _desc = "", string _email = "", string _company = "", string _department = "", string _country = "", string _zip = "", string _city = "", string _streetaddr = "", Properties _props = null, List<ProvisioningAccount> _provisioningaccounts = null) {
			Title = _title;
			Desc = _desc;
			EMail = _email;
			Company = _company;
			Department = _department;
			Country = _country;
			ZIP = _zip;
			City = _city;
			StreetAddr = _streetaddr;
			if (_props != null) {
				Props = _props;
			}
			if (_provisioningaccounts != null) {
				ProvisioningAccounts = _provisioningaccounts;
			}
		}

		public AccountCreateIn( AccountCreateIn _copy ) {
			if (_copy == null) {
				return;
			}
			Title = _copy.Title;
			Desc = _copy.Desc;
			EMail = _copy.EMail;
			Company = _copy.Company;
			Department = _copy.Department;
			Country = _copy.Country;
			ZIP = _copy.ZIP;
			City = _copy.City;
			StreetAddr = _copy.StreetAddr;
			if (_copy.Props != null) {
				Props = _copy.Props;
			}
			if (_copy.ProvisioningAccounts != null) {
				// The list and the ProvisioningAccount objects in it are the same instances as in
				// _copy, so editing a credential through either object changes both.
				ProvisioningAccounts = _copy.ProvisioningAccounts;
			}
		}
	}

	/// <summary>
	/// Account record on top of ItemCommon with string lists of managers, projects, teams and
	/// developers, contact and address fields, and provider credentials.
	/// </summary>
	public class Account : ItemCommon {

		public string ID = "";
		public List<string> Managers = new List<string>();
		public List<string> Projects = new List<string>();
		public List<string> Teams = new List<string>();
		public List<string> Devs = new List<string>();
		public string Desc = "";
		public string EMail = "";
		public string Company = "";
		public string Department = "";
		public string Country = "";
		public string ZIP = "";
		public string City = "";
		public string StreetAddr = "";
		public List<ProvisioningAccount> ProvisioningAccounts = new List<ProvisioningAccount>();

		/// <summary>
		/// Each of the five list parameters falls back to its empty-list initializer when null;
		/// _base is forwarded to ItemCommon first.
		/// </summary>
		public Account (string _id = "", List<string> _managers = null, List<string> _projects = null, List<string> _teams = null, List<string> _devs = null, string _desc = "", string _email = "", string _company = "", string _department = "", string _country = "", string _zip = "", string _city = "", string _streetaddr = "", List<ProvisioningAccount> _provisioningaccounts = null, ItemCommon _base = null) : base(_base) {
			ID = _id;
			if (_managers != null) {
				Managers = _managers;
			}
			if (_projects != null) {
				Projects = _projects;
			}
			if (_teams != null) {
				Teams = _teams;
			}
			if (_devs != null) {
				Devs = _devs;
			}
			Desc = _desc;
			EMail = _email;
			Company = _company;
			Department = _department;
			Country = _country;
			ZIP = _zip;
			City = _city;
			StreetAddr = _streetaddr;
			if (_provisioningaccounts != null) {
				ProvisioningAccounts = _provisioningaccounts;
			}
		}

		/// <summary>
		/// The list fields below are shared with _copy rather than duplicated.
		/// </summary>
		public Account( Account _copy ) :base(_copy) {
			// ItemCommon's copy constructor has already run with _copy by this point, whether it
			// is null or not.
			if (_copy == null) {
				return;
			}
			ID = _copy.ID;
			if (_copy.Managers != null) {
				Managers = _copy.Managers;
			}
			if (_copy.Projects != null) {
				Projects = _copy.Projects;
			}
			if (_copy.Teams != null) {
				Teams = _copy.Teams;
			}
			if (_copy.Devs != null) {
				Devs = _copy.Devs;
			}
			Desc = _copy.Desc;
			EMail = _copy.EMail;
			Company = _copy.Company;
			Department = _copy.Department;
			Country = _copy.Country;
			ZIP = _copy.ZIP;
			City = _copy.City;
			StreetAddr = _copy.StreetAddr;
			if (_copy.ProvisioningAccounts != null) {
				ProvisioningAccounts = _copy.ProvisioningAccounts;
			}
		}
	}

	/// <summary>
	/// Carries one account string, which AccountProjectCreateIn inherits.
	/// </summary>
	public class AccountChange {

		public string Account = "";

		public AccountChange ( string _account = "") {
			Account = _account;
		}

		public AccountChange( AccountChange _copy ) {
			if (_copy == null) {
				return;
			}
			Account = _copy.Account;
		}
	}

	public class AccountProjectCreateIn : AccountChange {

		public string Title = "";
		public string Desc = "";
		public Properties Props = new Properties(0, "", null);

		/// <summary>
		/// _base feeds AccountChange's copy constructor: new AccountProjectCreateIn("T", "", null,
		/// new AccountChange("a1")) gets Account "a1", while the default null leaves Account as an
		/// empty string.
		/// </summary>
		public AccountProjectCreateIn ( string _title = "", string _desc = "", Properties _props = null, AccountChange _base = null) : base(_base) {
			Title = _title;
			Desc = _desc;
			if (_props != null) {
				Props = _props;
			}
		}

		/// <summary>
		/// Passing _copy to base copies Account through AccountChange before Title, Desc and Props
		/// are set here.
		/// </summary>
		public AccountProjectCreateIn( AccountProjectCreateIn _copy ) :base(_copy) {
			if (_copy == null) {
				return;
			}
			Title = _copy.Title;
			Desc = _copy.Desc;
			if (_copy.Props != null) {
				Props = _copy.Props;
			}
		}
	}

	/// <summary>
	/// ID and title pair stored in Proj.Envs.
	/// </summary>
	public class ProjEnvInfo {

		public string ID = "";
		public string Title = "";

		public ProjEnvInfo ( string _id = "", string _title = "" ) {
			ID = _id;
			Title = _title;
		}

		public ProjEnvInfo( ProjEnvInfo _copy ) {
			if (_copy == null) {
				return;
			}
			ID = _copy.ID;
			Title = _copy.Title;
		}
	}

	/// <summary>
	/// Project record on top of ItemCommon with an owning account string, a description and a list
	/// of ProjEnvInfo entries.
	/// </summary>
	public class Proj : ItemCommon {

		public string ID = "";
		public string Account = "";
		public string Desc = "";
		public List<ProjEnvInfo> Envs = new List<ProjEnvInfo>();

		/// <summary>
		/// A null _envs keeps the empty list, so Envs.Count is 0 for new Proj().
		/// </summary>
		public Proj ( string _id = "", string _account = "", string _desc = "", List<ProjEnvInfo> _envs = null, ItemCommon _base = null) : base(_base) {
			ID = _id;
			Account = _account;
			Desc = _desc;
			if (_envs != null) {
				Envs = _envs;
			}
		}

		/// <summary>
		/// Envs is shared with _copy rather than duplicated.
		/// </summary>
		public Proj( Proj _copy ) :base(_copy) {
			// A null _copy leaves ID, Account and Desc empty and Envs as a fresh empty list.
			if (_copy == null) {
				return;
			}
			ID = _copy.ID;
			Account = _copy.Account;
			Desc = _copy.Desc;
			if (_copy.Envs != null) {
				// The ProjEnvInfo items inside the list are the same objects too, so changing an
				// entry's Title through the copy also changes it in _copy.
				Envs = _copy.Envs;
			}
		}
	}
}
