/*
 * A text piece with its insertion point, serialised as T and P; Height is never serialised, so
 * deserialised pieces lack it.
 */
namespace DormeLix.Presenter.Entity
{
    using Newtonsoft.Json;
    using DormeLix.Presenter.Geometry;

    public class TextData
    {
        [JsonProperty("T")]
        public string Text { get; set; }

        [JsonProperty("P")]
        public Point3D Position { get; set; }

        [JsonIgnore]
        public double? Height { get; set; }

        public double? Width { get; set; }
    }
}
