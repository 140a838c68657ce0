namespace EventMessager {
/// <summary>
/// A callback that listens to messages of type T.
/// </summary>
public delegate void ECallback<T>( T message ) where T : AbstractMessage;
}
