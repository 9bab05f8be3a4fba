namespace ManagedSteam
{
    /// <summary>
    /// The type of the library's events: each hands on one callback structure.
    /// </summary>
    public delegate void CallbackEvent<T>(T value);
}
