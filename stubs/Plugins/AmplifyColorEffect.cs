// Stands in for the colour-grading camera effect; only its blend amount is used (nothing is rendered).
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
    public float BlendAmount;
}
