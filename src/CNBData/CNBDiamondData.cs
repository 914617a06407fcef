/*
 * Grants new-user diamonds once and holds the diamond price for refilling lives, both read from
 * the cached remote config. Construction and ReloadData run the same two steps in the same order:
 * grant if the marker key is absent, then refresh the price. UseDiamondForRefillLife checks the
 * balance, subtracts the price from CNBDataMananger.Diamond and refills through
 * CNBDataHolder.LifeData.
 */
using UnityEngine;
using GiftClient;
namespace CNBData
{
    public class CNBDiamondData 
    {
        /// <summary>
        /// This marker is written only after a grant, and its mere presence, whatever its value,
        /// blocks later grants.
        /// </summary>
        private const string CNB_GET_NEW_USER_DIAMOND_KEY = "CNB_GET_NEW_USER_DIAMOND_KEY";
        public CNBDiamondData()
        {
            GiveFreeDiamondIfNeed();
            LoadDiamondConfig();
        }

        /// <summary>
        /// The price stays at 100 unless the config supplies a positive refill price.
        /// </summary>
        private int m_RefillLifePrice = 100;

        public int RefillLifePrice
        {
            get { return m_RefillLifePrice; }
        }

        #region Public Methods

        public void ReloadData()
        {
            GiveFreeDiamondIfNeed();
            LoadDiamondConfig();
        }

        #endregion

        #region Private Methods

        private void GiveFreeDiamondIfNeed()
        {
            if (PlayerPrefs.HasKey(CNB_GET_NEW_USER_DIAMOND_KEY))
            {
                return;
            }

            GiftRemoteConfig config = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            if (config != null && config.misc_config != null)
            {
                int newUserFreeDiamonds = config.misc_config.new_user_free_diamonds;
                // When the config is missing or the amount is 0 or less, no marker is written, so
                // a later ReloadData can still make the one grant.
                if (newUserFreeDiamonds > 0)
                {
                    // Diamond is raised first, which fires OnDiamondChange, and only then is the
                    // marker saved.
                    Singleton<CNBDataMananger>.Instance.Diamond += newUserFreeDiamonds;
                    PlayerPrefs.SetInt(CNB_GET_NEW_USER_DIAMOND_KEY, 1);
                    PlayerPrefs.Save();
                }
            }
        }

        private void LoadDiamondConfig()
        {
            GiftRemoteConfig config = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            if (config != null && config.misc_config != null)
            {
                int diamonds = config.misc_config.refill_life_price;
                if (diamonds > 0)
                {
                    m_RefillLifePrice = diamonds;
                }
            }
        }

        public bool IsDiamondEnoughForRefillLife()
        {
            return Singleton<CNBDataMananger>.Instance.Diamond >= m_RefillLifePrice;
        }

        public void UseDiamondForRefillLife()
        {
            if (!IsDiamondEnoughForRefillLife())
            {
                return;
            }
            // The guard above ensures this path never deducts more than the balance. The deduction
            // happens before the lives are refilled.
            Singleton<CNBDataMananger>.Instance.Diamond -= m_RefillLifePrice;
            CNBDataHolder.LifeData.RefillLife();
        }

        #endregion
    }
}
