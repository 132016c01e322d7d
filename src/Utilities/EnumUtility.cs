using System;

namespace Torritix.SupportAssist.Client.Utilities
{
    public static class EnumUtility<T> where T : struct, Enum
    {
        /// <summary>
        /// Gives the member whose name matches the value, ignoring case, else defaultValue.
        /// </summary>
        public static T TryParse(string value, T defaultValue = default)
        {
            foreach (T member in Enum.GetValues<T>())
            {
                if (string.Equals(member.ToString(), value, StringComparison.OrdinalIgnoreCase))
                {
                    return member;
                }
            }
            return defaultValue;
        }
    }
}
