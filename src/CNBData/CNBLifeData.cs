/*
 * Runs a regenerating life system: a capped pool of lives, with one life restored after a fixed
 * number of minutes, and both values come from remote config. The number of lives left, the total
 * restore seconds remaining and a UTC timestamp are kept in PlayerPrefs, so restore time is
 * counted across pauses and restarts. On Awake, on resume and on ReloadData, LoadRestoreData works
 * out how many lives came back since the timestamp and restarts a one-second countdown coroutine,
 * which refreshes the stored values on each tick. LostOneLife, RefillLife and AddLife change the
 * count and start or stop that coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using GiftClient;

namespace CNBData
{
    public delegate void CNBLifeDataDidUpdateRestoreLife(int leftSecond);

    public class CNBLifeData : MonoSingleton<CNBLifeData>
    {
        static string s_CNBLatestLifeRestoreDateKey = "s_CNBLatestLifeRestoreDateKey";
        static string s_CNBLeftTotalRestoreTimeKey = "s_CNBLeftTotalRestoreTimeKey";
        static string s_CNBLeftLifeKey = "s_CNBLeftLifeKey";

        /// <summary>
        /// These defaults of 10 lives and 30 minutes per life are replaced only by positive values
        /// from the config.
        /// </summary>
        private int m_TotalLife = 10;
        private int m_MinutesForRestoreOneLife = 30;
        private Coroutine m_LifeRestoreCoroutine;
        /// <summary>
        /// This is the countdown to the next life, in seconds; the coroutine updates it once per
        /// tick.
        /// </summary>
        public int LeftSecondsForRestoreCurrentLife = 0;

        void Awake()
        {
            LoadRemoteData();
            LoadRestoreData();
        }

        #region Public Methods

        public void ReloadData()
        {
            LoadRemoteData();
            LoadRestoreData();
        }

        #endregion

        #region Public Accessor Proxy

        public int TotalLife
        {
            get { return m_TotalLife; }
        }

        /// <summary>
        /// Each write is saved at once and fires DidUpdateLeftLifeEvent, even when the value does
        /// not change.
        /// </summary>
        private int m_LeftLife
        {
            get
            {
                return PlayerPrefs.GetInt(s_CNBLeftLifeKey, 0);
            }
            set
            {
                PlayerPrefs.SetInt(s_CNBLeftLifeKey, value);
                PlayerPrefs.Save();
                if (DidUpdateLeftLifeEvent != null)
                {
                    DidUpdateLeftLifeEvent();
                }
            }
        }

        public int LeftLife
        {
            get { return m_LeftLife; }
        }

        private string m_LatestLifeRestoreDate
        {
            get
            {
                return PlayerPrefs.GetString(s_CNBLatestLifeRestoreDateKey,
                                                               string.Empty);
            }
            set
            {
                PlayerPrefs.SetString(s_CNBLatestLifeRestoreDateKey, value);
                PlayerPrefs.Save();
            }
        }

        private int m_LeftTotalLifeRestoreTimeInSec
        {
            get
            {
                return PlayerPrefs.GetInt(s_CNBLeftTotalRestoreTimeKey, 0);
            }
            set
            {
                PlayerPrefs.SetInt(s_CNBLeftTotalRestoreTimeKey, value);
                PlayerPrefs.Save();
            }
        }

        #endregion   

        #region Call Back Methods

        public event CNBLifeDataDidUpdateRestoreLife DidUpdateRestoreLifeEvent;

        public event Action DidUpdateLeftLifeEvent;

        #endregion

        #region MonoBehavior Delegates

        /// <summary>
        /// When lives are full nothing is recorded. On pause the current UTC time is stored, and on
        /// resume LoadRestoreData recomputes lives from the time that has passed.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (IsFull())
            {
                return;
            }

            if (pauseStatus)
            {
                m_LatestLifeRestoreDate = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            else
            {
                LoadRestoreData();
            }
        }

        #endregion

        #region Private Methods

        private void LoadRemoteData()
        {
            GiftRemoteConfig config = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            if(config != null && config.misc_config != null) {
                int newUserLife = config.misc_config.new_user_life;
                if(newUserLife > 0) {
                    this.m_TotalLife = newUserLife;
                }
                int oneLifeRestoreTime = config.misc_config.one_life_restore_time;
                if(oneLifeRestoreTime > 0) {
                    this.m_MinutesForRestoreOneLife = oneLifeRestoreTime;
                }
            }
        }

        private void LoadRestoreData()
        {
            // if life is full, no need calculate; play game as normal
            if (m_LeftLife >= m_TotalLife)
            {
                // A stored value above the total is clamped back to the total.
                m_LeftLife = m_TotalLife;
                return;
            }

            // if no history data
            if (string.IsNullOrEmpty(m_LatestLifeRestoreDate))
            {
                // A missing timestamp means no restore is running, so lives are treated as full.
                m_LeftLife = m_TotalLife;
                return;
            }

            // The saved string is written and parsed with invariant rules, whatever the device's
            // region.
            DateTime recordTime = Convert.ToDateTime(m_LatestLifeRestoreDate, CultureInfo.InvariantCulture);
            int recordRestoreTime = m_LeftTotalLifeRestoreTimeInSec;

            // Elapsed time is measured against UTC now, which matches the UTC strings written in
            // this class.
            TimeSpan timeSpan = DateTime.UtcNow - recordTime;
            int passedSecond = (int)timeSpan.TotalSeconds;

            // Every missing life came back while the app was away.
            if (passedSecond >= recordRestoreTime)
            {
                m_LeftLife = m_TotalLife;
                return;
            }

            int leftRestoreTime = recordRestoreTime - passedSecond;
            // With 30 minutes (1800 s) per life and 4000 s left: 4000/1800+1 gives 3 lives
            // missing, and 4000%1800 gives 400 s until the next life. With a total of 10, that
            // leaves 7 lives.
            int missingLifeCount = leftRestoreTime / (m_MinutesForRestoreOneLife * 60) + 1;
            int restoreCurrentLifeTime = leftRestoreTime % (m_MinutesForRestoreOneLife * 60);
            m_LeftLife = m_TotalLife - missingLifeCount;

            if (m_LifeRestoreCoroutine != null)
            {
                // Any running countdown is stopped first, so two coroutines cannot both add lives.
                StopCoroutine(m_LifeRestoreCoroutine);
            }
            m_LifeRestoreCoroutine = StartCoroutine(BeginRestoreLife(restoreCurrentLifeTime));
        }

        private IEnumerator BeginRestoreLife(int secondsForRestoreCurrentLife)
        {
            // The countdown starts from the seconds remaining for the life currently being
            // restored.
            LeftSecondsForRestoreCurrentLife = secondsForRestoreCurrentLife;
            while (m_LeftLife < m_TotalLife)
            {
                // Subscribers get the current seconds at the start of each tick, before the
                // one-second wait.
                if (DidUpdateRestoreLifeEvent != null)
                {
                    DidUpdateRestoreLifeEvent(LeftSecondsForRestoreCurrentLife);
                }

                yield return new WaitForSeconds(1.0f);

                // When the count drops below 0, one life is added. The next life's full interval
                // then begins, or the loop ends once lives are full.
                LeftSecondsForRestoreCurrentLife--;
                if (LeftSecondsForRestoreCurrentLife < 0)
                {
                    LeftSecondsForRestoreCurrentLife = 0;
                    m_LeftLife++;
                    if (m_LeftLife < m_TotalLife)
                    {
                        LeftSecondsForRestoreCurrentLife = m_MinutesForRestoreOneLife * 60;
                    }
                    else
                    {
                        m_LeftLife = m_TotalLife;
                        yield break;
                    }
                }

                // Both the timestamp and the remaining total are stored on each tick, so the saved
                // state is never more than one tick old.
                m_LatestLifeRestoreDate = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                // With 7 of 10 lives and 400 s left, this stores 400 + (10-7-1)×1800 = 4000, which
                // LoadRestoreData turns back into 3 missing lives.
                m_LeftTotalLifeRestoreTimeInSec = LeftSecondsForRestoreCurrentLife + (m_TotalLife - m_LeftLife - 1) * (m_MinutesForRestoreOneLife * 60);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>判断目前生命值是否已满</summary>
        public bool IsFull()
        {
            return LeftLife >= TotalLife;
        }
        #endregion

        #region Business Logic

        public void LostOneLife()
        {
            // At 0 lives nothing changes.
            if (m_LeftLife <= 0)
            {
                return;
            }
            // If a restore is already under way, its countdown keeps running, and a new one starts
            // only if none has been started.
            if (m_LeftLife < m_TotalLife)
            {
                m_LeftLife--;
                if (m_LifeRestoreCoroutine == null)
                {
                    m_LifeRestoreCoroutine = StartCoroutine(BeginRestoreLife(m_MinutesForRestoreOneLife * 60));
                }
            }
            else
            {
                // Losing a life from full starts a fresh countdown over the whole interval,
                // replacing any earlier coroutine.
                m_LeftLife--;
                if (m_LifeRestoreCoroutine != null)
                {
                    StopCoroutine(m_LifeRestoreCoroutine);
                }
                m_LifeRestoreCoroutine = StartCoroutine(BeginRestoreLife(m_MinutesForRestoreOneLife * 60));
            }
        }


        /// <summary>
        /// The countdown stops and the stored remaining time is cleared, but the stored timestamp
        /// is left untouched. LoadRestoreData then returns early because lives are full.
        /// </summary>
        public void RefillLife()
        {
            if (m_LifeRestoreCoroutine != null)
            {
                StopCoroutine(m_LifeRestoreCoroutine);
            }

            m_LeftLife = m_TotalLife;
            m_LeftTotalLifeRestoreTimeInSec = 0;
        }

        public void AddLife(int addedLife, string place)
        {
            // Reaching or passing the total counts as a refill and is logged with the given place.
            // Below the total, lives rise without touching the countdown.
            if ((m_LeftLife + addedLife) >= m_TotalLife)
            {
                RefillLife();
                Singleton<EventLogger>.Instance.LogEvent("refill_life", "resource", place, null);
            }
            else
            {
                m_LeftLife += addedLife;
            }
        }
        #endregion
    }
}
