using UnityEngine;

/// <summary>
/// The tutorial overlay. UIManager hides its object once the plan has loaded, and the standalone
/// viewer hides it when the command line names no listing.
/// </summary>
public class TutorialController : MonoBehaviour
{
}
