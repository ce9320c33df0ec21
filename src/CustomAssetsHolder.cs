/*
 * A component that only holds a public list of AssetReferenceInfo entries, which starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomAssetsHolder : MonoBehaviour
{
	public List<AssetReferenceInfo> customAssets = new List<AssetReferenceInfo>();
}
