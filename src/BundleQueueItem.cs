/*
 * Plain data record: URL, area, wall, rotation, position, item and side.
 */
using UnityEngine;

public class BundleQueueItem {
	public string url;
	public AreaDef area;
	public WallDef wall;
	public Quaternion rot;
	public Vector3 pos;
	public ItemDetails itm;
	public int side;
}
