using UnityEngine;
using UnityEngine.UI;
using GiftClient;

namespace CNBView
{
    /// <summary>
    /// Settings panel with close, feedback e-mail and vibration switch buttons. It animates in on
    /// Start.
    /// </summary>
    public class CNBSettingView : MonoBehaviour
    {
        [SerializeField]
        private Image m_Mask;
        [SerializeField]
        private Transform m_Container;
        [SerializeField]
        private Button m_CloseButton;
        [SerializeField]
        private Button m_FeedbackButton;
        [SerializeField]
        private Button m_RestoreButton;
        [SerializeField]
        private GameObject m_VibrateButton;

        /// <summary>
        /// Set by the first tap on Close, so that a second tap during the disappear animation does
        /// not close the layer's next view.
        /// </summary>
        private bool m_IsClosing;

        void Start()
        {
            AddButtonActions();
            CNBAlertDisplayEffect.PlayAppearAnimation(m_Mask,m_Container);
        }

        void AddButtonActions(){
            m_CloseButton.onClick.AddListener(OnClickCloseButton);
            m_FeedbackButton.onClick.AddListener(SendEmail);
            // The handler is subscribed before ConfigSwitcher sets the saved state. If
            // ConfigSwitcher raises StatusUpdateEvent, the saved value is simply written back
            // unchanged.
            m_VibrateButton.GetComponent<SwitchButton>().StatusUpdateEvent += (isOn) =>
            {
                Singleton<CNBData.CNBDataMananger>.Instance.VibrateStatu = isOn;
            };
            m_VibrateButton.GetComponent<SwitchButton>().ConfigSwitcher(Singleton<CNBData.CNBDataMananger>.Instance.VibrateStatu);
        }

        void OnClickCloseButton(){
            if (m_IsClosing) return;
            m_IsClosing = true;
            CNBAlertDisplayEffect.PlayDisappearAnimation(m_Mask, m_Container,() => {
                WindowManagerV2.CloseView(WindowDepth.HiddenTips);
            });
        }

        void OnDestroy()
        {
        }
		
		/// <summary>
		/// Opens a mailto link to the remote-config address, or the fixed fallback when that
		/// address is null. The subject is the product name followed directly by the version, and
		/// the body carries the device, OS and user id; both are percent-encoded for the link.
		/// </summary>
		void SendEmail()
		{
			string url = GiftConfigCache.Instance.RemoteConfig.misc_config.feedback_email;
			Application.OpenURL("mailto:"+(url==null?"feedback@studio.example":url)+
				"?subject="+System.Uri.EscapeDataString("Feedback for "+Application.productName + Application.version) + 
				"&body="+System.Uri.EscapeDataString("Please write your own message here.\n\n\n"+"Device Model: " + SystemInfo.deviceModel+ "\n" 
				+ "Operating System: " + SystemInfo.operatingSystem + "\n" 
                + "User Id: "+ GiftUserInfoCache.Instance.CurrentUser.user_id));
		}

    }

}
