/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ChildPhoto : MonoBehaviour {
}
