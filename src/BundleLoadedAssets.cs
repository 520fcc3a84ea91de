/*
 * Holds a single Material reference as a plain data container.
 */
using UnityEngine;

public class BundleLoadedAssets {
	public Material mat;
}
