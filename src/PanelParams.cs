/*
 * Holds a list of params under an _id. A component is found by id among an object's components,
 * and an entry by key within the list; key matching relies on T's Equals accepting a key string.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelParams<T> : MonoBehaviour {

	public string _id;

	public List<T> paramList;

	void Start () {
		
	}
	
	/// <summary>
	/// A missing key leaves the list unchanged and logs a warning.
	/// </summary>
	public void SetParam(T param, string key){
		int paramIndex = FindParamIndexWithKey (key);
		if(paramIndex>=0){
			paramList [paramIndex] = param;
		}else{
			Debug.LogWarning("PanelParams - Unable to find index for key:" + key);
		}
	}

	private int FindParamIndexWithKey(string key){
		int paramIndex = -1;
		for (int i = 0; i < paramList.Count; i++) {
			if(paramList [i].Equals (key)){
				paramIndex = i;
				break;
			}
		}
		return paramIndex;
	}

	//search in components with params for one with _id == panelParamsId
	public static PanelParams<T> FindByParamId(GameObject item, string panelParamsId){
		PanelParams<T> panelParams = null;
		// GetComponents with this generic type also returns subclasses such as PanelAnchorParams,
		// which is why callers cast the result with as.
		PanelParams<T>[] panelsParams = item.GetComponents<PanelParams<T>> ();
		foreach (PanelParams<T> paramsPanel in panelsParams) {
			if(paramsPanel._id.Equals(panelParamsId)){
				panelParams = paramsPanel;
				break;
			}
		}
		return panelParams;
	}

	/// <summary>
	/// Returns default(T) when no entry matches.
	/// </summary>
	public static T FindParamWithKey(PanelParams<T> panelParams, string key){
		T vParam;
		vParam = default(T);

		foreach (T param in panelParams.paramList) {
			if(param.Equals(key)){
				vParam = param;
				break;
			}
		}
		return vParam;
	}
}
