using System;

namespace MelbeRix
{
    /// <summary>
    /// Represents an immutable optional value.  Much like a nullable value, but with better support for reference types.
    /// </summary>
    /// <typeparam name="T">The type of the value when there is one.</typeparam>
    public struct Optional<T>
    {
        /// <summary>
        /// Represents an Optional value which does not contain any value.
        /// </summary>
        public static Optional<T> None { get { return new Optional<T> { m_hasValue = false }; } }

        /// <summary>
        /// Returns an optional value which contains a value.
        /// </summary>
        /// <param name="value">The value that the Optional will contain.</param>
        /// <returns>An optional value which contains the given value.</returns>
        public static Optional<T> Some(T value) { return new Optional<T> { m_value = value, m_hasValue = true }; }

        public static implicit operator Optional<T>(T value) { return Some(value); }

        /// <summary>
        /// When HasValue is false this holds default(T), so a default-constructed Optional behaves
        /// as None.
        /// </summary>
        private T m_value;
        /// <summary>
        /// False in default(T), so new Optional&lt;T&gt;() and an uninitialised field both read as
        /// None; Some sets it true even when value is null, so Some(null) still has a value.
        /// </summary>
        private bool m_hasValue;

        /// <summary>
        /// Gets a value indicating whether the Optional has a value.  If not, the Optional represents None.
        /// </summary>
        public bool HasValue { get { return m_hasValue; } }

        /// <summary>
        /// Gets the value that the Optional contains.  Throws an InvalidOperationException if the Optional is None.
        /// </summary>
        public T Value { get { if (!HasValue) throw new InvalidOperationException("Attempted to get Value out of an Optional value which had no value."); return m_value; } }
    }

    /// <summary>
    /// Contains additional Optional convenience methods.
    /// </summary>
    public static class OptionalExtensions
    {
        /// <summary>
        /// Converts a Nullable value into its equivalent as an Optional.
        /// </summary>
        /// <param name="value">The Nullable value to be converted to an Optional.</param>
        public static Optional<float> FromNullable(float? value)
        {
            // Only float is handled; a null input gives None and any number, including zero or
            // NaN, gives Some of that number.
            return value.HasValue ? Optional<float>.Some(value.Value) : Optional<float>.None;
        }
    }
}
