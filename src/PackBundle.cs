/*
 * A component that exposes a serialized list of AssetCategory entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackBundle : MonoBehaviour {
	public List<AssetCategory> _assets;

	public PackBundle () {
	}
}
