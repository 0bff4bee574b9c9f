using Newtonsoft.Json;
using System;
using RALRITIA.Common.FileTranse;
using RALRITIA.Common;

namespace RALRITIA.Connection
{
    [JsonObject]
    public class TemplateUploadParameters
    {
        /// <summary>
        /// tempName ,not null type=String
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string tempName { get; set; }

        /// <summary>
        /// object ,not null type=String
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string @object { get; set; }


        /// <summary>
        /// tempSize ,not null type=long
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public long tempSize { get; set; }

        /// <summary>
        /// md5 ,nullable type=string
        /// </summary>
        public string md5 { get; set; }
    }
}
