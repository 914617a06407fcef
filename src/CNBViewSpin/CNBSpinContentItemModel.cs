/*
 * Reads the spin wheel's prize list: each record of the CNBSpinContentItemConfig table becomes one
 * CNBSpinContentItemModel, in record order, whose ContentType is the enum member named in that
 * row.
 */
using System;
using System.Collections.Generic;
using CNBData;

namespace CNBViewSpin
{
    /// <summary>One prize of the spin wheel.</summary>
    public class CNBSpinContentItemModel
    {
        public CNBSpinDataManager.SpinContentType ContentType;

        /// <summary>The rows of CSVTable/CNBSpinContentItemConfig, whose ContentType column names the prize.</summary>
        public static List<CNBSpinContentItemModel> GetSpinContentItemConfig()
        {
            CSVTable table = new CSVLoader().LoadCSV("CSVTable/CNBSpinContentItemConfig");
            List<CNBSpinContentItemModel> config = new List<CNBSpinContentItemModel>();
            foreach (CSVRecord record in table.Records)
            {
                CNBSpinContentItemModel model = new CNBSpinContentItemModel();
                // Enum.Parse here is case-sensitive and throws on a name that is no member, so one
                // misspelled row aborts the whole list; a digit string such as "7" is taken as
                // that underlying value even if no member has it.
                model.ContentType = (CNBSpinDataManager.SpinContentType)Enum.Parse(typeof(CNBSpinDataManager.SpinContentType), record.GetField("ContentType"));
                config.Add(model);
            }
            return config;
        }
    }
}
