/*
 * A placement settings component set in the editor; floor placement is on by default and the
 * others are off, and adding it also adds a Rigidbody.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class FurnitureDetails : MonoBehaviour {
public string displayName = "Enter Name";
public string fileName = "ExampleFile";
public bool alignToNormal;
public bool allowedOnWall;
public bool allowedOnCeiling;
public bool allowedOnFurniture;
public bool allowedOnFloor = true;
}
