/// <summary>Keeps the player's values by key.</summary>
public interface IDataSaver
{
    void Save<T>(string key, T value, bool flag);

    /// <summary>The value saved under the key, or defaultValue when there is none.</summary>
    T GetValue<T>(string key, T defaultValue, bool flag);
}
