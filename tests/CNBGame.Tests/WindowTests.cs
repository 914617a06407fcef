using CNBView;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CNBGame.Tests
{
    /// <summary>A pop-up as the game's views make one: its Awake and Start hand on to the window base.</summary>
    public class TestWindow : CNBWindowBase
    {
        private void Awake()
        {
            OnAwake();
        }

        private void Start()
        {
            OnStart();
        }
    }

    public class WindowTests : GameTest
    {
        private readonly TestWindow m_Window;
        private readonly Transform m_Container;
        private int m_Shown, m_Dismissed, m_MaskHidden, m_Closed;

        public WindowTests()
        {
            m_Window = Object.Instantiate(Resources.Load<GameObject>("Tests/Window")).GetComponent<TestWindow>();
            m_Container = m_Window.transform.Find("container");
            m_Window.AfterShowAnim = () => m_Shown++;
            m_Window.AfterDismissAnim = () => m_Dismissed++;
            m_Window.AfterMaskHideAnim = () => m_MaskHidden++;
            m_Window.AfterCloseAnim = () => m_Closed++;
        }

        [Fact]
        public void AWindowOpensAndClosesWhileTheGameIsPausedAndIsDestroyedAfterItsMaskFades()
        {
            Time.timeScale = 0;
            Player.Run(0.2f);
            Assert.Equal(0, m_Shown);
            Player.Run(0.3f);
            Assert.Equal(1, m_Shown);
            Assert.Equal(0.7f, m_Window.GetComponent<Image>().color.a, 3);
            Assert.Equal(Vector3.one, m_Container.localScale);

            m_Window.Close();
            Player.Run(0.3f);
            Assert.Equal(0, m_Dismissed);
            Assert.True(m_Window);
            Player.Run(0.1f);
            Assert.Equal(1, m_Dismissed);
            Assert.Equal(1, m_Closed);
            Assert.False(m_Window);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ADismissedWindowHidesItsPanelAndMaskButStays()
        {
            Player.Run(0.5f);
            m_Window.Dismiss();
            Player.Run(0.5f);

            Assert.Equal(1, m_Dismissed);
            Assert.Equal(1, m_MaskHidden);
            Assert.Equal(0, m_Closed);
            Assert.True(m_Window);
            Assert.False(m_Container.gameObject.activeSelf);
        }

        [Fact]
        public void AClickEffectRaisesOnClickOnlyOnceThePressIsReleasedAndTheButtonHasGrownBack()
        {
            CNBButtonClickEffect close = m_Window.GetComponentInChildren<CNBButtonClickEffect>();
            close.OnClick = m_Window.Close;
            Player.Run(0.5f);

            Player.Tap("CloseBtn");
            Assert.Equal(0, m_Dismissed + m_Closed);
            Player.Run(0.2f);
            Assert.Equal(Vector3.one, close.transform.localScale);
            Player.Run(0.4f);
            Assert.Equal(1, m_Closed);
            Assert.False(m_Window);
        }

        [Fact]
        public void TappingAButtonOfAViewRunsItsHandlers()
        {
            int clicks = 0;
            Transform play = m_Container.Find("PlayBtn");
            play.GetComponent<Button>().onClick.AddListener(() => clicks++);
            Player.Run(0.5f);

            Player.Tap("Label");
            Assert.Equal(1, clicks);
            Assert.Equal(0.9f, play.localScale.x, 3);
            Player.Run(0.5f);
            Assert.Equal(Vector3.one, play.localScale);
            Assert.Contains("Label \"Play\"", Player.Screen());
            Assert.Empty(Player.Errors);
        }
    }
}
