/*
 * Carries the single required tempIds parameter for a template info request, held as one string
 * rather than a list.
 */
using Newtonsoft.Json;
using RALRITIA.Common.FileTranse;
using RALRITIA.Common;
using System;

namespace RALRITIA.Connection
{
    [JsonObject]
    public class GetTemplateInfoParameters
    {
        /// <summary>
        /// tempIds ,not null type=String
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string tempIds { get; set; }
    }
}
