/*
 * Wires the debug panel's buttons, found by GameObject name, to cheats: add coins, add diamonds,
 * set the game level from a text field, or close the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CNBData;

namespace CNBDebug
{
	public class CNBDebugView : MonoBehaviour
	{
        private Dictionary<string, GameObject> _allObjects;

        #region MonoBehaviour

        private void Awake()
		{
            // Awake fills this name-to-object map before Start reads it. Each lookup below throws
            // KeyNotFoundException if the prefab lacks a child with that name.
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
        }
		
		private void Start()
		{
			CustomEventListener.Get(_allObjects["UnlockSkin"]).onClick = delegate (GameObject go) {

			};

			CustomEventListener.Get(_allObjects["AddCoins"]).onClick = delegate (GameObject go) {
				// Adds 100 coins per click.
				Singleton<CNBDataMananger>.Instance.Coin += 100;
			};

			CustomEventListener.Get(_allObjects["AddDiamonds"]).onClick = delegate (GameObject go) {
				Singleton<CNBDataMananger>.Instance.Diamond += 10;
			};

			CustomEventListener.Get(_allObjects["SetLevel"]).onClick = delegate (GameObject go) {
                // The level is read from the InputField at click time, not when the panel opens.
                string value = _allObjects["InputField"].GetComponent<InputField>().text;
				if (!string.IsNullOrEmpty(value))
				{
					// Non-numeric or overflowing text is skipped like empty input.
					int level;
					if (int.TryParse(value, out level))
					{
						MonoSingleton<CNBGameData>.Instance.GameLevel = level;
					}
                }
			};

			CustomEventListener.Get(_allObjects["Close"]).onClick = delegate (GameObject go) {
                CNBDebugController.DismissDebugView();
			};
		}

        #endregion
    }
}
