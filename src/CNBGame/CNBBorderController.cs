/*
 * Finds the children named Left, Top, Right and Bottom and attaches a border component to each,
 * tagging it as a border with its side. On an active object, adding the component runs its Awake
 * at once, which moves it onto the border layer. A missing child name makes the dictionary lookup
 * throw.
 */
namespace CNBGame
{
	using System.Collections.Generic;
	using UnityEngine;

	public class CNBBorderController : MonoBehaviour
	{
		private Dictionary<string, GameObject> _allObjects;

		// Border
		private CNBBorder Left;
		private CNBBorder Top;
		private CNBBorder Right;
		private CNBBorder Bottom;

		void Awake()
		{
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

			// init CNBBorder
			Left = _allObjects["Left"].AddComponent<CNBBorder>();
			Left.GameObjectType = CNBGameObjectType.Border;
			Left.BorderType = CNBBorderType.Left;

			Top = _allObjects["Top"].AddComponent<CNBBorder>();
			Top.GameObjectType = CNBGameObjectType.Border;
			Top.BorderType = CNBBorderType.Top;

			Right = _allObjects["Right"].AddComponent<CNBBorder>();
			Right.GameObjectType = CNBGameObjectType.Border;
			Right.BorderType = CNBBorderType.Right;

			Bottom = _allObjects["Bottom"].AddComponent<CNBBorder>();
			Bottom.GameObjectType = CNBGameObjectType.Border;
			Bottom.BorderType = CNBBorderType.Bottom;
		}

	}
}
