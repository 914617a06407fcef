/*
 * Parses a named CSV under CSVTable/ into a list of coin drop stage rows, one model per record in
 * file order. Unlike the cached loaders it keeps no state: every call rereads the CSV and returns
 * a new list, so callers decide whether to keep it. Each row pairs a StartPercent..EndPercent
 * range with seven integer coin type values. Headers are matched by exact name, and absent columns
 * stay 0.
 */
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 爆炸碎片掉落金币类型阶段密度模型
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 爆炸碎片掉落金币类型阶段密度模型
    /// </summary>
    public class CNBBrickSplitDropCoinStageDensityModel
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
        /// 掉落金币类型 1
        /// </summary>
        public int DropCoinType1;

        /// <summary>
        /// 掉落金币类型 2
        /// </summary>
        public int DropCoinType2;

        /// <summary>
        /// 掉落金币类型 3
        /// </summary>
        public int DropCoinType3;

        /// <summary>
        /// 掉落金币类型 4
        /// </summary>
        public int DropCoinType4;

        /// <summary>
        /// 掉落金币类型 5
        /// </summary>
        public int DropCoinType5;

        /// <summary>
        /// 掉落金币类型 6
        /// </summary>
        public int DropCoinType6;

        /// <summary>
        /// 掉落金币类型 7
        /// </summary>
        public int DropCoinType7;

        /// <summary>
        /// fileName is appended to "CSVTable/" as given, so "Foo" loads "CSVTable/Foo"; no
        /// extension or checks are added here.
        /// </summary>
        public static List<CNBBrickSplitDropCoinStageDensityModel> GetBrickSplitDropCoinStageDensityConfig(string fileName) {
            List<CNBBrickSplitDropCoinStageDensityModel> configs = new List<CNBBrickSplitDropCoinStageDensityModel>();

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/" + fileName);

            // Rows keep file order. Nothing sorts them or checks that ranges do not overlap or
            // that EndPercent exceeds StartPercent.
            foreach (var row in csvTable.Records) {
                CNBBrickSplitDropCoinStageDensityModel model = new CNBBrickSplitDropCoinStageDensityModel();
                foreach (var field in csvTable.Headers) {
                    if (string.Equals(field, "ID")) {
                        model.ID = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "StartPercent")) {
                        // Percents are parsed with the invariant culture, so "0.35" reads as 0.35
                        // on any locale; a non-numeric cell throws rather than defaulting.
                        model.StartPercent = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "EndPercent")) {
                        model.EndPercent = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "DropCoinType1")) {
                        // The coin type columns use Convert.ToInt32, so a decimal such as "2.5" in
                        // these cells throws a FormatException.
                        model.DropCoinType1 = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "DropCoinType2")) {
                        model.DropCoinType2 = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "DropCoinType3")) {
                        model.DropCoinType3 = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "DropCoinType4")) {
                        model.DropCoinType4 = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "DropCoinType5")) {
                        model.DropCoinType5 = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "DropCoinType6")) {
                        model.DropCoinType6 = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "DropCoinType7")) {
                        model.DropCoinType7 = System.Convert.ToInt32(row.GetField(field));
                    }
                }
                configs.Add(model);
            }
            return configs;
        }
    }
}
