/*
 * Declares an empty component; it adds no fields or behaviour.
 */
using UnityEngine;

public class BottomOfViewer : MonoBehaviour {
	
}
