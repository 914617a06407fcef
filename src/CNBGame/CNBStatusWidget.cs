/*
 * Shows the icon and countdown for one timed boost: double coins, double fire speed or magnet
 * force. Init sets the icon and time, then subscribes to the manager's finish and remaining-time
 * events, and OnDestroy unsubscribes. A time change for the matching type refreshes the mm:ss
 * text, and Update turns the text red at 5 seconds or less. The finish event for that type removes
 * the type from the game-data list and destroys the widget.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CNBGame
{
    public class CNBStatusWidget : MonoBehaviour
    {
        private string redColor = "#ff4f4fFF";
        private Image icon;
        [SerializeField]
        private Text timeText;
        private CountDownController countDownController;
        private CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType curType;
        private bool hasDestroyed;
        /// <summary>
        /// -1 marks a widget that has not received a time yet, which stops Update from turning the
        /// text red.
        /// </summary>
        private int remainingTime = -1;


        public void Init(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            // InitSpinRewardIcon on its own sets the icon and time without subscribing, so only
            // Init receives live updates.
            InitSpinRewardIcon(type, time);
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionRemainTimeChange += OnAdditionFunctionRemainTimeChange;
        }

        public void InitSpinRewardIcon(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            icon = GetComponent<Image>();
            curType = type;

            // A type outside the three cases keeps the current sprite.
            switch (type)
            {
                case CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins:
                    icon.sprite = AssetUtils.GetSprite("Spin/cnb_spin_icon_double_coins");
                    break;
                case CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed:
                    icon.sprite = AssetUtils.GetSprite("Spin/cnb_spin_icon_double_fire_speed");
                    break;
                case CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce:
                    icon.sprite = AssetUtils.GetSprite("Spin/cnb_spin_icon_magnet_force");
                    break;
            }

            remainingTime = (int)time;
            RefreshTime(remainingTime);
        }

        void OnDestroy()
        {
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionRemainTimeChange -= OnAdditionFunctionRemainTimeChange;
        }

        public void RefreshTime(long second)
        {
            remainingTime = (int)second;
            // Only the reset to white happens here. Red is applied in Update, so a value of 5 or
            // less shows red from the next frame.
            if(remainingTime > 5)
            {
                timeText.color = Color.white;
            }
            // Hours are taken out before minutes, so minutes stay under 60 and the hour count is
            // not shown. For example, 3725 gives hour 1 with 125 left, then minute 2 and second 5,
            // and the text reads "02:05".
            int hour = (int)(second / 3600);
            second = second - hour * 3600;
            int minute = (int)(second / 60);
            second = second - minute * 60;
            if (timeText)
            {
                timeText.text = string.Format("{0:D2}:{1:D2}", minute, second);
            }
        }

        private void Update()
        {
            if(remainingTime <= 5 && remainingTime != -1)
            {
                timeText.color = ColorUtil.HexToColor(redColor);
            }
        }

        void OnAdditionFunctionFinish(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            if (curType == type)
            {
                if(!hasDestroyed)//broadcast会执行去掉list中的 所以这里需要判断list中是否含有此刻的
                {
                    if (MonoSingleton<CNBData.CNBGameData>.Instance.doubleFunctionTypeList.Contains(type))
                    {
                        MonoSingleton<CNBData.CNBGameData>.Instance.doubleFunctionTypeList.Remove(type);
                    }   
                    
                    // Destroy waits until the end of the frame, so this flag stops a second finish
                    // event in the same frame from repeating the removal.
                    hasDestroyed = true;
                    Destroy(gameObject);
                }
            }
        }

        void OnAdditionFunctionRemainTimeChange(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            if (curType == type)
            {
                RefreshTime(time);
            }
        }
    }
}
