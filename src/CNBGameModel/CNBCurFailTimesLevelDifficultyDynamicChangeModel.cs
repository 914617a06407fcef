/*
 * Loads a named difficulty table from CSVTable/ into a list of rows. Each row covers a
 * MinFailTimes..MaxFailTimes band with float timing and difficulty settings. There is no cache:
 * each call rereads the CSV and returns a new list in file order. Matching a failure count to a
 * row is left to the caller, and nothing here checks that bands are ordered or non-overlapping.
 */
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 当前失败次数等级难度动态改变模型
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 当前失败次数等级难度动态改变模型
    /// </summary>
    public class CNBCurFailTimesLevelDifficultyDynamicChangeModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int ID;

        /// <summary>
        /// 最小失败次数
        /// </summary>
        public int MinFailTimes;

        /// <summary>
        /// 最大失败次数
        /// </summary>
        public int MaxFailTimes;

        /// <summary>
        /// 最后一块砖头爆裂后下一块砖头出现时间
        /// (失败次数改变难易度改变)
        /// </summary>
        public float BrickLaunchWaitForSecondsForLastBrickCrash;

        /// <summary>
        /// 最后一块砖头下一块砖头出现时间等比例调节值
        /// 用于影响砖块下落速度
        /// </summary>
        public float BrickLaunchWaitForSecondsForLast;

        /// <summary>
        /// 砖头下落速度比例调节值
        /// (失败次数改变难易度改变)
        /// </summary>
        public float DegreeOfDifficulty;

        /// <summary>
        /// fileName is prefixed with "CSVTable/" unchanged.
        /// </summary>
        public static List<CNBCurFailTimesLevelDifficultyDynamicChangeModel> GetCurFailTimesLevelDifficultyDynamicChangeConfig(string fileName) {
            List<CNBCurFailTimesLevelDifficultyDynamicChangeModel> configs = new List<CNBCurFailTimesLevelDifficultyDynamicChangeModel>();

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var row in csvTable.Records) {
                CNBCurFailTimesLevelDifficultyDynamicChangeModel model = new CNBCurFailTimesLevelDifficultyDynamicChangeModel();
                foreach (var field in csvTable.Headers) {
                    if (string.Equals(field, "ID")) {
                        model.ID = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "MinFailTimes")) {
                        // Failure counts are whole numbers read through Convert.ToInt32, so "3.0"
                        // in these cells throws a FormatException.
                        model.MinFailTimes = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "MaxFailTimes")) {
                        model.MaxFailTimes = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "BrickLaunchWaitForSecondsForLastBrickCrash")) {
                        // The headers BrickLaunchWaitForSecondsForLastBrickCrash and
                        // BrickLaunchWaitForSecondsForLast share a prefix, but exact string
                        // equality keeps them apart, so each fills only its own field.
                        model.BrickLaunchWaitForSecondsForLastBrickCrash = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "BrickLaunchWaitForSecondsForLast")) {
                        model.BrickLaunchWaitForSecondsForLast = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "DegreeOfDifficulty")) {
                        model.DegreeOfDifficulty = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    }
                }
                // Rows are appended in file order with no key, so repeated IDs are kept.
                configs.Add(model);
            }
            return configs;
        }
    }
}
