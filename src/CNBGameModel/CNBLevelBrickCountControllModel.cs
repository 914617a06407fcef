/*
 * Reads a named CSV from CSVTable/ into a dictionary of brick count rows keyed by Level, rereading
 * the CSV on every call. Columns S, M, L and XL give counts per brick size, and star1 to star3
 * fill the three star count fields. All are parsed with Convert.ToInt32 and default to 0 when
 * their column is absent.
 */
using System.Collections.Generic;

/// <summary>
/// 关卡对应的砖块数量控制模型，每个关卡配置不同数量类型的砖块数量
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 关卡对应的砖块数量控制模型，每个关卡配置不同数量类型的砖块数量
    /// </summary>
    public class CNBLevelBrickCountControllModel {

        public int Level;
        public int SmallBricksCount;
        public int MiddleBricksCount;
        public int LargeBricksCount;
        public int VeryLargeBricksCount;

        public int Star1SmallBricksCount;
        public int Star2SmallBricksCount;
        public int Star3SmallBricksCount;

        /// <summary>
        /// 获取关卡所需消除的砖块
        /// </summary>
        /// <returns>The level brick count controll models.</returns>
        /// <param name="fileName">File name.</param>
        public static Dictionary<int, CNBLevelBrickCountControllModel> GetLevelBrickCountControllModels(string fileName) {
            Dictionary<int, CNBLevelBrickCountControllModel> configs = new Dictionary<int, CNBLevelBrickCountControllModel>();

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/" + fileName);

            foreach (var row in csvTable.Records) {
                CNBLevelBrickCountControllModel model = new CNBLevelBrickCountControllModel();
                foreach (var field in csvTable.Headers) {
                    // Headers are short and case-sensitive, so a column named "s" or "Xl" is
                    // silently skipped.
                    if (string.Equals(field, "Level")) {
                        model.Level = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "S")) {
                        model.SmallBricksCount = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "M")) {
                        model.MiddleBricksCount = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "L")) {
                        model.LargeBricksCount = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "XL")) {
                        model.VeryLargeBricksCount = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "star1")) {
                        model.Star1SmallBricksCount = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "star2")) {
                        model.Star2SmallBricksCount = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "star3")) {
                        model.Star3SmallBricksCount = System.Convert.ToInt32(row.GetField(field));
                    }
                }
                // Keyed by the Level read from this row. A level listed twice makes Dictionary.Add
                // throw, and rows without a Level column all key to 0, so a second such row throws
                // too.
                configs.Add(model.Level, model);
            }
            return configs;
        }
    }
}
