/*
 * Loads a named gem drop stage table from CSVTable/ into a list, one model per record in file
 * order, rereading the CSV on every call. Each row holds a StartPercent..EndPercent range and four
 * float values, DropGemType1 to DropGemType4. The field comments describe these as the chances of
 * no drop and of small, medium and large gems.
 */
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 爆炸碎片掉落钻石类型阶段密度模型
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 爆炸碎片掉落钻石类型阶段密度模型
    /// </summary>
    public class CNBBrickSplitDropGemStageProbabilityModel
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
        /// 不会掉落的概率
        /// </summary>
        public float DropGemType1;

        /// <summary>
        /// 产出小块钻石的概率
        /// </summary>
        public float DropGemType2;

        /// <summary>
        /// 产出中块钻石的概率
        /// </summary>
        public float DropGemType3;

        /// <summary>
        /// 产出大块钻石的概率
        /// </summary>
        public float DropGemType4;

        public static List<CNBBrickSplitDropGemStageProbabilityModel> GetBrickSplitDropGemStageProbabilityConfig(string fileName) {
            List<CNBBrickSplitDropGemStageProbabilityModel> configs = new List<CNBBrickSplitDropGemStageProbabilityModel>();

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var row in csvTable.Records) {
                CNBBrickSplitDropGemStageProbabilityModel model = new CNBBrickSplitDropGemStageProbabilityModel();
                foreach (var field in csvTable.Headers) {
                    // Headers are matched exactly and case-sensitively; a column named "id" would
                    // be ignored, leaving ID at 0.
                    if (string.Equals(field, "ID")) {
                        model.ID = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "StartPercent")) {
                        model.StartPercent = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "EndPercent")) {
                        model.EndPercent = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "DropGemType1")) {
                        // All four chances are read as invariant-culture floats. Nothing here
                        // checks that they sum to 1 or 100 or lie in any range, so the scale is
                        // set by the data.
                        model.DropGemType1 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "DropGemType2")) {
                        model.DropGemType2 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "DropGemType3")) {
                        model.DropGemType3 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "DropGemType4")) {
                        model.DropGemType4 = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    }
                }
                // Records keep file order and no ID uniqueness is enforced, unlike the
                // dictionary-based loaders.
                configs.Add(model);
            }
            return configs;
        }
    }
}
