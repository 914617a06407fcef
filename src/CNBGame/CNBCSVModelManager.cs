using System.Collections.Generic;
using System.Reflection;

namespace CNBGame
{
    /// <summary>Reads the skin tables.</summary>
    public class CNBCSVModelManager : Singleton<CNBCSVModelManager>
    {
        /// <summary>
        /// The rows of CSVTable/&lt;config&gt;, in file order. Each column fills the field of
        /// CNBSkinConditionModel that has its header's name.
        /// </summary>
        public IEnumerable<CNBSkinConditionModel> GetUnlockSkinConditionModels(string config)
        {
            CSVTable csvTable = new CSVLoader().LoadCSV("CSVTable/" + config);
            List<CNBSkinConditionModel> models = new List<CNBSkinConditionModel>();
            foreach (CSVRecord record in csvTable.Records)
            {
                CNBSkinConditionModel model = new CNBSkinConditionModel();
                foreach (string header in csvTable.Headers)
                {
                    FieldInfo field = typeof(CNBSkinConditionModel).GetField(header);
                    if (field != null)
                    {
                        string cell = record.GetField(header);
                        field.SetValue(model, field.FieldType == typeof(int) ? (object)System.Convert.ToInt32(cell) : cell);
                    }
                }
                models.Add(model);
            }
            return models;
        }
    }
}
