/*
 * Holds one profile item's settings: name, class, a count limit, a stacking flag, an add interval,
 * string parameters and a buy price list. Both constructors keep the freshly initialized empty
 * Params and BuyPrice when given null, so readers need no null checks on them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solrania
{			
	public class ProfileItemConfig
	{
		public string Name = "";
		public string Class = "";
		public long CountMaxU = 0;
		public bool Stackable = false;
		public Timestamp LimitAddInterval;
		public Dictionary<string, string> Params = new Dictionary<string, string>();
		public List<ProfileItemNameCount> BuyPrice = new List<ProfileItemNameCount>();

		public ProfileItemConfig (
			string _name = "",
			string _class = "",
			long _countmaxu = 0,
			bool _stackable = false,
			Timestamp _limitaddinterval = default(Timestamp),
			Dictionary<string, string> _params = null,
			List<ProfileItemNameCount> _buyprice = null
		)
		{
			Name = _name;
			Class = _class;

			CountMaxU = _countmaxu;
			Stackable = _stackable;
			LimitAddInterval = _limitaddinterval;
			if(_params != null)
			{
				Params = _params;
			}
			if(_buyprice != null)
			{
				BuyPrice = _buyprice;
			}
		}

		public ProfileItemConfig (
			ProfileItemConfig _copy
		)
		{
			// A null source leaves every field at its initializer value: empty strings, zero,
			// false and empty collections.
			if(_copy == null)
			{
				return;
			}

			Name = _copy.Name;
			Class = _copy.Class;

			CountMaxU = _copy.CountMaxU;
			Stackable = _copy.Stackable;
			LimitAddInterval = _copy.LimitAddInterval;
			// Params and BuyPrice are assigned by reference, so the copy and its source share one
			// dictionary and one list, and edits through either show in both.
			if(_copy.Params != null)
			{
				Params = _copy.Params;
			}
			if(_copy.BuyPrice != null)
			{
				BuyPrice = _copy.BuyPrice;
			}
		}
	}
}
