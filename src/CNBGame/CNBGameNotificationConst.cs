/*
 * Names the notification keys that game code posts through NotificationCenter and that listeners
 * subscribe to. Each value matches its field name. The controller posts game start, continue,
 * over, score change, progress change and level-up; the remaining keys cover skins, unlocks,
 * remote config, returning to the main UI and guides. Fields declared const can be used where a
 * compile-time constant is required, such as switch cases; the static readonly ones cannot.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBGameNotificationConst
    {
        public static readonly string OnGameOver = "OnGameOver";
        public static readonly string OnGameStart = "OnGameStart";
        public static readonly string OnGameWillStart = "OnGameWillStart";
        public static readonly string OnGameContinue = "OnGameContinue";
        public static readonly string OnGamingScoreChange = "OnGamingScoreChange";
        public static readonly string OnUpgradeProcessChange = "OnUpgradeProcessChange";
        public static readonly string OnCannonSkinChange = "OnCannonSkinChange";
        public static readonly string OnMapSkinChange = "OnMapSkinChange";
        public static readonly string OnLevelUpGrade = "OnLevelUpGrade";
        public static readonly string OnCompleteLevel = "OnCompleteLevel";
        public static readonly string RefreshUIAfterNewMap = "RefreshUIAfterNewMap";
        public const string OnCannonPropertyUpgrade = "OnCannonPropertyUpgrade";
        public const string OnGetRemoteConfig = "OnGetRemoteConfig";
        public static readonly string OnBackToMainUI = "OnBackToMainUI";
        public static readonly string OnUnlockNewCannon = "OnUnlockNewCannon";
        public static readonly string OnUnlockNewBullet = "OnUnlockNewBullet";
        public static readonly string OnBulletSkinChange = "OnBulletSkinChange";
        /// <summary>
        /// The string is the key itself, so senders and listeners must use this exact spelling.
        /// </summary>
        public const string OnSheildBreak = "OnSheildBreak";
        public static readonly string OnUserPackageShowStateChange = "OnUserPackageShowStateChange";

        public static readonly string ShowSpinGuide = "ShowSpinGuide";
    }
}
