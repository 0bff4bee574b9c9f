/*
 * Rebuilds a frame's text from scattered text pieces. Positions are first rotated back so the
 * frame reads upright. The pieces are then grouped into lines by Y, within a tolerance taken from
 * text height. The lines are joined top to bottom, each read left to right. Only
 * ConvertToOneString is public; the other three methods run in that order inside it.
 */
namespace DormeLix.Presenter.Entity
{
    using System;
    using System.Collections.Generic;
    using FrameworkPatch.Delegates;
    using FrameworkPatch.Linq;
    using DormeLix.Presenter.Geometry;

    public class TextDataHelper
    {
        public static string ConvertToOneString(IEnumerable<TextData> texts, Rotation rotation)
        {
            var dictionary = LineTexts(RotateBack(texts, rotation));
            var result = string.Empty;

            // The line list is sorted by ascending Y, so reversing it reads the topmost line
            // first; pieces within a line come out by ascending X, and no separator is put between
            // pieces or lines.
            foreach (var line in dictionary.Reverse())
            {
                foreach (var text in line.Value)
                {
                    result += text.Value.Text;
                }
            }

            return result;
        }

        static SortedList<double, SortedList<double, TextData>> LineTexts(IEnumerable<TextData> texts)
        {
            // Texts whose Y differs by less than this share a line, unless that line already has a
            // text at the same X (left-aligned lines); such a text starts a line of its own. Each
            // line is keyed by the Y of the first text placed in it.
            var tol = GetLineTolerance(texts);

            var lineDic = new SortedList<double, SortedList<double, TextData>>();
            foreach (var text in texts)
            {
                var found = lineDic.FirstOrDefault(d => Math.Abs(d.Key - text.Position.Y) < tol && !d.Value.ContainsKey(text.Position.X));
                // When no line matches, FirstOrDefault yields a default pair whose Value is null,
                // which is what this test detects.
                if (found.Value == null)
                {
                    lineDic.Add(text.Position.Y, new SortedList<double, TextData>());
                    lineDic[text.Position.Y].Add(text.Position.X, text);
                }
                else
                {
                    found.Value.Add(text.Position.X, text);
                }
            }

            return lineDic;
        }

        private static double GetLineTolerance(IEnumerable<TextData> texts)
        {
            // With no texts, or no piece carrying a Height, a fixed tolerance of 20 units is used;
            // otherwise it is a third of the first known height, e.g. 3.5 gives about 1.17.
            if (texts.Count() == 0)
            {
                return 20;
            }

            var t = texts.FirstOrDefault(t2 => t2.Height.HasValue);

            if (t == null)
            {
                return 20;
            }

            return t.Height.Value/3;
        }

        static IEnumerable<TextData> RotateBack(IEnumerable<TextData> texts, Rotation rotation)
        {
            List<TextData> result = new List<TextData>();
            foreach (var text in texts)
            {
                // Each case applies the inverse quarter turn, e.g. Angle90 maps (0, 10) to (10,
                // 0), so X again grows along the reading direction.
                Point3D pt = null;
                switch (rotation)
                {
                    case Rotation.Angle0:
                        pt = text.Position;
                        break;
                    case Rotation.Angle90:
                        pt = new Point3D(text.Position.Y, -text.Position.X, text.Position.Z);
                        break;

                    case Rotation.Angle180:
                        pt = new Point3D(-text.Position.X, -text.Position.Y, text.Position.Z);
                        break;

                    case Rotation.Angle270:
                        pt = new Point3D(-text.Position.Y, text.Position.X, text.Position.Z);
                        break;
                }

                TextData textData = new TextData()
                    {
                        Text = text.Text,
                        Position = pt,
                        Height = text.Height,
                        Width = text.Width
                    };

                result.Add(textData);
            }

            return result;
        }
    }
}
