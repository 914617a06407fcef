using CNBGame;
using CNBView;
using UnityEngine;

namespace CNBWindow
{
    /// <summary>
    /// The coin and gem bar above the windows. Coins and gems that fly to the player's purse fly to
    /// its icons; a view that posts OnUserPackageShowStateChange shows or hides it, and it shows
    /// again when the game posts OnBackToMainUI.
    /// </summary>
    public class CNBUserPackage : MonoSingleton<CNBUserPackage>
    {
        public enum PackageType
        {
            Coin,
            Diamond
        }

        [SerializeField] private GameObject m_Content;
        [SerializeField] private CNBCoinView m_CoinView;
        [SerializeField] private CNBDiamondView m_DiamondView;

        private void Awake()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnUserPackageShowStateChange);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnBackToMainUI);
        }

        private void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnUserPackageShowStateChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnBackToMainUI);
        }

        /// <summary>The notification's data holds "isShow": whether the bar shows.</summary>
        private void OnUserPackageShowStateChange(Notification notification)
        {
            m_Content.SetActive((bool)notification.data["isShow"]);
        }

        /// <summary>Back on the home screen after a round, the bar shows again.</summary>
        private void OnBackToMainUI()
        {
            m_Content.SetActive(true);
        }

        public Component GetIcon(PackageType type)
        {
            return type == PackageType.Coin ? m_CoinView.Icon : m_DiamondView.Icon;
        }

        public void CoinScaleAnimation()
        {
            m_CoinView.CoinScaleAnimation();
        }

        public void DiamondScaleAnimation()
        {
            m_DiamondView.DiamondScaleAnimation();
        }
    }
}
