/*
 * Bundles item class configs with item configs; both constructors keep the initializer's empty
 * list for any null input, so both lists start non-null. The copy constructor shares the source's
 * list objects instead of duplicating them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solrania
{			
    public class ProfileItemConfigGetOut
	{
		public List<ProfileItemClassConfig> Classes = new List<ProfileItemClassConfig>();
		public List<ProfileItemConfig> Items = new List<ProfileItemConfig>();

		public ProfileItemConfigGetOut (
			List<ProfileItemClassConfig> _classes = null,
			List<ProfileItemConfig> _items = null
		)
		{
			if(_classes != null)
			{
				Classes = _classes;
			}
			if(_items != null)
			{
				Items = _items;
			}
		}

		public ProfileItemConfigGetOut (
			ProfileItemConfigGetOut _copy
		)
		{
			if(_copy == null)
			{
				return;
			}

			if(_copy.Classes != null)
			{
				Classes = _copy.Classes;
			}
			if(_copy.Items != null)
			{
				Items = _copy.Items;
			}
		}
	}
}
