/*
 * Drives the star-chest button. It shows the current star count against the stars needed to open
 * the chest and fills a slider with the same ratio. It lights and enables the button when
 * CanOpenStarChest is true. Start subscribes one refresh method to the game-level change and
 * star-chest-opened events and draws once; OnDestroy removes both subscriptions. A tap asks the
 * chest manager for the star reward and opens the chest-open view with it when one is returned.
 */
using UnityEngine;
using UnityEngine.UI;
namespace CNBView
{
	public class CNBMainStarChest : MonoBehaviour 
	{
		[SerializeField]
		private Image m_ContainerBG;
		[SerializeField]
		private Slider m_Progress;
		[SerializeField]
		private Text m_ProgressText;
		[SerializeField]
		private Button m_ChestButton;

		void Start()
		{
			m_ChestButton.onClick.AddListener(OnClickChest);
      MonoSingleton<CNBData.CNBGameData>.Instance.OnGameLevelChange += OnGameLevelChanged;
      CNBData.CNBChestOpenManager.Instance.StarChestDidOpenedEvent += OnGameLevelChanged;
      UpdateChestUI();
    }

    void OnDestroy()
    {
      MonoSingleton<CNBData.CNBGameData>.Instance.OnGameLevelChange -= OnGameLevelChanged;
      CNBData.CNBChestOpenManager.Instance.StarChestDidOpenedEvent -= OnGameLevelChanged;

    }

    private void OnGameLevelChanged()
    {
      UpdateChestUI();
    }
    private void UpdateChestUI()
    {
      m_ProgressText.text = string.Format("{0}/{1}",CNBData.CNBDataHolder.LevelData.CurrentStarCount, CNBData.CNBChestOpenManager.Instance.StarCounsForOpenChestOnce());
      // The float cast keeps the fraction: 3 of 10 stars gives 0.3, where integer division would
      // give 0.
      m_Progress.value = (float)CNBData.CNBDataHolder.LevelData.CurrentStarCount/CNBData.CNBChestOpenManager.Instance.StarCounsForOpenChestOnce();
      if (CNBData.CNBChestOpenManager.Instance.CanOpenStarChest())
      {
        ChangeChestToOpenStatus();
      }
      else
      {
        ChangeChestToNormalStatus();
      }
    }

    private void ChangeChestToOpenStatus()
    {
      m_ChestButton.interactable = true;
      m_ContainerBG.sprite = UGUIAtlasSpriteLoader.Instance.Load("tank_home_chest_lighting_bg","TankHome");
    }
    private void ChangeChestToNormalStatus()
    {
      m_ChestButton.interactable = false;
      m_ContainerBG.sprite = UGUIAtlasSpriteLoader.Instance.Load("tank_home_chest_normal_bg","TankHome");
    }

    private void OnClickChest()
    {
      var chestOpenModel = CNBData.CNBChestOpenManager.Instance.StarChestReward();
      if (chestOpenModel != null)
      {
        var chestOpenGO = WindowManagerV2.ShowView("Chest/CNBChestOpenView", WindowDepth.HiddenTips);
        chestOpenGO.GetComponent<CNBChestOpenView>().mChestModel = chestOpenModel;
      }
    }
  }
}
