/*
 * Shows an alert with the current life count, the countdown to the next free life and a
 * diamond-priced refill button. Start plays the appear animation, fills the texts and hooks up the
 * buttons, then subscribes to two LifeData events so the texts follow later changes; OnDestroy
 * removes the same two handlers. The coin and diamond icons are hidden until the appear
 * animation's callback turns them on. Refill and Close both play the disappear animation and then
 * close the view at the HiddenTips depth.
 */
using UnityEngine;
using UnityEngine.UI;
using CNBData;

namespace CNBView
{
	public class CNBLifeRefillAlertView : MonoBehaviour
	{
		[SerializeField]
		Image m_Mask;
		[SerializeField]
		Transform m_Container;

		[SerializeField]
		GameObject m_CoinIconView;
		[SerializeField]
		GameObject m_DiamondIconView;
			
		[SerializeField]
		Text m_LifeText;
				
		[SerializeField]
		Text m_RestoreTitleText;
		[SerializeField]
		Text m_RestoreText;

		[SerializeField]
		Text m_DiamondText;
		
		[SerializeField]
		Button m_RefillButton;
		[SerializeField]
		Button m_CloseButton;
		
		[SerializeField]
		Sprite m_RefillButtonNormalSprite;
		[SerializeField]
		Sprite m_RefillButtonDisableButton;
		
		[SerializeField]
		Color m_RefillButtonNormalColor;
		[SerializeField]
		Color m_RefillButtonDisableColor;
		
		Image m_RefillButtonImage;
		Text m_RefillButtonText;

		/// <summary>
		/// Set by the first tap on Refill or Close, so that a second tap during the disappear
		/// animation neither refills again nor closes the layer's next view.
		/// </summary>
		bool m_IsClosing;
		
		void Start()
		{
			// ConfigUI below hides both icons, and this callback turns them on again when the
			// animation reports it is done.
			CNBAlertDisplayEffect.PlayAppearAnimation(m_Mask, m_Container, () =>
			{
				m_CoinIconView.SetActive(true);			
				m_DiamondIconView.SetActive(true);
			});
			
			ConfigUI();
			AddButtonActions();
			
			// A LeftLife change redraws the life count, timer and button state, while a restore
			// tick redraws only the timer text.
			CNBDataHolder.LifeData.DidUpdateLeftLifeEvent += UpdateRestoreLife;
			CNBDataHolder.LifeData.DidUpdateRestoreLifeEvent += UpdateRestoreTimeContent;
		}

		void OnDestroy()
		{
			CNBDataHolder.LifeData.DidUpdateLeftLifeEvent -= UpdateRestoreLife;
			CNBDataHolder.LifeData.DidUpdateRestoreLifeEvent -= UpdateRestoreTimeContent;
		}
			
		void ConfigUI()
		{
			m_CoinIconView.SetActive(false);				
			m_DiamondIconView.SetActive(false);
			
			m_RestoreTitleText.text = string.Format("Next Free In:");
						
			m_DiamondText.text = CNBDataHolder.DiamondData.RefillLifePrice.ToString();
			
			// Both are cached here and read by UpdateRefillButtonStatus, so ConfigUI must run
			// before any refresh; the button text is found by the child name ContentText.
			m_RefillButtonImage = m_RefillButton.GetComponent<Image>();
			m_RefillButtonText = m_RefillButton.transform.Find("ContentText").GetComponent<Text>();
			
			UpdateRestoreLife();
		}

		void UpdateRestoreLife()
		{
			m_LifeText.text = CNBDataHolder.LifeData.LeftLife.ToString();
			
			UpdateRestoreTimeContent(CNBDataHolder.LifeData.LeftSecondsForRestoreCurrentLife);
			
			UpdateRefillButtonStatus();
		}
				
		void UpdateRefillButtonStatus()
		{
			// Affordability is re-evaluated only when UpdateRestoreLife runs, that is on setup and
			// on each LeftLife event.
			m_RefillButton.interactable = CNBDataHolder.DiamondData.IsDiamondEnoughForRefillLife();
			
			// Turning off raycasts keeps a disabled button from catching taps; the sprite and text
			// color switch together with interactable.
			m_RefillButtonImage.raycastTarget = m_RefillButton.interactable;			
			m_RefillButtonImage.sprite = m_RefillButton.interactable ? m_RefillButtonNormalSprite : m_RefillButtonDisableButton;
			
			m_RefillButtonText.color = m_RefillButton.interactable ? m_RefillButtonNormalColor : m_RefillButtonDisableColor;
		}
		
		/// <summary>
		/// Renders seconds as mm:ss, for example 125 gives 2 and 5, shown as 02:05; when LifeData
		/// is full the argument is ignored and FULL is shown.
		/// </summary>
		void UpdateRestoreTimeContent(int leftTimeInSec)
		{
			var isFull = CNBDataHolder.LifeData.IsFull();

			if (isFull)
			{
				m_RestoreText.text = "FULL";
			}
			else
			{
				int restoreMinute = leftTimeInSec / 60;
				int restoreSecond = leftTimeInSec % 60;
				
				m_RestoreText.text = string.Format("{0:D2}:{1:D2}", restoreMinute, restoreSecond);
			}
		}
		
		
		void AddButtonActions()
		{
			// Refill goes through the CNBButtonClickEffect component's OnClick rather than the
			// Button's onClick list.
			m_RefillButton.GetComponent<CNBButtonClickEffect>().OnClick = OnClickRefillButton;			
			m_CloseButton.onClick.AddListener(OnClickCloseButton);
		}
				
		void OnClickRefillButton()
		{
			if (m_IsClosing)
				return;
			m_IsClosing = true;
			// The price is logged before UseDiamondForRefillLife spends it.
			Singleton<EventLogger>.Instance.LogEvent("refill_life", "resource", "purchase_" + CNBDataHolder.DiamondData.RefillLifePrice, null);
			CNBDataHolder.DiamondData.UseDiamondForRefillLife();
			
			
			CNBAlertDisplayEffect.PlayDisappearAnimation(m_Mask, m_Container, () =>
			{
				WindowManagerV2.CloseView(WindowDepth.HiddenTips);	
			});
		}
		
		void OnClickCloseButton()
		{
			if (m_IsClosing)
				return;
			m_IsClosing = true;
			CNBAlertDisplayEffect.PlayDisappearAnimation(m_Mask, m_Container, () =>
			{
				WindowManagerV2.CloseView(WindowDepth.HiddenTips);	
			});
		}
		
		
	}
}
