/*
 * Loads a named CSV from CSVTable/ into a list of score stage rows, each an ID with a
 * StartPercent..EndPercent range, one model per record in file order. Every call rereads the CSV
 * and returns a new list. Unlike CNBBrickScoreStageConfigModel, it keeps no static cache and
 * stores the ID column under ID.
 */
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 单个砖块得分阶段模型
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 单个砖块得分阶段模型
    /// </summary>
    public class CNBSingleBrickScoreStageCountModel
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

        public static List<CNBSingleBrickScoreStageCountModel> GetSingleBrickScoreStageCountConfig(string fileName) {
            List<CNBSingleBrickScoreStageCountModel> configs = new List<CNBSingleBrickScoreStageCountModel>();

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var row in csvTable.Records) {
                CNBSingleBrickScoreStageCountModel model = new CNBSingleBrickScoreStageCountModel();
                foreach (var field in csvTable.Headers) {
                    if (string.Equals(field, "ID")) {
                        model.ID = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "StartPercent")) {
                        // Percents use invariant-culture parsing, so "0.25" reads the same on
                        // every locale; nothing checks that ranges are ordered or non-overlapping.
                        model.StartPercent = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "EndPercent")) {
                        model.EndPercent = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    }
                }
                configs.Add(model);
            }
            return configs;
        }
    }
}
