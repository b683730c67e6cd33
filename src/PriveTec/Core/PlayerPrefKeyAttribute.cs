/*
 * Marks a field as a player preference key, giving its key type and whether code should leave it
 * unwritten; at most one per field.
 */
using System;

namespace PriveTec.Core
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class PlayerPrefKeyAttribute : Attribute
    {
        public readonly PlayerPrefKeyType Type;
        public readonly bool ReadOnly;

        /// <param name="type"></param>
        /// <param name="readOnly">Should not be set by programmatically</param>
        public PlayerPrefKeyAttribute(PlayerPrefKeyType type, bool readOnly = false)
        {
            this.Type = type;
            this.ReadOnly = readOnly;
        }
    }
}
