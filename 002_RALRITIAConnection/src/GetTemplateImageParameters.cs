/*
 * Carries the two required parameters for a template image request: the job id and whether tiles
 * are needed.
 */
using Newtonsoft.Json;
using RALRITIA.Common.FileTranse;
using RALRITIA.Common;
using System;

namespace RALRITIA.Connection
{
    [JsonObject]
    public class GetTemplateImageParameters
    {
        /// <summary>
        /// jobId ,not null type=String
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public string jobId { get; set; }
        /// <summary>
        /// needTile ,not null type=bool
        /// </summary>
        [BIMParameter(type = BIMParameterType.Required)]
        public bool needTile { get; set; }

        public GetTemplateImageParameters()
        {
            // Each new instance asks for no tiles until the caller sets needTile to true.
            needTile = false;
        }
    }
}
