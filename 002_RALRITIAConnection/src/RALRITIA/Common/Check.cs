/*
 * Argument guard that throws ArgumentNullException with the given parameter name when the value is
 * null.
 */
using System;

namespace RALRITIA.Common
{
    public static class Check
    {
        public static void NotNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }
}
