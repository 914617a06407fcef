// Stand-in for the analytics sink (EventLogger): each event the game logs is printed as one line,
// "EventLogger <kind>: <values, comma separated>", with Debug.Log. Nothing is sent anywhere. It keeps no state, so
// EventLogger.Instance and an instance made through the game's Singleton<EventLogger> print alike.
using System.Reflection;
using System.Text;
using UnityEngine;

public class EventLogger
{
    private static readonly EventLogger s_Instance = new EventLogger();

    public EventLogger()
    {
    }

    public static EventLogger Instance
    {
        get { return s_Instance; }
    }

    /// <summary>An event: its id, a key and a value; extra, when given, is printed with its public fields.</summary>
    public void LogEvent(string id, string key, string value, object extra = null)
    {
        Print("LogEvent", id, key, value, extra == null ? null : Describe(extra));
    }

    public void OnStartGameLevel(string level)
    {
        Print("OnStartGameLevel", level);
    }

    public void OnFinishGameLevel(string level)
    {
        Print("OnFinishGameLevel", level);
    }

    public void OnFailGameLevel(string level)
    {
        Print("OnFailGameLevel", level);
    }

    /// <summary>A reward of amount, from source (a number the game gives each kind of reward), with a count and an item when given.</summary>
    public void OnGameBonus(int amount, int source, int count = 0, string item = null)
    {
        Print("OnGameBonus", amount.ToString(), source.ToString(), count.ToString(), item);
    }

    /// <summary>A use of count items, for price each.</summary>
    public void OnGameUse(string item, int count, int price)
    {
        Print("OnGameUse", item, count.ToString(), price.ToString());
    }

    public void SetUserLevel(int level)
    {
        Print("SetUserLevel", level.ToString());
    }

    private static void Print(string kind, params string[] values)
    {
        StringBuilder line = new StringBuilder("EventLogger ").Append(kind).Append(':');
        string separator = " ";
        foreach (string value in values)
        {
            if (value != null)
            {
                line.Append(separator).Append(value);
                separator = ", ";
            }
        }
        Debug.Log(line.ToString());
    }

    /// <summary>An object as its type name and public fields, such as "Model{a=1, b=x}".</summary>
    private static string Describe(object extra)
    {
        FieldInfo[] fields = extra.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        if (fields.Length == 0)
        {
            return extra.ToString();
        }
        StringBuilder text = new StringBuilder(extra.GetType().Name).Append('{');
        for (int i = 0; i < fields.Length; i++)
        {
            text.Append(i == 0 ? "" : ", ").Append(fields[i].Name).Append('=').Append(fields[i].GetValue(extra));
        }
        return text.Append('}').ToString();
    }
}
