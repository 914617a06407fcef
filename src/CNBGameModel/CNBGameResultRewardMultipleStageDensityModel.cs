/*
 * Loads a named reward multiple stage table from CSVTable/ into a list, one model per record in
 * file order, rereading the CSV each call. Each row has a StartPercent..EndPercent range and four
 * integer values, MultipleType1 to MultipleType4. Choosing a range and drawing a type are left to
 * callers.
 */
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 游戏胜利结算时的奖励阶段密度模型
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 游戏胜利结算时的奖励阶段密度模型
    /// </summary>
    public class CNBGameResultRewardMultipleStageDensityModel
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int ID;

        /// <summary>
        /// 砖块底线百分比
        /// </summary>
        public float StartPercent;

        /// <summary>
        /// 砖块触线百分比
        /// </summary>
        public float EndPercent;

        /// <summary>
        /// 倍率类型1
        /// </summary>
        public int MultipleType1;

        /// <summary>
        /// 倍率类型2
        /// </summary>
        public int MultipleType2;

        /// <summary>
        /// 倍率类型3
        /// </summary>
        public int MultipleType3;

        /// <summary>
        /// 倍率类型4
        /// </summary>
        public int MultipleType4;

        public static List<CNBGameResultRewardMultipleStageDensityModel> GetGameResultRewardMultipleStageDensityConfig(string fileName) {
            List<CNBGameResultRewardMultipleStageDensityModel> configs = new List<CNBGameResultRewardMultipleStageDensityModel>();

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var row in csvTable.Records) {
                CNBGameResultRewardMultipleStageDensityModel model = new CNBGameResultRewardMultipleStageDensityModel();
                // Extra columns in the CSV are ignored; missing ones leave their fields at 0.
                foreach (var field in csvTable.Headers) {
                    if (string.Equals(field, "ID")) {
                        model.ID = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "StartPercent")) {
                        // Start and end percents use invariant-culture float parsing, so "0.5"
                        // reads the same on a comma-decimal device.
                        model.StartPercent = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "EndPercent")) {
                        model.EndPercent = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "MultipleType1")) {
                        // MultipleType values go through Convert.ToInt32, so only whole-number
                        // cells are accepted; "1.5" throws.
                        model.MultipleType1 = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "MultipleType2")) {
                        model.MultipleType2 = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "MultipleType3")) {
                        model.MultipleType3 = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "MultipleType4")) {
                        model.MultipleType4 = System.Convert.ToInt32(row.GetField(field));
                    }
                }
                // No key is built, so repeated IDs are kept as separate rows.
                configs.Add(model);
            }
            return configs;
        }
    }
}
