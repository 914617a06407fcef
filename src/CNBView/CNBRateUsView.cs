/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using CNBUtil;
using CNBData;


namespace CNBView
{
	public class CNBRateUsView : MonoBehaviour
	{

	}
}
