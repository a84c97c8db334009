/*
 * Starts a login when the component starts, then from Update runs an auth check after a one-second
 * delay and every sixty seconds after that. The check runs only while the start menu is shown or
 * no login has yet succeeded. An auth check that reports an error calls Login again. AuthCheck
 * waits frame by frame for an environment id before it sends the session id.
 */
using System.Collections;
using UnityEngine;
using Solrania;

/// <summary>
/// Logs in to the solrania service at start and periodically re-checks the session, logging in again
/// when the check reports an error.
/// </summary>
public class SolraniaLogin : MonoBehaviour
{
	public bool LoginHasSucceeded;

	private General general;

	private ManageUI manageUI;

	private SolraniaServerbrowser solraniaServerbrowser;

	private float callCoolDown;

	private float callCoolDownMax;

	private string prefix = "solrania: ";

	private void Start()
	{
		general = GetComponent<General>();
		manageUI = GetComponent<ManageUI>();
		solraniaServerbrowser = GetComponent<SolraniaServerbrowser>();
		Login();
		callCoolDownMax = 60f;
		callCoolDown = 1f;
	}

	private void Update()
	{
		if (callCoolDown > 0f)
		{
			callCoolDown -= Time.deltaTime;
			return;
		}
		// Once the timer is spent it stays at or below zero, so this condition is re-tested every
		// frame until it holds; the cooldown resets only when a check actually starts.
		if (manageUI.startMenu.activeSelf || !LoginHasSucceeded)
		{
			callCoolDown = callCoolDownMax;
			StartCoroutine(AuthCheck());
		}
	}

	private void OnLogin(string error)
	{
		if (error != null)
		{
			Debug.Log((object)("Login Error:" + error));
		}
		else
		{
			LoginHasSucceeded = true;
		}
	}

	public void Login()
	{
		Auth.Login("YOUR_SOLRANIA_API_KEY", "YOUR_SOLRANIA_API_SECRET", SessionType.ApiKey).Start(OnLogin);
	}

	private void OnAuthCheck(Timestamp result, string error)
	{
		if (error != null)
		{
			Debug.Log((object)(prefix + "Payload Error:" + error));
			// A failed check starts a fresh login, and OnLogin sets LoginHasSucceeded if that
			// login succeeds.
			Login();
		}
		else if (general.dediLogLevel > 0)
		{
			Debug.Log((object)(prefix + "auth check successful, timestamp: " + result.value));
		}
	}

	private IEnumerator AuthCheck()
	{
		// Yields one frame at a time until Context.Def.EnvID is non-empty, so the check is not
		// sent before that value is set.
		while (Context.Def.EnvID == "")
		{
			yield return null;
		}
		if (general.dediLogLevel > 0)
		{
			Debug.Log((object)(prefix + "Auth check call"));
		}
		yield return ApiAuth.Check(Context.Def.SessionID).Run(OnAuthCheck);
	}
}
