using Newtonsoft.Json;
using System;
using RALRITIA.Common.FileTranse;
using RALRITIA.Common;

namespace RALRITIA.Connection
{
    /// <summary>
    /// All three fields are marked Required; md5 must match the file sent later under the returned
    /// token.
    /// </summary>
    [JsonObject]
    public class GetNOSTemplateTokenParameters
    {
        /// <summary>
        /// tempName ,not null type=String
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string tempName { get; set; }

        /// <summary>
        /// tempSize ,not null type=long
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public long tempSize { get; set; }

        /// <summary>
        /// md5 ,not null type=String
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string md5 { get; set; }

    }
}
