/// <summary>
/// The game's lazily created single instance of T. It is the same instance that
/// GiftClient.Utils.Singleton gives, whichever of the two names reaches it.
/// </summary>
public class Singleton<T> : GiftClient.Utils.Singleton<T> where T : new()
{
}
