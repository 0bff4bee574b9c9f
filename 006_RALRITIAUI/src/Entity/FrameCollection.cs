/*
 * Keeps the process-wide list of frames. Instance creates the collection under a lock on first
 * access and loads it once. Add and Remove change only the in-memory list, and Save writes the
 * whole list back as indented JSON. Without a saved file, the list is built from every combination
 * of FrameSize, DirectionMode and FrameExtent values. Only Instance takes the lock; the list
 * operations themselves do not.
 */
namespace DormeLix.Presenter.Entity
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using Newtonsoft.Json;
    using DormeLix.Presenter.App;

    /// <summary>
    ///     图幅集合，保存在数据目录的 Frames.json；没有该文件时为全部标准图幅
    /// </summary>
    public class FrameCollection : IEnumerable<Frame>
    {
        const string FileName = "Frames.json";
        static readonly object Locker = new object();
        static FrameCollection _instance;
        List<Frame> _frames = new List<Frame>();

        public static FrameCollection Instance
        {
            get
            {
                lock (Locker)
                {
                    if (_instance == null)
                    {
                        _instance = new FrameCollection();
                        // Loading happens inside the lock, so no caller gets the instance before
                        // its frames are read.
                        _instance.ReadFromFile();
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Replaces the frames with those saved, or with the standard frames when none are.
        /// </summary>
        public void ReadFromFile()
        {
            var file = AppHelper.DataFile(FileName);
            if (File.Exists(file))
            {
                // Saved frames replace the generated set entirely; standard frames missing from
                // the file are not added back.
                _frames = JsonConvert.DeserializeObject<List<Frame>>(File.ReadAllText(file));
                return;
            }
            _frames = new List<Frame>();
            // Sizes vary slowest and extents fastest. With, say, 2 sizes, 2 directions and 3
            // extents, the list holds 12 frames.
            foreach (FrameSize size in Enum.GetValues(typeof(FrameSize)))
                foreach (DirectionMode direction in Enum.GetValues(typeof(DirectionMode)))
                    foreach (FrameExtent extent in Enum.GetValues(typeof(FrameExtent)))
                        _frames.Add(new Frame(size, extent, direction));
        }

        public void Save()
        {
            File.WriteAllText(AppHelper.DataFile(FileName), JsonConvert.SerializeObject(_frames, Formatting.Indented));
        }

        /// <summary>
        /// A frame without an id (a new custom frame) gets the next free id above the standard ones.
        /// </summary>
        public void Add(Frame frame)
        {
            if (frame.Id == 0)
            {
                // Example: with, say, CustomIdBase 100 and ids up to 104 present, the frame gets
                // 105. When no id is above the base, it gets 101.
                var max = Frame.CustomIdBase;
                _frames.ForEach(f => max = Math.Max(max, f.Id));
                frame.Id = max + 1;
            }
            _frames.Add(frame);
        }

        public void Remove(Frame frame)
        {
            _frames.Remove(frame);
        }

        public bool TryGet(decimal id, out Frame frame)
        {
            frame = _frames.Find(f => f.Id == id);
            return frame != null;
        }

        public IEnumerator<Frame> GetEnumerator()
        {
            return _frames.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
