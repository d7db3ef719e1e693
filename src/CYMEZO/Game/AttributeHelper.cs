/*
 * Looks up attributes in an attribute table.
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{
    public static class AttributeHelper
    {
        /// <summary>
        /// The table's entry of the given type; a table without one gives a zero value of that
        /// type, so callers can read Value directly.
        /// </summary>
        public static AttributeValue GetValue(List<AttributeValue> table, AttributeType type)
        {
            AttributeValue value = table == null ? null : table.Find(a => a.Type == type);
            return value ?? new AttributeValue(type, 0);
        }
    }
}
