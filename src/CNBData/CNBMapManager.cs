using UnityEngine;

namespace CNBData
{
    /// <summary>
    /// Tracks the current stage within a level and how many stages each level has.
    /// </summary>
    public class CNBMapManager : MonoSingleton<CNBMapManager>
    {
        /// <summary>
        /// 当前关卡 对应回合
        /// </summary>
        public int CurStage = 0;

        /// <summary>
        /// 每关的回合数
        /// </summary>
        public int StageItems = 10;
    }
}
