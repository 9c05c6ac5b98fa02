using System;
using System.Collections.Generic;

namespace ActivityGUIElements.FlatGUI;

/// <summary>
/// As soon as the Dispose method gets called, the constructor's Action is executed if the Equals call of the T generic object returns false.
/// This class can be used with the using statement by wrapping properties of a UserControl call into changes to visuals or their properties.
/// </summary>
internal sealed class CallOnChange<T> : IDisposable
{
    readonly bool changed;
    readonly System.Action actionToCallOnChangeAndDispose;
    public CallOnChange(T objectA, T objectB, System.Action actionToCallOnChangeAndDispose, IEqualityComparer<T> comparer)
    {
        this.actionToCallOnChangeAndDispose = actionToCallOnChangeAndDispose;
        // Equality is decided once here, so changes to either object after construction do not
        // affect whether the action runs.
        this.changed = !comparer.Equals(objectA, objectB);
    }
    public CallOnChange(T objectA, T objectB, System.Action actionToCallOnChangeAndDispose) : this(objectA, objectB, actionToCallOnChangeAndDispose, System.Collections.Generic.EqualityComparer<T>.Default) { }
    /// <summary>
    /// Runs the action on every call while changed is true, so calling Dispose twice invokes it
    /// twice; when the values were equal it does nothing.
    /// </summary>
    public void Dispose()
    {
        if (this.changed)
        {
            this.actionToCallOnChangeAndDispose.Invoke();
        }
    }
}
