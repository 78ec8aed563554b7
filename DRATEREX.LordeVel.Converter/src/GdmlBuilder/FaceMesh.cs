/*
 * Reads and writes triangle meshes as ASCII STL text. Corners are kept as a flat list in which
 * each run of three Vector3 values is one triangle. ReadTriangles takes only the vertex lines and
 * ignores the stored facet normals, while Write recomputes each normal from the corner order. Both
 * parse and format with the invariant culture, so a decimal point is used whatever the machine's
 * locale.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;

namespace DRATEREX.GdmlBuilder.Assembly
{
    /// <summary>
    /// Triangle meshes in ASCII STL: "facet normal … outer loop, vertex x y z ×3, endloop endfacet".
    /// </summary>
    internal static class FaceMesh
    {
        public static List<Vector3> ReadTriangles(string fileName)
        {
            // Lines are trimmed and blank ones dropped, so indentation and spacing do not affect
            // the leading "solid" check or the vertex match.
            var lines = File.ReadAllLines(fileName).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
            if (lines.Count == 0 || !lines[0].StartsWith("solid"))
            {
                throw new InvalidDataException($"{fileName} is not an ASCII STL mesh");
            }

            var corners = new List<Vector3>();
            // Only vertex lines count; facet, loop and normal lines are skipped, so the normals in
            // the file are never checked.
            foreach (var line in lines.Where(l => l.StartsWith("vertex ")))
            {
                var values = line.Substring(7).Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                // Every value is tested before any is parsed, so a bad line gives this message
                // instead of a FormatException from Parse.
                if (values.Length != 3 || !values.All(v => float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
                {
                    throw new InvalidDataException($"{fileName}: '{line}' is not a vertex");
                }

                corners.Add(new Vector3(Parse(values[0]), Parse(values[1]), Parse(values[2])));
            }

            // An empty mesh or a stray corner, for example seven vertex lines, is refused, because
            // corners are consumed three at a time.
            if (corners.Count == 0 || corners.Count % 3 != 0)
            {
                throw new InvalidDataException($"{fileName} holds no whole triangles");
            }

            return corners;
        }

        public static void Write(string fileName, string name, IReadOnlyList<Vector3> corners)
        {
            using (var writer = new StreamWriter(fileName))
            {
                writer.WriteLine("solid " + name);
                for (int i = 0; i < corners.Count; i += 3)
                {
                    // The normal follows the right-hand rule over the corner order: (0,0,0),
                    // (1,0,0), (0,1,0) give (0,0,1). Collinear corners give a zero cross product,
                    // which is written as is because normalizing it would give NaN.
                    var normal = Vector3.Cross(corners[i + 1] - corners[i], corners[i + 2] - corners[i]);
                    normal = normal.Length() > 0 ? Vector3.Normalize(normal) : normal;
                    writer.WriteLine("facet normal " + Format(normal));
                    writer.WriteLine("  outer loop");
                    for (int j = i; j < i + 3; j++)
                    {
                        writer.WriteLine("    vertex " + Format(corners[j]));
                    }

                    writer.WriteLine("  endloop");
                    writer.WriteLine("endfacet");
                }

                writer.WriteLine("endsolid " + name);
            }
        }

        private static float Parse(string value)
        {
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static string Format(Vector3 v)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", v.X, v.Y, v.Z);
        }
    }
}
