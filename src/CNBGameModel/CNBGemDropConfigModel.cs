/*
 * Loads per-level gem drop probabilities from the CNBGemDropConfig CSV once into a static list and
 * returns that same list on later calls. Columns Probability1 to Probability4 fill slots 0 to 3 of
 * ProbabilityValueList as invariant-culture floats. The four matching base values are fixed in
 * code.
 */
using System.Collections.Generic;
using System.Globalization;


/// <summary>
/// 宝石掉落概率控制配置，S值越小宝石掉落越少，p值越高说明概率越高
/// </summary>
namespace CNBGameModel {

    /// <summary>
    /// 宝石掉落概率控制配置
    /// </summary>
    public class CNBGemDropConfigModel
    {
        private const int kCNBGemDropProbabilityCount = 4;

        public int GameLevel;
        public float[] ProbabilityValueList = new float[kCNBGemDropProbabilityCount];
        /// <summary>
        /// Each instance gets its own copy of {50, 100, 250, 500}, never loaded from the CSV. The
        /// length must equal kCNBGemDropProbabilityCount for the initializer to compile.
        /// </summary>
        public float[] BaseValueListForProbability = new float[kCNBGemDropProbabilityCount] { 50, 100, 250, 500 };

        public static List<CNBGemDropConfigModel> GetGemDropConfigs() {
            // Only a non-empty list counts as loaded, so an empty table is reread on every call.
            if (m_GemDropConfigs != null && m_GemDropConfigs.Count > 0) {
                return m_GemDropConfigs;
            }

            CSVLoader csvLoader = new CSVLoader();
            CSVTable csvTable = csvLoader.LoadCSV("CSVTable/CNBGemDropConfig");

            foreach (var row in csvTable.Records) {
                CNBGemDropConfigModel model = new CNBGemDropConfigModel();
                foreach (var field in csvTable.Headers) {
                    if (string.Equals(field, "level")) {
                        model.GameLevel = System.Convert.ToInt32(row.GetField(field));
                    } else if (string.Equals(field, "Probability1")) {
                        model.ProbabilityValueList[0] = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "Probability2")) {
                        model.ProbabilityValueList[1] = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "Probability3")) {
                        model.ProbabilityValueList[2] = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    } else if (string.Equals(field, "Probability4")) {
                        model.ProbabilityValueList[3] = float.Parse(row.GetField(field), CultureInfo.InvariantCulture);
                    }
                }
                // Rows go into the shared static list, the same instance every caller receives.
                m_GemDropConfigs.Add(model);
            }
            return m_GemDropConfigs;
        }

        private static List<CNBGemDropConfigModel> m_GemDropConfigs = new List<CNBGemDropConfigModel>();
    }
}
