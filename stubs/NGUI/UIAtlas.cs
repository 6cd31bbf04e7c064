// Stand-in for NGUI: UIAtlas (the material its sprites are drawn with, and the list of its sprites) and UISpriteData.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	Material mMaterial;

	public Material spriteMaterial
	{
		get { if (mMaterial == null) mMaterial = new Material(); return mMaterial; }
		set { mMaterial = value; }
	}
	public List<UISpriteData> spriteList { get; set; } = new List<UISpriteData>();
}

[Serializable]
public class UISpriteData
{
	public string name = "";
}
