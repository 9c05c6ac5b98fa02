using System;
using System.Windows.Forms;

namespace MelbeRix
{
    /// <summary>
    /// Runs a method on the thread that owns a control. The "OnlyIfRequired" forms are meant for
    /// the top of the method itself: they return true after they have passed the call to the
    /// control's thread (so the caller returns at once) and false when the caller already runs
    /// on that thread and carries on itself.
    /// </summary>
    public static class EventHandling
    {
        public static bool InvokeOnlyIfRequired(this Control control, Action method)
        {
            if (!control.InvokeRequired)
                return false;
            control.Invoke(method);
            return true;
        }

        public static bool InvokeOnlyIfRequired<T1>(this Control control, Action<T1> method, T1 arg1)
        {
            return InvokeOnlyIfRequired(control, () => method(arg1));
        }

        public static bool InvokeOnlyIfRequired<T1, T2>(this Control control, Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            return InvokeOnlyIfRequired(control, () => method(arg1, arg2));
        }

        public static bool InvokeOnlyIfRequired<T1, T2, T3>(this Control control, Action<T1, T2, T3> method, T1 arg1, T2 arg2, T3 arg3)
        {
            return InvokeOnlyIfRequired(control, () => method(arg1, arg2, arg3));
        }

        public static bool InvokeOnlyIfRequired<T1, T2, T3, T4>(this Control control, Action<T1, T2, T3, T4> method, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            return InvokeOnlyIfRequired(control, () => method(arg1, arg2, arg3, arg4));
        }

        /// <summary>
        /// Item1 tells whether the call went to the control's thread; then Item2 is its result.
        /// </summary>
        public static (bool, TResult) InvokeOnlyIfRequired<T1, TResult>(this Control control, Func<T1, TResult> method, T1 arg1)
        {
            if (!control.InvokeRequired)
                return (false, default(TResult));
            return (true, (TResult)control.Invoke(method, arg1));
        }

        /// <summary>
        /// Like InvokeOnlyIfRequired, but queues the call without waiting for it.
        /// </summary>
        public static bool BeginInvokeOnlyIfRequired<T1, T2>(this Control control, Action<T1, T2> method, T1 arg1, T2 arg2)
        {
            if (!control.InvokeRequired)
                return false;
            control.BeginInvoke(new Action(() => method(arg1, arg2)));
            return true;
        }

        /// <summary>
        /// Runs the method on the control's thread, directly when already there.
        /// </summary>
        public static void InvokeIfRequired(Control control, Action method)
        {
            if (!InvokeOnlyIfRequired(control, method))
                method();
        }

        public static void InvokeIfRequired<T1>(Control control, Action<T1> method, T1 arg1)
        {
            InvokeIfRequired(control, () => method(arg1));
        }

        /// <summary>
        /// A handler that runs the method on the control's thread whichever thread raises it.
        /// </summary>
        public static Action CreateInvokeIfRequiredDelegate(Control control, Action method)
        {
            return () => InvokeIfRequired(control, method);
        }

        public static Action BindArgument<T1>(Action<T1> method, T1 arg1)
        {
            return () => method(arg1);
        }

        public static Func<T1, bool> InvertedBoolFunc<T1>(Func<T1, bool> func)
        {
            return arg1 => !func(arg1);
        }
    }
}
