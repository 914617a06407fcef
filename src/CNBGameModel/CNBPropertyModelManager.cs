/*
 * Builds the upgrade levels of one table by loading the CSV under CSVTable/ and turning each
 * record into a CNBUpgradePropertyModel. Level and Cost become whole numbers and Property a
 * decimal, and the list keeps record order.
 */
using System.Collections.Generic;
using System.Globalization;

namespace CNBGameModel
{
    /// <summary>Reads the cannon upgrade tables.</summary>
    public class CNBPropertyModelManager
    {
        /// <summary>The rows of CSVTable/&lt;table&gt;, with the headers Level, Cost and Property, in file order.</summary>
        public IEnumerable<CNBUpgradePropertyModel> GetUpgradePropertyModels(string table)
        {
            CSVTable csvTable = new CSVLoader().LoadCSV("CSVTable/" + table);
            List<CNBUpgradePropertyModel> models = new List<CNBUpgradePropertyModel>();
            foreach (CSVRecord record in csvTable.Records)
            {
                CNBUpgradePropertyModel model = new CNBUpgradePropertyModel();
                // A value that isn't a whole number makes Convert.ToInt32 throw, so one bad row
                // ends the whole load and no list is returned.
                model.Level = System.Convert.ToInt32(record.GetField("Level"));
                model.Cost = System.Convert.ToInt32(record.GetField("Cost"));
                // InvariantCulture makes '.' the decimal separator on every device locale, so 1.25
                // reads as 1.25 even where the locale writes decimals with a comma.
                model.Property = float.Parse(record.GetField("Property"), CultureInfo.InvariantCulture);
                models.Add(model);
            }
            return models;
        }
    }
}
