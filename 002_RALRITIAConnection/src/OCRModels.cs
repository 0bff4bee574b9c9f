/*
 * Request and response shapes for an OCR call: OCRParam carries image, type, method, score, model
 * and project id, and OCRResult holds a status, a description and a detail whose ocr list gives
 * one recognition text and position per element.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RALRITIA.Connection
{
    [JsonObject(MemberSerialization.OptOut)]
    public class OCRParam
    {
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("image")]
        public string Image { get; set; }
        [JsonProperty("method")]
        public string Method { get; set; }
        /// <summary>
        /// Score is a float, so a fractional JSON score is kept.
        /// </summary>
        [JsonProperty("score")]
        public float Score { get; set; }
        [JsonProperty("model")]
        public string Model { get; set; }
        [JsonProperty("prjId")]
        public string ProjectId { get; set; }
    }
    [JsonObject(MemberSerialization.OptOut)]
    public class OCRResult
    {
         [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("desc")]
        public string Desc { get; set; }
        /// <summary>
        /// When the detail key is absent, Detail stays null.
        /// </summary>
        [JsonProperty("detail")]
        public OCRDetal Detail { get; set; }

    }
        [JsonObject(MemberSerialization.OptOut)]
        public class OCRDetal
    {
            
         [JsonProperty("ocr")]
        public List<OCRElement> Ocr { get; set; }
    }
            [JsonObject(MemberSerialization.OptOut)]

            public class OCRElement
    {
                [JsonProperty("recognition")]
        public string Recognition { get; set; }
        /// <summary>
        /// Position is kept as an unparsed string.
        /// </summary>
        [JsonProperty("position")]
        public string Position { get; set; }
    }
}
