// CadHost: a plain stand-in of the CAD system (not the real CAD, not rebuilt).
// The drawing it holds, in its own plain JSON format: frame block references, rectangles, texts,
// tables and the host's settings.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DormeLix.Presenter.Entity;
using DormeLix.Presenter.Geometry;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CadHost
{
    public class Drawing
    {
        public HostSettings Host { get; set; } = new HostSettings();

        /// <summary>
        /// Regions the user has set for a frame of the plug-in's frame collection (relative, frame at
        /// 0°). The host gives them to a frame of the collection that has none, so the sample drawing
        /// shows names at once.
        /// </summary>
        public List<FrameRegions> FrameRegions { get; set; } = new List<FrameRegions>();

        public List<FrameRef> Frames { get; set; } = new List<FrameRef>();

        public List<RectEntity> Rectangles { get; set; } = new List<RectEntity>();

        public List<TextEntity> Texts { get; set; } = new List<TextEntity>();

        public List<TableEntity> Tables { get; set; } = new List<TableEntity>();

        /// <summary>
        /// The object the view was last moved to.
        /// </summary>
        public long? Focus { get; set; }

        public static Drawing Load(string path)
        {
            return JsonConvert.DeserializeObject<Drawing>(File.ReadAllText(path));
        }

        public void Save(string path)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        public long NextId()
        {
            return Frames.Select(f => f.Id).Concat(Rectangles.Select(r => r.Id)).Concat(Texts.Select(t => t.Id))
                .Concat(Tables.Select(t => t.Id)).DefaultIfEmpty(0).Max() + 1;
        }
    }

    public class HostSettings
    {
        public string AcadVersion { get; set; } = "CadHost";
        public string AcadBit { get; set; } = "x64";
        public string SystemVersion { get; set; } = System.Environment.OSVersion.VersionString;
        public List<string> PlotDevices { get; set; } = new List<string>();
        public List<string> StyleSheets { get; set; } = new List<string>();

        /// <summary>
        /// Folders holding the style sheets, relative to the drawing's folder or absolute.
        /// </summary>
        public List<string> StyleSheetDirs { get; set; } = new List<string>();
    }

    public class FrameRegions
    {
        public decimal FrameId { get; set; }
        public Rectangle Item { get; set; }
        public Rectangle Title { get; set; }
        public Rectangle Number { get; set; }
    }

    /// <summary>
    /// A frame block reference: FrameId names a frame of the plug-in's frame collection; its drawn
    /// size is that frame's paper size times Scale.
    /// </summary>
    public class FrameRef
    {
        public long Id { get; set; }
        public decimal FrameId { get; set; }
        public Point3D Position { get; set; } = new Point3D();
        [JsonConverter(typeof(StringEnumConverter))]
        public Rotation Rotation { get; set; }
        public double Scale { get; set; } = 1;
        public Dictionary<string, string> ExData { get; set; } = new Dictionary<string, string>();
    }

    public class RectEntity
    {
        public long Id { get; set; }
        public Point3D LeftBottom { get; set; }
        public Point3D RightTop { get; set; }
    }

    public class TextEntity
    {
        public long Id { get; set; }
        public string Text { get; set; }
        public Point3D Position { get; set; }
        public double Height { get; set; }
    }

    public class TableEntity
    {
        public long Id { get; set; }
        public Point3D Position { get; set; }
        public List<List<string>> Rows { get; set; } = new List<List<string>>();
    }
}
