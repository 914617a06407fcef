using UnityEngine;
using UnityEngine.UI;

/// <summary>The dark mask of a guide, with a window cut around Target so only it shows through.</summary>
public class RectGuidanceController : MonoBehaviour
{
    public Image Target;
}
