using System;

namespace MelbeRix.LambdaUtils
{
    // These methods provide two important features - 
    // 1. to create an Action or Func in which extra parameters can be passed in without explicit keyword capture.  This avoids the issue of capture breaking on cyclical or late-bound closure creation, when you want the immediate value to be captured, and
    // 2. to support passing in Actions and Funcs as values into other Actions or Funcs (such as for Button callbacks, or passing in sorting callbacks)
    // Useful for passing around callbacks where you would usually want to pass in a small amount of state, but don't have to because the state is clearly statically determinable either way.
    // 
    // Per method, consider:
    // @partial            = Apply the given value to the first parameter of the inner action or function (making an Action<X, Y, Z> an Action<Y, Z>, for example)
    // discardResult       = Discard the result of the given function to make it a void return type instead (making a Func<X, Y> an Action<X>, for example)
    // bind                = Specify the function's parameters as constants, so the returned method takes no parameters and always calls the given method
    // Const               = Create a Func<TResult> which takes no parameters and always returns the given value when it is called
    // Void                = Create an Action which takes no parameters and does nothing when it is called
    // discardActionParams = Create a new Action which takes the same parameters plus one, where the first parameter is discarded
    // 
    public static class LambdaUtils
    {
        /// <summary>
        /// Fixes the first argument now: value is evaluated once at the call, so later changes to
        /// the variable it came from are not seen.
        /// </summary>
        public static Action<T1, T2, T3, T4> partial<T, T1, T2, T3, T4>(this Action<T, T1, T2, T3, T4> action, T value) { return (T1 a, T2 b, T3 c, T4 d) => { action(value, a, b, c, d); }; }
        public static Action<T1, T2, T3> partial<T, T1, T2, T3>(this Action<T, T1, T2, T3> action, T value) { return (T1 a, T2 b, T3 c) => { action(value, a, b, c); }; }
        public static Action<T1, T2> partial<T, T1, T2>(this Action<T, T1, T2> action, T value) { return (T1 a, T2 b) => { action(value, a, b); }; }
        public static Action<T1> partial<T, T1>(this Action<T, T1> action, T value) { return (T1 a) => { action(value, a); }; }
        /// <summary>
        /// The returned Action takes no arguments and always calls action with the value fixed
        /// here.
        /// </summary>
        public static Action partial<T>(this Action<T> action, T value) { return () => { action(value); }; }
        /// <summary>
        /// The Func overloads mirror the Action ones and return whatever the inner function
        /// returns.
        /// </summary>
        public static Func<T1, T2, T3, T4, TResult> partial<T, T1, T2, T3, T4, TResult>(this Func<T, T1, T2, T3, T4, TResult> action, T value) { return (T1 a, T2 b, T3 c, T4 d) => { return action(value, a, b, c, d); }; }
        public static Func<T1, T2, T3, TResult> partial<T, T1, T2, T3, TResult>(this Func<T, T1, T2, T3, TResult> action, T value) { return (T1 a, T2 b, T3 c) => { return action(value, a, b, c); }; }
        public static Func<T1, T2, TResult> partial<T, T1, T2, TResult>(this Func<T, T1, T2, TResult> action, T value) { return (T1 a, T2 b) => { return action(value, a, b); }; }
        public static Func<T1, TResult> partial<T, T1, TResult>(this Func<T, T1, TResult> action, T value) { return (T1 a) => { return action(value, a); }; }
        public static Func<TResult> partial<T, TResult>(this Func<T, TResult> action, T value) { return () => { return action(value); }; }

        /// <summary>
        /// Only the two, three and eight argument forms exist; arguments are fixed when bind is
        /// called and the function runs on every call of the result.
        /// </summary>
        public static Func<TResult> bind<T1, T2, TResult>(this Func<T1, T2, TResult> action, T1 a1, T2 a2) { return () => { return action(a1, a2); }; }
        public static Func<TResult> bind<T1, T2, T3, TResult>(this Func<T1, T2, T3, TResult> action, T1 a1, T2 a2, T3 a3) { return () => { return action(a1, a2, a3); }; }
        public static Func<TResult> bind<T1, T2, T3, T4, T5, T6, T7, T8, TResult>(this Func<T1, T2, T3, T4, T5, T6, T7, T8, TResult> action, T1 a1, T2 a2, T3 a3, T4 a4, T5 a5, T6 a6, T7 a7, T8 a8) { return () => { return action(a1, a2, a3, a4, a5, a6, a7, a8); }; }

        /// <summary>
        /// Reference results are shared: each call returns the same object, not a copy.
        /// </summary>
        public static Func<TResult> Const<TResult>(TResult result) { return () => { return result; }; }

        /// <summary>
        /// The new first parameter V is ignored; the rest are passed on in order, e.g. an
        /// Action&lt;int&gt; becomes Action&lt;object, int&gt; for an event-style signature.
        /// </summary>
        public static Action<V, T, T1, T2, T3> discardActionParams<V, T, T1, T2, T3>(this Action<T, T1, T2, T3> action) { return (V _, T a, T1 b, T2 c, T3 d) => { action(a, b, c, d); }; }
        public static Action<V, T, T1, T2> discardActionParams<V, T, T1, T2>(this Action<T, T1, T2> action) { return (V _, T a, T1 b, T2 c) => { action(a, b, c); }; }
        public static Action<V, T, T1> discardActionParams<V, T, T1>(this Action<T, T1> action) { return (V _, T a, T1 b) => { action(a, b); }; }
        public static Action<V, T> discardActionParams<V, T>(this Action<T> action) { return (V _, T a) => { action(a); }; }
        /// <summary>
        /// Lets a parameterless Action stand in where an Action&lt;V&gt; is expected.
        /// </summary>
        public static Action<V> discardActionParams<V>(this Action action) { return (V _) => { action(); }; }

        /// <summary>
        /// The function still runs on every call; only its return value is thrown away.
        /// </summary>
        public static Action<T, T1, T2> discardResult<T, T1, T2, TResult>(this Func<T, T1, T2, TResult> action) { return (T a, T1 b, T2 c) => { action(a, b, c); }; }
        public static Action<T, T1> discardResult<T, T1, TResult>(this Func<T, T1, TResult> action) { return (T a, T1 b) => { action(a, b); }; }
        public static Action<T> discardResult<T, TResult>(this Func<T, TResult> action) { return (T a) => { action(a); }; }
        public static Action discardResult<TResult>(this Func<TResult> action) { return () => { action(); }; }

        public static Action Void()
        {
            // Each call returns a new delegate that does nothing.
            return () => { };
        }
    }
}
