/*
 * Drives the level-chest button on the main screen. Start wires the tap handler, subscribes one
 * refresh method to both the game-level change and the level-chest-opened events, then draws once;
 * OnDestroy removes both subscriptions. Each refresh shows the level from
 * MinPlayedLevelForOpenChest and switches between a disabled normal sprite and an enabled lit
 * sprite according to CanOpenLevelChest. A tap asks the chest manager for the reward and, when one
 * comes back, opens the chest-open view with it.
 */
using UnityEngine;
using UnityEngine.UI;
namespace CNBView
{
	public class CNBMainLevelChest : MonoBehaviour 
	{
		[SerializeField]
		private Image m_ContainerBG;
		[SerializeField]
		private Text m_TargetText;
		[SerializeField]
		private Button m_ChestButton;

		void Start()
		{
			m_ChestButton.onClick.AddListener(OnClickChest);
			MonoSingleton<CNBData.CNBGameData>.Instance.OnGameLevelChange += OnGameLevelChanged;
			CNBData.CNBChestOpenManager.Instance.LevelChestDidOpenedEvent += OnGameLevelChanged;
			UpdateChestUI();
		}
		void OnDestroy()
		{
			MonoSingleton<CNBData.CNBGameData>.Instance.OnGameLevelChange -= OnGameLevelChanged;
			CNBData.CNBChestOpenManager.Instance.LevelChestDidOpenedEvent -= OnGameLevelChanged;

		}
		private void OnGameLevelChanged()
		{
			UpdateChestUI();
		}
		private void UpdateChestUI()
		{
			m_TargetText.text = string.Format("Lv. {0}",CNBData.CNBChestOpenManager.Instance.MinPlayedLevelForOpenChest());
			if (CNBData.CNBChestOpenManager.Instance.CanOpenLevelChest())
			{
				ChangeChestToOpenStatus();
			}
			else
			{
				ChangeChestToNormalStatus();
			}
		}

		private void ChangeChestToNormalStatus()
		{
			m_ChestButton.interactable = false;
			m_ContainerBG.sprite = UGUIAtlasSpriteLoader.Instance.Load("tank_home_chest_normal_bg","TankHome");
		}
		private void ChangeChestToOpenStatus()
		{
			m_ChestButton.interactable = true;
			m_ContainerBG.sprite = UGUIAtlasSpriteLoader.Instance.Load("tank_home_chest_lighting_bg","TankHome");
		}

		private void OnClickChest()
		{
			// When LevelChestReward returns null, no view is opened.
			var chestOpenModel = CNBData.CNBChestOpenManager.Instance.LevelChestReward();
			if (chestOpenModel != null)
			{
				var chestOpenGO = WindowManagerV2.ShowView("Chest/CNBChestOpenView", WindowDepth.HiddenTips);
				chestOpenGO.GetComponent<CNBChestOpenView>().mChestModel = chestOpenModel;
			}
		}
	}
}
