/*
 * Loads the stage table from CNBLevelBricksScoreStageConfig once into a static list, using the
 * same lazy cache as the brick score config. The first call on an empty cache parses each record,
 * and later calls return the same shared list.
 */
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 砖块产出获取得分阶段控制模型，砖块得分由砖块类型基础分 * 等级系数 * 阶段系数
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 砖块产出获取得分阶段控制模型
    /// </summary>
    public class CNBBrickScoreStageConfigModel
    {
        /// <summary>
        /// 阶段类型: 1=开局时期, 2=早期, 3=中期, 4=后期
        /// </summary>
        public int Stage;

		/// <summary>
		/// 砖块底线百分比
		/// </summary>
		public float StartPercent;

        /// <summary>
        /// 砖块触线百分比
        /// </summary>
        public float EndPercent;

        public static List<CNBBrickScoreStageConfigModel> GetScoreStageConfigList() {
            // An empty table leaves the cache empty, so the CSV is reread on every call.
            if (m_ScoreStageConfigList != null && m_ScoreStageConfigList.Count > 0) {
                return m_ScoreStageConfigList;
            }

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/CNBLevelBricksScoreStageConfig");

            foreach (var row in csvTable.Records) {
                CNBBrickScoreStageConfigModel model = new CNBBrickScoreStageConfigModel();
                foreach (var field in csvTable.Headers) {
                    // The CSV column is named ID but is stored in Stage; nothing here checks that
                    // the values are 1 to 4 or unique.
                    if (string.Equals(field, "ID")) {
                        model.Stage = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "StartPercent")) {
                        model.StartPercent = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "EndPercent")) {
                        model.EndPercent = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    }
                }
                // Rows are appended in file order to the shared static list that every caller
                // receives.
                m_ScoreStageConfigList.Add(model);
            }
            return m_ScoreStageConfigList;
        }

        private static List<CNBBrickScoreStageConfigModel> m_ScoreStageConfigList = new List<CNBBrickScoreStageConfigModel>();
    }
}
