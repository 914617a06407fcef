/*
 * Loads per-level brick score settings from the CNBLevelBricksScoreConfig CSV table once and keeps
 * them in a static list. GetScoreConfigList is the only entry point. The first call on an empty
 * cache parses every record, mapping known header names to fields, and later calls return that
 * same list instance. Integer columns go through Convert.ToInt32, and the S*_P* columns go through
 * float.Parse with the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 砖块获取得分控制模型，砖块得分由砖块类型基础分 * 等级系数
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 砖块获取得分控制模型
    /// </summary>
    public class CNBBrickScoreConfigModel
    {        
        public int GameLevel;
        public int ScoreS;
        public int ScoreM;
        public int ScoreL;
        public int ScoreXL;
        public float S1_P1;
        public float S1_P2;
        public float S2_P1;
        public float S2_P2;
        public float S3_P1;
        public float S3_P2;
        public float S4_P1;
        public float S4_P2;
        
        /// <summary>
        /// Returns the shared cached list, not a copy, so changes a caller makes to it are seen by
        /// every later caller.
        /// </summary>
        public static List<CNBBrickScoreConfigModel> GetScoreConfigList() {
            // The cache counts as filled only when it holds rows. If the table yields no records,
            // the CSV is loaded again on every call.
            if (m_BrickScoreConfigModelList != null && m_BrickScoreConfigModelList.Count > 0) {
                return m_BrickScoreConfigModelList;
            }

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/CNBLevelBricksScoreConfig");

            foreach (var row in csvTable.Records) {
                CNBBrickScoreConfigModel model = new CNBBrickScoreConfigModel();               
                // Every header is tested against each known column name with case-sensitive
                // matching. Unknown columns are skipped and missing ones leave the field at 0, so
                // column order in the CSV does not matter.
                foreach(var field in csvTable.Headers) {
                    if (string.Equals(field, "level")) {
                        model.GameLevel = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "score_S")) {
                        model.ScoreS = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "score_M")) {
                        model.ScoreM = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "score_L")) {
                        model.ScoreL = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "score_XL")) {
                        model.ScoreXL = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "S1_P1")) {
                        // The invariant culture keeps '.' as the decimal point whatever the device
                        // locale, so "1.25" parses to 1.25 everywhere; a non-numeric cell throws.
                        model.S1_P1 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "S1_P2")) {
                        model.S1_P2 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "S2_P1")) {
                        model.S2_P1 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "S2_P2")) {
                        model.S2_P2 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "S3_P1")) {
                        model.S3_P1 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "S3_P2")) {
                        model.S3_P2 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "S4_P1")) {
                        model.S4_P1 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "S4_P2")) {
                        model.S4_P2 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    }
                }
                m_BrickScoreConfigModelList.Add(model);
            }
            return m_BrickScoreConfigModelList;
        }

        /// <summary>
        /// Starts as an empty list and is never reassigned, so the null test always passes and only
        /// the count decides whether to load.
        /// </summary>
        private static List<CNBBrickScoreConfigModel> m_BrickScoreConfigModelList = new List<CNBBrickScoreConfigModel>();
    }
}
