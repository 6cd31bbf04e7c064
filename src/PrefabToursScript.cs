/*
 * Once per second, after an initial one-second delay, gathers the TourPopulate components of
 * objects tagged "TourItemHome" and finds the first purchased tour. If none is purchased, every
 * item gets SetColor(false). Otherwise every item except the purchased one gets SetColor(true),
 * and the purchased one gets SetColor(false).
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabToursScript : MonoBehaviour 
{
	private List<TourPopulate> tourPopulateList;

	void Start()
	{
		tourPopulateList = new List<TourPopulate>();
		InvokeRepeating("CheckToursPurchased",1,1);
		
	}

	private void CheckToursPurchased()
	{
		// The list is rebuilt from scratch on each tick, so tours added or removed between ticks
		// are picked up.
		tourPopulateList.Clear();
		GameObject[] tourItemObjects = GameObject.FindGameObjectsWithTag("TourItemHome");
		foreach (GameObject tourItemObject in tourItemObjects) {
			tourPopulateList.Add(tourItemObject.GetComponent<TourPopulate>());
		}
		TourPopulate tourPopulateChecked = null;
		foreach (TourPopulate tourPopulate in tourPopulateList) {
			if(tourPopulate.IsPurchased)
			{
				tourPopulateChecked = tourPopulate;
				break;
			}
		}
		foreach (TourPopulate tourPopulate in tourPopulateList) {
			if(tourPopulateChecked == null)
			{
				tourPopulate.SetColor(false);
			} else {			
				tourPopulate.SetColor(!tourPopulate.Equals(tourPopulateChecked));
			}
		}
	}
}
