/*
 * Keeps the life UI in step with CNBDataHolder.LifeData: the value text, a button that is
 * interactable only while lives are below the total, and a restore countdown. Start draws
 * everything once and then subscribes to the left-life and restore-time events, and OnDestroy
 * unsubscribes both.
 */
using CNBData;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBLifeIconView : MonoBehaviour
    {
        [SerializeField] private Button m_LifeButton;
        [SerializeField] private Text m_LifeRestoreTimeText;
        [SerializeField] private Text m_LifeValueText;

        private void Start()
        {
            UpdateLifeUI();
            CNBDataHolder.LifeData.DidUpdateLeftLifeEvent += UpdateLifeUI;
            CNBDataHolder.LifeData.DidUpdateRestoreLifeEvent += UpdateRestoreTime;
        }

        private void OnDestroy()
        {
            CNBDataHolder.LifeData.DidUpdateLeftLifeEvent -= UpdateLifeUI;
            CNBDataHolder.LifeData.DidUpdateRestoreLifeEvent -= UpdateRestoreTime;
        }

        private void UpdateLifeUI()
        {
            // A life-count change event carries no time, so the remaining seconds are read from
            // the data.
            UpdateRestoreTimeContent(CNBDataHolder.LifeData.LeftSecondsForRestoreCurrentLife);
            UpdateLeftLifeContent();
        }

        private void UpdateRestoreTime(int leftTimeInSec)
        {
            UpdateRestoreTimeContent(leftTimeInSec);
        }

        private void UpdateLeftLifeContent()
        {
            m_LifeButton.interactable = CNBDataHolder.LifeData.LeftLife < CNBDataHolder.LifeData.TotalLife;
            m_LifeValueText.text = CNBDataHolder.LifeData.LeftLife.ToString();
        }

        private void UpdateRestoreTimeContent(int leftTimeInSec)
        {
            // When lives are full the text shows FULL whatever leftTimeInSec is; otherwise seconds
            // become zero-padded minutes and seconds, so 125 gives 02:05.
            bool isFull = CNBDataHolder.LifeData.IsFull();
            if (isFull)
            {
                m_LifeRestoreTimeText.text = "FULL";
            }
            else
            {
                int min = leftTimeInSec / 60;
                int sec = leftTimeInSec % 60;
                m_LifeRestoreTimeText.text = string.Format("{0:D2}:{1:D2}", min, sec);
            }
        }
    }
}
