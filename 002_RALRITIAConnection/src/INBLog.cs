/*
 * A read-only contract for one log entry, giving the time it happened and its text; implementers
 * decide how both are filled.
 */
using RALRITIA.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;

namespace RALRITIA.Connection
{
   public interface INBLog
    {
        /// <summary>
        /// Log发生的时间
        /// </summary>
        DateTime Time { get; }
        /// <summary>
        /// Log的内容
        /// </summary>
        String Content { get; }

    }
}
