/*
 * Loads a named CSV from CSVTable/ into a dictionary of per-level score parameters keyed by Level,
 * rereading the CSV on every call. Each row holds eight stage floats, S1_P1 to S4_P2, and a
 * LevelParameter, all parsed with the invariant culture. ToString prints every field on one line,
 * so a loaded row can be dumped in one call.
 */
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 砖块获取得分控制模型，砖块得分由砖块类型基础分 * 等级系数 阶段系数 测试参数相关
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 砖块获取得分控制模型
    /// </summary>
    public class CNBSingleBrickScoreLevelParameterModel
    {        
        public int Level;
        public float S1_P1;
        public float S1_P2;
        public float S2_P1;
        public float S2_P2;
        public float S3_P1;
        public float S3_P2;
        public float S4_P1;
        public float S4_P2;
        /// <summary>
        /// 等级系数
        /// </summary>
        public float LevelParameter;

        /// <summary>
        /// string.Format without a provider uses the current culture, so on a comma-decimal locale
        /// 1.5 prints as "1,5" even though parsing used the invariant culture.
        /// </summary>
        public override string ToString() {
            return string.Format("Level: {0}, S1P1: {1}, S1P2: {2}, S2P1: {3}, S2P2: {4}, S3P1: {5}, S3P2: {6}, S4P1: {7}, S4P2: {8}, LevelParameter: {9}",
                Level, S1_P1, S1_P2, S2_P1, S2_P2, S3_P1, S3_P2, S4_P1, S4_P2, LevelParameter);
        }

        public static Dictionary<int, CNBSingleBrickScoreLevelParameterModel> GetSingleBrickScoreLevelParameterConfig(string fileName) {

            Dictionary<int, CNBSingleBrickScoreLevelParameterModel> configs = new Dictionary<int, CNBSingleBrickScoreLevelParameterModel>();

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var row in csvTable.Records) {
                CNBSingleBrickScoreLevelParameterModel model = new CNBSingleBrickScoreLevelParameterModel();
                // Headers must match exactly, including case and underscores: "S1_P1" is read, but
                // "S1P1" would be ignored and its field left at 0.
                foreach (var field in csvTable.Headers) {
                    if (string.Equals(field, "Level")) {
                        model.Level = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "S1_P1")) {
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
                    } else if (string.Equals(field, "LevelParameter")) {
                        // LevelParameter is a float, so fractional factors such as "1.15" are
                        // accepted.
                        model.LevelParameter = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    }
                }
                // A repeated Level makes Dictionary.Add throw; rows missing the Level column all
                // key to 0.
                configs.Add(model.Level, model);
            }
            return configs;
        }
    }
}
