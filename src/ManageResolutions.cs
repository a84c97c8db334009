/*
 * Collects the distinct screen resolutions at least 800 pixels high from Screen.resolutions into
 * resolutionsV2, dropping repeated width and height pairs such as one size listed at several
 * refresh rates, then sorts them, with the last sort ordering by width.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManageResolutions : MonoBehaviour {

	void Awake () {
		RefreshResolutionsList();
	}
	
	public void RefreshResolutionsList() {
		resolutions = Screen.resolutions;

		for (int i = 0; i < resolutions.Length; i++) {
			Resolution r = resolutions[i];

			if (r.height >= 800) {

				Vector2 v = new Vector2 (r.width, r.height);

				int newValue = 1;
				foreach(Vector2 v2 in resolutionsV2){
					if(v2.x == v.x && v2.y == v.y){
						newValue = 0;
						break;
					}
				}
				
				
				if (newValue > 0) {
					resolutionsV2.Add(v);
				}
			}
		}
		resolutionsV2.Sort(delegate(Vector2 t1, Vector2 t2) { return t1.y.CompareTo(t2.y); });
		resolutionsV2.Sort(delegate(Vector2 t1, Vector2 t2) { return t1.x.CompareTo(t2.x); });
	}

	public Resolution[] resolutions;
	public List<Vector2> resolutionsV2 = new List<Vector2> ();
}
