namespace EventMessager {
/// <summary>
/// Abstract messages (without value)
/// </summary>
public abstract class AbstractMessage {
    /// <summary>
    /// Every new message starts with Processed false; handlers see false until one of them
    /// sets it to true.
    /// </summary>
    protected bool _processed = false;

    protected AbstractMessage() { }

    /// <summary>
    /// Simple flag attribute that you can set to true when one of the callback has process this message (and that no other callback should process it)
    /// It is useful for instance when several callbacks listen to same message and you want to stop processing it when you know it has been processed by one of them
    /// </summary>
    public virtual bool Processed { get { return _processed; } set { _processed = value; } }
}

/// <summary>
/// Templatized abstract Message.
/// Templatize message types have to extend this class like this :
/// <code>
/// public class MessageTest : AbstractMessageValued
/// {
/// 	public MessageTest( MyMessageObject value ) : base( value ) { ... }
/// }
/// </code>
/// </summary>
public abstract class AbstractMessageValued<T> : AbstractMessage  {
    // Value attribute won't be modified after assignment, might as well keep them readonly.
	public readonly T Value;
	
	protected AbstractMessageValued( T value ) {
		Value = value; 
	}
}

/// <summary>
/// Packaging class to easily add and remove callback to a given message without type being an issue.
/// </summary>
/// <typeparam name="TMessage">Message type to listen.</typeparam>
internal class CallbackWrapper<TMessage> where TMessage : AbstractMessage {
	/// <summary>
	/// List of delegate that should listen TMessage type messages.
	/// Note that this is implemented internally in .Net as a list so on each add and removal, list will copy and create
	/// a new list instance behind the scene. 
	/// </summary>
	private ECallback<TMessage> _delegates;

	public void Add( ECallback<TMessage> value ) {
        // Adding to a null delegate creates it, and removing the last callback makes it null
        // again, which is why Call checks for null.
        _delegates += value;
	}

	public void Remove( ECallback<TMessage> value ) {
		// Removing a callback that was never added does nothing; one added twice loses only its
		// last occurrence.
		_delegates -= value;
	}

	public void Call( TMessage message ) {
		if ( _delegates != null ) {
			// Callbacks run in the order they were added, and an exception in one skips the rest.
			// Adding or removing during this call only takes effect on the next one.
			_delegates(message);
		}
	}
}
}
