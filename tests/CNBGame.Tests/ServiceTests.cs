/*
 * Drives the game through Boot and the Player helper, then checks what the remote config, the
 * server's user data and the store purchase flow leave in the data managers and the UI. Every test
 * but the server-time one starts from Boot. Store.Approve, set before a tap, decides whether a
 * purchase succeeds.
 */
using System.Linq;
using CNBData;
using CNBRoot;
using GiftServer;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace CNBGame.Tests
{
    /// <summary>The remote config, the server, the store: the services' stand-ins as the game's own code reaches them.</summary>
    public class ServiceTests : GameTest
    {
        [Fact]
        public void TheRemoteConfigArrivesAtStartAndTheDataFollowsIt()
        {
            Boot();

            // These values are read right after Boot returns, so the remote config must already
            // have reached the data by then.
            Assert.Equal(20, Singleton<CNBDataMananger>.Instance.continueDiamondCost);
            Assert.Equal(5, CNBDataHolder.LifeData.TotalLife);
            Assert.Equal(50, CNBDataHolder.DiamondData.RefillLifePrice);
            Assert.True(MonoSingleton<CNBDailyFunctionDataManager>.Instance.CanShowDailyTasks());
            Assert.True(MonoSingleton<CNBSpinDataManager>.Instance.SpinIsReady());
            Assert.NotNull(Singleton<CNBIapStoreManager>.Instance.GetIapInfoBuySku("cnb_no_ads_2.99"));
        }

        [Fact]
        public void TheServerTimeSetsTheDailyManagersDay()
        {
            new GameObject("CNBGameRoot").AddComponent<CNBGameRoot>();
            // Before any frame runs, the day is not yet new. IsNewDay only turns true after 0.1
            // seconds of play, once the server time has arrived.
            Assert.False(MonoSingleton<CNBDailyFunctionDataManager>.Instance.IsNewDay());

            Player.Run(0.1f);
            Assert.True(MonoSingleton<CNBDailyFunctionDataManager>.Instance.IsNewDay());
        }

        [Fact]
        public void TheStoreRefusesRemovingAdsAndTheButtonStays()
        {
            Boot();
            Player.Tap("noAdBtn");
            Player.Run(0.2f);

            // Store.Approve is left unset here, so the purchase fails. The flag stays off, the
            // button remains, and the server holds no data for no_user_id.
            Assert.False(Singleton<CNBDataMananger>.Instance.isNoAds);
            Assert.NotNull(Player.Find("noAdBtn"));
            Assert.Null(GameServer.UserData("no_user_id"));
        }

        [Fact]
        public void AnApprovedRemoveAdsPurchaseHidesTheButtonAndTellsTheServer()
        {
            Boot();
            Store.Approve = true;
            Player.Tap("noAdBtn");
            Player.Run(0.2f);

            Assert.True(Singleton<CNBDataMananger>.Instance.isNoAds);
            Assert.Null(Player.Find("noAdBtn"));
            Assert.Contains("\"is_Purchase_NoAds\":true", GameServer.UserData("no_user_id"));
        }

        [Fact]
        public void AnApprovedGemPackCreditsItsGems()
        {
            Boot();
            // The pack tapped is the last in the list, drawn on top.
            GiftClient.GiftIAPInfo pack = Singleton<CNBIapStoreManager>.Instance.GetStoreData(CNBIapStoreManager.StoreType.Diamond).Last();
            Store.Approve = true;
            Player.Tap("addDiamond");
            Player.Run(0.5f);
            Player.Tap("BuyBtn");
            Player.Run(3f);

            // The starting balance is 50, as the revive test also shows. For example, a pack with
            // reward_count 100 and free_reward 20 must end at 170.
            Assert.Equal(50 + pack.reward_count + pack.free_reward, Singleton<CNBDataMananger>.Instance.Diamond);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void WithNoVideoReadyTheReviveVideoRevivesAsTheNoAdsSwitchLetsIt()
        {
            Boot();
            MonoSingleton<CNBGameController>.Instance.CurGameStatus = CNBGameStatus.Wait;
            WindowManager.ShowView("CNBContinueView", 10);
            Player.Run(0.5f);
            Player.Tap("videoBtn");
            Player.Run(0.1f);

            // The revive goes through without spending diamonds. The status returns to Gaming, the
            // balance stays at 50 and the view closes.
            Assert.Equal(CNBGameStatus.Gaming, MonoSingleton<CNBGameController>.Instance.CurGameStatus);
            Assert.Equal(50, Singleton<CNBDataMananger>.Instance.Diamond);
            Assert.Null(WindowManager.GetView("CNBContinueView"));
        }
    }
}
