using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solrania
{
	/// <summary>
	/// Builds requests and runs their coroutines. A caller that gives no MonoBehaviour gets this
	/// client's own runner object, kept across scene loads, so its calls outlive the caller's scene.
	/// </summary>
	public class Client : MonoBehaviour
	{
		static Client runner;

		public static Coroutine StartCo(MonoBehaviour co, IEnumerator routine)
		{
			if (co == null) {
				if (runner == null) {
					GameObject go = new GameObject("SolraniaClient");
					DontDestroyOnLoad(go);
					runner = go.AddComponent<Client>();
				}
				co = runner;
			}
			return co.StartCoroutine(routine);
		}

		/// <summary>
		/// Nothing is sent here; Request.Send does that. headers are added to the HTTP request.
		/// </summary>
		public static Request CreateRequest(Context ctx, string name, object input = null, Dictionary<string, string> headers = null)
		{
			return new Request(ctx ?? Context.Def, name, input, headers);
		}
	}
}
