using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Solrania{
/// <summary>
/// Static entry points for the account service. Each call has a factory that builds the request, a
/// Done method that decodes the response, and a nested request class whose Run sends the request,
/// runs Done, then invokes the callback.
/// </summary>
public class ApiAccount 
{

/// <summary>
/// Callbacks receive the decoded result and the error string together. The result holds its default
/// value whenever the error is set or the body could not be decoded.
/// </summary>
public delegate void DevelopercreateDelegate(string result, string error);
//Create creates a developer account to the service.
//Password should be a secure hash of the actual password.
public static DevelopercreateRequest Developercreate(
    AccountDeveloperCreateIn input, Context ctx = null)
{
    // A null context falls back to the shared default context, so every call made without one goes
    // through the same Context.Def settings.
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DevelopercreateRequest();
    // This only builds the request and does not send it. Nothing goes over the wire until Start or
    // Run is called on the returned object.
    rqi.rq = Client.CreateRequest(
        ctx, "account_developercreate", input);
    return rqi;
}
/// <summary>
/// Reads the finished request into the wrapper. Run calls this after Send completes and before the
/// callback, so Result and Error are filled by the time the delegate runs.
/// </summary>
public static void DevelopercreateDone(DevelopercreateRequest rq)
{
    // Error is copied before any decoding, so the callback sees the transport or service error
    // even when no result could be read.
    rq.Error = rq.rq.Error;
    // The Result is replaced only when the response body decodes to a JSON object. Otherwise it
    // keeps the empty string set on the request field, so an empty Result alone does not mean
    // failure; check Error.
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // The empty string passed to ToObject is the template that tells the decoder which type to
        // produce. The cast must name the same type, or this line throws at runtime.
        rq.Result = ((string)rsp.ToObject(
            "", true, null));
    }
}
public delegate void DeveloperinviteDelegate(string result, string error);
//Invite creates a developer account to the service and sends an
//invitation email to it.
public static DeveloperinviteRequest Developerinvite(
    AccountDeveloperCreateIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DeveloperinviteRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_developerinvite", input);
    return rqi;
}
public static void DeveloperinviteDone(DeveloperinviteRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        rq.Result = ((string)rsp.ToObject(
            "", true, null));
    }
}
public delegate void DevelopergetDelegate(Developer result, string error);
/// <summary>
/// Fetches one developer by the id string given as input.
/// </summary>
public static DevelopergetRequest Developerget(
    string input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DevelopergetRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_developerget", input);
    return rqi;
}
public static void DevelopergetDone(DevelopergetRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // The template Developer passed here must match the constructor defaults of
        // DevelopergetRequest.Result. Otherwise a request whose response is not a JSON object
        // reports a different empty value than a decoded one would.
        rq.Result = ((Developer)rsp.ToObject(
            new Developer("", "", 
                (sbyte)0, "", "", "", 
                default(Timestamp), null, 
                null, false, 
                default(Timestamp), default(Timestamp), 
                null), true, null));
    }
}
public delegate void DevelopersgetDelegate(System.Collections.Generic.List<Developer> result, string error);
//Gets get multiple developers by their ids.
//Any invalid id will result in an empty result array.
public static DevelopersgetRequest Developersget(
    string input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DevelopersgetRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_developersget", input);
    return rqi;
}
public static void DevelopersgetDone(DevelopersgetRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // A fresh empty list is the template, so the callback gets an empty list rather than null
        // when nothing decodes. Per the comment above, a single bad id also yields an empty list,
        // so empty does not by itself mean the ids were absent.
        rq.Result = ((System.Collections.Generic.List<Developer>)rsp.ToObject(
            new System.Collections.Generic.List<Developer>(), true, null));
    }
}
public delegate void DeveloperupdateDelegate(string error);
//Updates update all developer's information in one operation.
public static DeveloperupdateRequest Developerupdate(
    Developer input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DeveloperupdateRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_developerupdate", input);
    return rqi;
}
public static void DeveloperupdateDone(DeveloperupdateRequest rq)
{
    // Update calls return no payload. Only the error is read, and any response body is ignored.
    rq.Error = rq.rq.Error;
}
public delegate void DevelopercreatepwhashDelegate(Developer result, string error);
//Creates a developer with given attributes.
public static DevelopercreatepwhashRequest Developercreatepwhash(
    AccountDeveloperCreatePwHashIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DevelopercreatepwhashRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_developercreatepwhash", input);
    return rqi;
}
public static void DevelopercreatepwhashDone(DevelopercreatepwhashRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        rq.Result = ((Developer)rsp.ToObject(
            new Developer("", "", 
                (sbyte)0, "", "", "", 
                default(Timestamp), null, 
                null, false, 
                default(Timestamp), default(Timestamp), 
                null), true, null));
    }
}
public delegate void DevelopersetpwhashDelegate(Developer result, string error);
/// <summary>
/// Sets a developer's password hash. The response is decoded into the updated Developer.
/// </summary>
public static DevelopersetpwhashRequest Developersetpwhash(
    AccountDeveloperSetPwHashIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DevelopersetpwhashRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_developersetpwhash", input);
    return rqi;
}
public static void DevelopersetpwhashDone(DevelopersetpwhashRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        rq.Result = ((Developer)rsp.ToObject(
            new Developer("", "", 
                (sbyte)0, "", "", "", 
                default(Timestamp), null, 
                null, false, 
                default(Timestamp), default(Timestamp), 
                null), true, null));
    }
}
public delegate void DeveloperrevokeDelegate(string error);
/// <summary>
/// Revokes by the given id string. Only an error can come back.
/// </summary>
public static DeveloperrevokeRequest Developerrevoke(
    string input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DeveloperrevokeRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_developerrevoke", input);
    return rqi;
}
public static void DeveloperrevokeDone(DeveloperrevokeRequest rq)
{
    rq.Error = rq.rq.Error;
}
public delegate void DeveloperpasswordresetrequestDelegate(string error);
/// <summary>
/// Starts a password reset. The service returns no payload, so success is an empty Error.
/// </summary>
public static DeveloperpasswordresetrequestRequest Developerpasswordresetrequest(
    AccountDeveloperPasswordResetIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DeveloperpasswordresetrequestRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_developerpasswordresetrequest", input);
    return rqi;
}
public static void DeveloperpasswordresetrequestDone(DeveloperpasswordresetrequestRequest rq)
{
    rq.Error = rq.rq.Error;
}
public delegate void DeveloperpasswordresetDelegate(string error);
/// <summary>
/// Completes a password reset with the data in the input object. Only an error is reported back.
/// </summary>
public static DeveloperpasswordresetRequest Developerpasswordreset(
    AccountDeveloperPasswordResetExecuteRequestIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DeveloperpasswordresetRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_developerpasswordreset", input);
    return rqi;
}
public static void DeveloperpasswordresetDone(DeveloperpasswordresetRequest rq)
{
    rq.Error = rq.rq.Error;
}
public delegate void DeveloperispasswordresethashexpiredDelegate(bool result, string error);
/// <summary>
/// Asks whether the given reset hash has expired. The answer is decoded as a bool.
/// </summary>
public static DeveloperispasswordresethashexpiredRequest Developerispasswordresethashexpired(
    string input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DeveloperispasswordresethashexpiredRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_developerispasswordresethashexpired", input);
    return rqi;
}
public static void DeveloperispasswordresethashexpiredDone(DeveloperispasswordresethashexpiredRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // The false default is boxed to object so ToObject receives a typed template. If the
        // response is not a JSON object, Result stays false, which is indistinguishable from "not
        // expired" unless Error is checked.
        rq.Result = ((bool)rsp.ToObject(
            (object)false, true, null));
    }
}

public delegate void AccountcreateDelegate(string result, string error);
//Creates user account in the service with given information.
public static AccountcreateRequest Accountcreate(
    AccountCreateIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new AccountcreateRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_accountcreate", input);
    return rqi;
}
public static void AccountcreateDone(AccountcreateRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        rq.Result = ((string)rsp.ToObject(
            "", true, null));
    }
}
public delegate void AccountgetDelegate(Account result, string error);
/// <summary>
/// Fetches one user account by id string.
/// </summary>
public static AccountgetRequest Accountget(
    string input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new AccountgetRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_accountget", input);
    return rqi;
}
public static void AccountgetDone(AccountgetRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // This Account template and the one on AccountgetRequest.Result must stay
        // argument-for-argument identical, because either may reach the callback.
        rq.Result = ((Account)rsp.ToObject(
            new Account("", 
                null, null, 
                null, null, 
                "", "", 
                "", "", 
                "", "", 
                "", "", 
                null, null), true, null));
    }
}
public delegate void AccountupdateDelegate(string error);
// Updates update user account information.
public static AccountupdateRequest Accountupdate(
    Account input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new AccountupdateRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_accountupdate", input);
    return rqi;
}
public static void AccountupdateDone(AccountupdateRequest rq)
{
    rq.Error = rq.rq.Error;
}

public delegate void ProjectcreateDelegate(string result, string error);
// Creates a project owned by developers in the DevIds.
public static ProjectcreateRequest Projectcreate(
    AccountProjectCreateIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new ProjectcreateRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_projectcreate", input);
    return rqi;
}
public static void ProjectcreateDone(ProjectcreateRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        rq.Result = ((string)rsp.ToObject(
            "", true, null));
    }
}
public delegate void ProjectgetDelegate(Proj result, string error);
/// <summary>
/// Fetches one project by id string.
/// </summary>
public static ProjectgetRequest Projectget(
    string input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new ProjectgetRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_projectget", input);
    return rqi;
}
public static void ProjectgetDone(ProjectgetRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // Proj template, kept in step with the default on ProjectgetRequest.Result.
        rq.Result = ((Proj)rsp.ToObject(
            new Proj("", "", 
                "", null, 
                null), true, null));
    }
}
public delegate void ProjectgetenvidsDelegate(System.Collections.Generic.List<string> result, string error);
/// <summary>
/// Lists the environment ids of the project given by id string.
/// </summary>
public static ProjectgetenvidsRequest Projectgetenvids(
    string input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new ProjectgetenvidsRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_projectgetenvids", input);
    return rqi;
}
public static void ProjectgetenvidsDone(ProjectgetenvidsRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // The list of environment ids starts empty, so the callback never receives null for this
        // result.
        rq.Result = ((System.Collections.Generic.List<string>)rsp.ToObject(
            new System.Collections.Generic.List<string>(), true, null));
    }
}
public delegate void ProjectsgetDelegate(System.Collections.Generic.List<Proj> result, string error);
/// <summary>
/// Takes a list of ids rather than a single id string; the list is passed through to the request as
/// is.
/// </summary>
public static ProjectsgetRequest Projectsget(
    System.Collections.Generic.List<string> input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new ProjectsgetRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_projectsget", input);
    return rqi;
}
public static void ProjectsgetDone(ProjectsgetRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // Empty list template; an undecodable response leaves the initial empty list in Result.
        rq.Result = ((System.Collections.Generic.List<Proj>)rsp.ToObject(
            new System.Collections.Generic.List<Proj>(), true, null));
    }
}
public delegate void ProjectupdateDelegate(string error);
public static ProjectupdateRequest Projectupdate(
    Proj input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new ProjectupdateRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_projectupdate", input);
    return rqi;
}
public static void ProjectupdateDone(ProjectupdateRequest rq)
{
    rq.Error = rq.rq.Error;
}
public delegate void ProjectdeleteDelegate(string error);
/// <summary>
/// Deletes a project described by the input object. Nothing but an error is returned.
/// </summary>
public static ProjectdeleteRequest Projectdelete(
    AccountProjectDeleteIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new ProjectdeleteRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_projectdelete", input);
    return rqi;
}
public static void ProjectdeleteDone(ProjectdeleteRequest rq)
{
    rq.Error = rq.rq.Error;
}

public delegate void TeamcreateDelegate(string result, string error);
// Creates a team with given information.
public static TeamcreateRequest Teamcreate(
    AccountTeamCreateIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new TeamcreateRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_teamcreate", input);
    return rqi;
}
public static void TeamcreateDone(TeamcreateRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        rq.Result = ((string)rsp.ToObject(
            "", true, null));
    }
}
public delegate void TeamgetDelegate(Team result, string error);
/// <summary>
/// Fetches one team by id string.
/// </summary>
public static TeamgetRequest Teamget(
    string input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new TeamgetRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_teamget", input);
    return rqi;
}
public static void TeamgetDone(TeamgetRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // Team template, kept in step with the default on TeamgetRequest.Result.
        rq.Result = ((Team)rsp.ToObject(
            new Team("", "", 
                "", null, 
                null), true, null));
    }
}
public delegate void TeamdeleteDelegate(string error);
/// <summary>
/// Deletes a team described by the input object. Nothing but an error is returned.
/// </summary>
public static TeamdeleteRequest Teamdelete(
    AccountTeamDeleteIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new TeamdeleteRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_teamdelete", input);
    return rqi;
}
public static void TeamdeleteDone(TeamdeleteRequest rq)
{
    rq.Error = rq.rq.Error;
}
public delegate void TeamupdateDelegate(string error);
// Updates update team information, project list can be updated through
// team project add/remove api.
public static TeamupdateRequest Teamupdate(
    Team input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new TeamupdateRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_teamupdate", input);
    return rqi;
}
public static void TeamupdateDone(TeamupdateRequest rq)
{
    rq.Error = rq.rq.Error;
}

public delegate void EnvcreateDelegate(string result, string error);
/// <summary>
/// Creates an environment. The decoded result is a string returned by the service.
/// </summary>
public static EnvcreateRequest Envcreate(
    AccountEnvCreateIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new EnvcreateRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_envcreate", input);
    return rqi;
}
public static void EnvcreateDone(EnvcreateRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        rq.Result = ((string)rsp.ToObject(
            "", true, null));
    }
}
public delegate void EnvgetDelegate(Env result, string error);
/// <summary>
/// Fetches one environment by id string.
/// </summary>
public static EnvgetRequest Envget(
    string input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new EnvgetRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_envget", input);
    return rqi;
}
public static void EnvgetDone(EnvgetRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // The two numeric fields default to 0 here and on EnvgetRequest.Result, so a zero there
        // may mean "not decoded" as well as a real zero.
        rq.Result = ((Env)rsp.ToObject(
            new Env("", "", 
                "", "", 
                0, 0, 
                null, 
                null), true, null));
    }
}
public delegate void EnvupdateDelegate(string error);
// Updates update env information.
public static EnvupdateRequest Envupdate(
    Env input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new EnvupdateRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_envupdate", input);
    return rqi;
}
public static void EnvupdateDone(EnvupdateRequest rq)
{
    rq.Error = rq.rq.Error;
}

public delegate void EnvsgetDelegate(System.Collections.Generic.List<Env> result, string error);
/// <summary>
/// Takes a list of environment ids and returns the matching environments as a list.
/// </summary>
public static EnvsgetRequest Envsget(
    System.Collections.Generic.List<string> input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new EnvsgetRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_envsget", input);
    return rqi;
}
public static void EnvsgetDone(EnvsgetRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // Empty list template; the initial empty list remains when the body is not a JSON object.
        rq.Result = ((System.Collections.Generic.List<Env>)rsp.ToObject(
            new System.Collections.Generic.List<Env>(), true, null));
    }
}
public delegate void EnvdeleteDelegate(string error);
/// <summary>
/// Deletes an environment described by the input object.
/// </summary>
public static EnvdeleteRequest Envdelete(
    AccountEnvDeleteIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new EnvdeleteRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_envdelete", input);
    return rqi;
}
public static void EnvdeleteDone(EnvdeleteRequest rq)
{
    rq.Error = rq.rq.Error;
}
public delegate void EnvserviceupdateDelegate(string error);
// Updates service config under some environment, add if it does not exist.
public static EnvserviceupdateRequest Envserviceupdate(
    ServiceCfg input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new EnvserviceupdateRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_envserviceupdate", input);
    return rqi;
}
public static void EnvserviceupdateDone(EnvserviceupdateRequest rq)
{
    rq.Error = rq.rq.Error;
}
public delegate void EnvservicedeleteDelegate(string error);
//Deletes service config by Id and Tag, no-op if Id or Tag is invalid.
public static EnvservicedeleteRequest Envservicedelete(
    string input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new EnvservicedeleteRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_envservicedelete", input);
    return rqi;
}
public static void EnvservicedeleteDone(EnvservicedeleteRequest rq)
{
    rq.Error = rq.rq.Error;
}
public delegate void DevquicksetupDelegate(AccountDevQuickSetupOut result, string error);
/// <summary>
/// Runs the quick setup call in one request. Its output carries eight string fields.
/// </summary>
public static DevquicksetupRequest Devquicksetup(
    AccountDevQuickSetupIn input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new DevquicksetupRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_devquicksetup", input);
    return rqi;
}
public static void DevquicksetupDone(DevquicksetupRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // All eight fields of the quick-setup output default to empty strings, both here and on
        // DevquicksetupRequest.Result.
        rq.Result = ((AccountDevQuickSetupOut)rsp.ToObject(
            new AccountDevQuickSetupOut("", "", 
                "", "", 
                "", "", 
                "", ""), true, null));
    }
}
public delegate void QuotagetDelegate(AccountQuotaInfo result, string error);
/// <summary>
/// Looks up quota information for the given id string.
/// </summary>
public static QuotagetRequest Quotaget(
    string input, Context ctx = null)
{
    if (ctx == null)
        ctx = Context.Def;
    var rqi = new QuotagetRequest();
    rqi.rq = Client.CreateRequest(
        ctx, "account_quotaget", input);
    return rqi;
}
public static void QuotagetDone(QuotagetRequest rq)
{
    rq.Error = rq.rq.Error;
    var rsp = rq.rq.ResponseData as JSONObject;
    if (rsp != null) {
        // The quota template has an empty id and zero counts. A failed or non-object response
        // therefore reports zero quota, which looks like a real zero unless Error is checked.
        rq.Result = ((AccountQuotaInfo)rsp.ToObject(
            new AccountQuotaInfo("", 0, 0), true, null));
    }
}

//Type definitions for api AccountApis
public class DevelopercreateRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DevelopercreateDelegate del = null,
		MonoBehaviour co = null)
	{
		// Wraps Run in a coroutine through Client.StartCo using the given MonoBehaviour, which may
		// be null. The call returns immediately and the callback fires later.
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DevelopercreateDelegate del = null)
	{
		// Suspends the coroutine until the HTTP exchange finishes. Done must come after this line,
		// because ResponseData and Error are only set once Send completes.
		yield return rq.Send();
		// Decoding happens before the callback so the delegate sees the final Result and Error
		// rather than the field defaults.
		DevelopercreateDone(this);
		// The delegate is optional. Without one, the caller reads Result and Error from this
		// object after the coroutine ends.
		if (del != null)
			del(Result, Error);
	}
//Output fields for request DevelopercreateRequest.
public string Result = "";
/// <summary>
/// Error starts empty and is overwritten by Done on every completion, so an empty string after the
/// callback is the success signal.
/// </summary>
public string Error = "";
}
//Type definitions for api DeveloperinviteApi
public class DeveloperinviteRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DeveloperinviteDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DeveloperinviteDelegate del = null)
	{
		yield return rq.Send();
		DeveloperinviteDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request DeveloperinviteRequest.
public string Result = "";
public string Error = "";
}
//Type definitions for api DevelopergetApi
public class DevelopergetRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DevelopergetDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DevelopergetDelegate del = null)
	{
		yield return rq.Send();
		DevelopergetDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request DevelopergetRequest.
public Developer Result = new Developer("", "", 
	(sbyte)0, "", "", "", 
	default(Timestamp), null, 
	null, false, 
	default(Timestamp), default(Timestamp), 
	null
);
public string Error = "";
}
//Type definitions for api DevelopersgetApi
public class DevelopersgetRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DevelopersgetDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DevelopersgetDelegate del = null)
	{
		yield return rq.Send();
		DevelopersgetDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request DevelopersgetRequest.
public System.Collections.Generic.List<Developer> Result = new System.Collections.Generic.List<Developer>();
public string Error = "";
}
//Type definitions for api DeveloperupdateApi
public class DeveloperupdateRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DeveloperupdateDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DeveloperupdateDelegate del = null)
	{
		// No result is decoded for update calls; the delegate only ever receives the error string.
		yield return rq.Send();
		DeveloperupdateDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request DeveloperupdateRequest.
public string Error = "";
}
//Type definitions for api DevelopercreatepwhashApi
public class DevelopercreatepwhashRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DevelopercreatepwhashDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DevelopercreatepwhashDelegate del = null)
	{
		yield return rq.Send();
		DevelopercreatepwhashDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request DevelopercreatepwhashRequest.
public Developer Result = new Developer("", "", 
	(sbyte)0, "", "", "", 
	default(Timestamp), null, 
	null, false, 
	default(Timestamp), default(Timestamp), 
	null
);
public string Error = "";
}
//Type definitions for api DevelopersetpwhashApi
public class DevelopersetpwhashRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DevelopersetpwhashDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DevelopersetpwhashDelegate del = null)
	{
		yield return rq.Send();
		DevelopersetpwhashDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request DevelopersetpwhashRequest.
public Developer Result = new Developer("", "", 
	(sbyte)0, "", "", "", 
	default(Timestamp), null, 
	null, false, 
	default(Timestamp), default(Timestamp), 
	null
);
public string Error = "";
}
//Type definitions for api DeveloperrevokeApi
public class DeveloperrevokeRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DeveloperrevokeDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DeveloperrevokeDelegate del = null)
	{
		yield return rq.Send();
		DeveloperrevokeDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request DeveloperrevokeRequest.
public string Error = "";
}
//Type definitions for api DeveloperpasswordresetrequestApi
public class DeveloperpasswordresetrequestRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DeveloperpasswordresetrequestDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DeveloperpasswordresetrequestDelegate del = null)
	{
		yield return rq.Send();
		DeveloperpasswordresetrequestDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request DeveloperpasswordresetrequestRequest.
public string Error = "";
}
//Type definitions for api DeveloperpasswordresetApi
public class DeveloperpasswordresetRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DeveloperpasswordresetDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DeveloperpasswordresetDelegate del = null)
	{
		yield return rq.Send();
		DeveloperpasswordresetDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request DeveloperpasswordresetRequest.
public string Error = "";
}
//Type definitions for api DeveloperispasswordresethashexpiredApi
public class DeveloperispasswordresethashexpiredRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DeveloperispasswordresethashexpiredDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DeveloperispasswordresethashexpiredDelegate del = null)
	{
		yield return rq.Send();
		DeveloperispasswordresethashexpiredDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request DeveloperispasswordresethashexpiredRequest.
public bool Result = false;
public string Error = "";
}
//Type definitions for api AccountApis
public class AccountcreateRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.AccountcreateDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.AccountcreateDelegate del = null)
	{
		yield return rq.Send();
		AccountcreateDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request AccountcreateRequest.
public string Result = "";
public string Error = "";
}
//Type definitions for api AccountApis
public class AccountgetRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.AccountgetDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.AccountgetDelegate del = null)
	{
		yield return rq.Send();
		AccountgetDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request AccountgetRequest.
public Account Result = new Account("", 
	null, null, 
	null, null, 
	"", "", 
	"", "", 
	"", "", 
	"", "", 
	null, null
);
public string Error = "";
}
//Type definitions for api AccountApis
public class AccountupdateRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.AccountupdateDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.AccountupdateDelegate del = null)
	{
		yield return rq.Send();
		AccountupdateDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request AccountupdateRequest.
public string Error = "";
}
//Type definitions for api AccountApis
public class ProjectcreateRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.ProjectcreateDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.ProjectcreateDelegate del = null)
	{
		yield return rq.Send();
		ProjectcreateDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request ProjectcreateRequest.
public string Result = "";
public string Error = "";
}
//Type definitions for api AccountApis
public class ProjectgetRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.ProjectgetDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.ProjectgetDelegate del = null)
	{
		yield return rq.Send();
		ProjectgetDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request ProjectgetRequest.
public Proj Result = new Proj("", "", 
	"", null, 
	null
);
public string Error = "";
}
//Type definitions for api AccountApis
public class ProjectgetenvidsRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.ProjectgetenvidsDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.ProjectgetenvidsDelegate del = null)
	{
		yield return rq.Send();
		ProjectgetenvidsDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request ProjectgetenvidsRequest.
public System.Collections.Generic.List<string> Result = new System.Collections.Generic.List<string>();
public string Error = "";
}
//Type definitions for api AccountApis
public class ProjectsgetRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.ProjectsgetDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.ProjectsgetDelegate del = null)
	{
		yield return rq.Send();
		ProjectsgetDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request ProjectsgetRequest.
public System.Collections.Generic.List<Proj> Result = new System.Collections.Generic.List<Proj>();
public string Error = "";
}
//Type definitions for api AccountApis
public class ProjectupdateRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.ProjectupdateDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.ProjectupdateDelegate del = null)
	{
		yield return rq.Send();
		ProjectupdateDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request ProjectupdateRequest.
public string Error = "";
}
//Type definitions for api AccountApis
public class ProjectdeleteRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.ProjectdeleteDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.ProjectdeleteDelegate del = null)
	{
		yield return rq.Send();
		ProjectdeleteDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request ProjectdeleteRequest.
public string Error = "";
}
//Type definitions for api TeamsApis
public class TeamcreateRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.TeamcreateDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.TeamcreateDelegate del = null)
	{
		yield return rq.Send();
		TeamcreateDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request TeamcreateRequest.
public string Result = "";
public string Error = "";
}
//Type definitions for api TeamsApis
public class TeamgetRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.TeamgetDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.TeamgetDelegate del = null)
	{
		yield return rq.Send();
		TeamgetDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request TeamgetRequest.
public Team Result = new Team("", "", 
	"", null, 
	null
);
public string Error = "";
}
//Type definitions for api TeamsApis
public class TeamdeleteRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.TeamdeleteDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.TeamdeleteDelegate del = null)
	{
		yield return rq.Send();
		TeamdeleteDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request TeamdeleteRequest.
public string Error = "";
}
//Type definitions for api TeamsApis
public class TeamupdateRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.TeamupdateDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.TeamupdateDelegate del = null)
	{
		yield return rq.Send();
		TeamupdateDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request TeamupdateRequest.
public string Error = "";
}
//Type definitions for api EnvironmentApis
public class EnvcreateRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.EnvcreateDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.EnvcreateDelegate del = null)
	{
		yield return rq.Send();
		EnvcreateDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request EnvcreateRequest.
public string Result = "";
public string Error = "";
}
//Type definitions for api EnvironmentApis
public class EnvgetRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.EnvgetDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.EnvgetDelegate del = null)
	{
		yield return rq.Send();
		EnvgetDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request EnvgetRequest.
public Env Result = new Env("", "", 
	"", "", 
	0, 0, 
	null, 
	null
);
public string Error = "";
}
//Type definitions for api EnvironmentApis
public class EnvupdateRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.EnvupdateDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.EnvupdateDelegate del = null)
	{
		yield return rq.Send();
		EnvupdateDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request EnvupdateRequest.
public string Error = "";
}
//Type definitions for api EnvironmentApis
public class EnvsgetRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.EnvsgetDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.EnvsgetDelegate del = null)
	{
		yield return rq.Send();
		EnvsgetDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request EnvsgetRequest.
public System.Collections.Generic.List<Env> Result = new System.Collections.Generic.List<Env>();
public string Error = "";
}
//Type definitions for api EnvironmentApis
public class EnvdeleteRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.EnvdeleteDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.EnvdeleteDelegate del = null)
	{
		yield return rq.Send();
		EnvdeleteDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request EnvdeleteRequest.
public string Error = "";
}
//Type definitions for api EnvironmentApis
public class EnvserviceupdateRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.EnvserviceupdateDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.EnvserviceupdateDelegate del = null)
	{
		yield return rq.Send();
		EnvserviceupdateDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request EnvserviceupdateRequest.
public string Error = "";
}
//Type definitions for api EnvironmentApis
public class EnvservicedeleteRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.EnvservicedeleteDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.EnvservicedeleteDelegate del = null)
	{
		yield return rq.Send();
		EnvservicedeleteDone(this);
		if (del != null)
			del(Error);
	}
//Output fields for request EnvservicedeleteRequest.
public string Error = "";
}
//Type definitions for api DevquicksetupApi
public class DevquicksetupRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.DevquicksetupDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.DevquicksetupDelegate del = null)
	{
		yield return rq.Send();
		DevquicksetupDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request DevquicksetupRequest.
public AccountDevQuickSetupOut Result = new AccountDevQuickSetupOut("", "", 
	"", "", 
	"", "", 
	"", ""
);
public string Error = "";
}
//Type definitions for api QuotaApi
public class QuotagetRequest {
	//HTTP request
	public Request rq;
	//Start sends the actual http request and handles the unmarshalled output.
	public void Start(ApiAccount.QuotagetDelegate del = null,
		MonoBehaviour co = null)
	{
		Client.StartCo(co, Run(del));
	}
	//Run is a coroutine that sends the request and when the response is 
	//received, it handles the output.
	public IEnumerator Run(ApiAccount.QuotagetDelegate del = null)
	{
		// As in every Run above, the sequence is send, then decode, then callback. Reordering
		// these would hand the delegate stale defaults.
		yield return rq.Send();
		QuotagetDone(this);
		if (del != null)
			del(Result, Error);
	}
//Output fields for request QuotagetRequest.
public AccountQuotaInfo Result = new AccountQuotaInfo("", 0, 0);
public string Error = "";
}
}
}
