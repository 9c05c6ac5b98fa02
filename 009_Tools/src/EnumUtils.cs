using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Tools
{
    /// <summary>
    /// Helpers for enum values, their names and their Description attributes.
    /// </summary>
    public static class EnumUtils
    {
        public static IList<T> AllTypedEnumValues<T>() where T : Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        /// <summary>
        /// Maps each value to its name with the prefix in front.
        /// </summary>
        public static Dictionary<T, string> PrefixedEnumValueNamesDict<T>(string prefix) where T : Enum
        {
            var names = new Dictionary<T, string>();
            foreach (T value in AllTypedEnumValues<T>())
            {
                if (!names.ContainsKey(value))
                    names.Add(value, prefix + value);
            }
            return names;
        }

        /// <summary>
        /// The text of the value's Description attribute, or its name when it has none.
        /// </summary>
        public static string GetDescriptionFromEnumValue(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = (DescriptionAttribute)field?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault();
            return description?.Description ?? value.ToString();
        }

        /// <summary>
        /// The value whose description (see GetDescriptionFromEnumValue) matches the text, ignoring
        /// case. Throws ArgumentException when none does.
        /// </summary>
        public static T GetEnumValueFromDescription<T>(string description) where T : Enum
        {
            foreach (T value in AllTypedEnumValues<T>())
            {
                if (string.Equals(GetDescriptionFromEnumValue(value), description?.Trim(), StringComparison.OrdinalIgnoreCase))
                    return value;
            }
            throw new ArgumentException("No " + typeof(T).Name + " is described as \"" + description + "\".", nameof(description));
        }
    }
}
