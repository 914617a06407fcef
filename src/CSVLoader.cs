using System.Collections.Generic;
using UnityEngine;

/// <summary>Reads a CSV table from a TextAsset in Resources: the first line holds the headers, each other line one record.</summary>
public class CSVLoader
{
    /// <summary>The table at that Resources path, such as CSVTable/CNBLevelConfig.</summary>
    public CSVTable LoadCSV(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        List<List<string>> lines = Parse(asset.text);
        CSVTable table = new CSVTable(lines.Count > 0 ? lines[0] : new List<string>());
        for (int i = 1; i < lines.Count; i++)
        {
            table.Add(lines[i]);
        }
        return table;
    }

    /// <summary>Splits the text into lines of cells at the commas; blank lines are skipped.</summary>
    private static List<List<string>> Parse(string text)
    {
        List<List<string>> lines = new List<List<string>>();
        foreach (string line in text.Split('\n'))
        {
            string cells = line.TrimEnd('\r');
            if (cells.Length > 0)
            {
                lines.Add(new List<string>(cells.Split(',')));
            }
        }
        return lines;
    }
}

/// <summary>The headers of a CSV table and its records.</summary>
public class CSVTable
{
    private readonly List<string> m_Headers;
    private readonly List<CSVRecord> m_Records = new List<CSVRecord>();

    public CSVTable(List<string> headers)
    {
        m_Headers = headers;
    }

    public IEnumerable<string> Headers
    {
        get { return m_Headers; }
    }

    public IEnumerable<CSVRecord> Records
    {
        get { return m_Records; }
    }

    internal void Add(List<string> cells)
    {
        Dictionary<string, string> fields = new Dictionary<string, string>();
        for (int i = 0; i < m_Headers.Count; i++)
        {
            fields[m_Headers[i]] = i < cells.Count ? cells[i] : "";
        }
        m_Records.Add(new CSVRecord(fields));
    }
}

/// <summary>One line of a CSV table, its cells by header.</summary>
public class CSVRecord
{
    private readonly Dictionary<string, string> m_Fields;

    public CSVRecord(Dictionary<string, string> fields)
    {
        m_Fields = fields;
    }

    /// <summary>The cell under that header as written; null when the table has no such header.</summary>
    public string GetField(string header)
    {
        string value;
        return m_Fields.TryGetValue(header, out value) ? value : null;
    }
}
