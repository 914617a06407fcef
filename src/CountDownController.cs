using UnityEngine;

/// <summary>A status widget's countdown; the widget holds a field of it and calls nothing on it.</summary>
public class CountDownController : MonoBehaviour
{
}
