using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DRATEREX.GdmlBuilder.Assembly
{
    public class ComponentBuilder
    {
        /// <summary>
        /// ClCodes of the ETL parameter lines that give the cylinder's diameter and its length.
        /// </summary>
        private const int ToolDiameterClCode = 103;
        private const int ToolLengthClCode = 105;

        /// <param name="outputGdmlFolder">Where the assembly is written. The solids go into the GDML file itself, so nothing is written there.</param>
        public ComponentBuilder(string outputGdmlFolder)
        {
        }

        /// <summary>
        /// A holder component from a face-mesh file, which is read at once.
        /// </summary>
        /// <param name="clampingTransformation">where the component sits on the frame of its parent</param>
        /// <param name="fcsTransformations">the frames its children are mounted on</param>
        /// <param name="measureOffsetTransformation">applied after the clamping</param>
        public ComponentInfo CreateHolderComponentFromFaceMesh(string faceMeshFile, Transformation clampingTransformation,
            List<Transformation> fcsTransformations, Transformation measureOffsetTransformation, int toolItemId,
            string displayName, string uniqueId, int? hand, bool isNcdSpecialType)
        {
            // The clamping is applied before the measure offset, because with System.Numerics row
            // vectors the left matrix acts first. A face-mesh file that is missing or is not ASCII
            // STL throws here, before any component is made.
            return new ComponentInfo(toolItemId, displayName, uniqueId, hand,
                clampingTransformation.Matrix * measureOffsetTransformation.Matrix,
                fcsTransformations.Select(t => t.Matrix).ToList())
            {
                Triangles = FaceMesh.ReadTriangles(faceMeshFile),
                IsNcdSpecialType = isNcdSpecialType
            };
        }

        /// <summary>
        /// The cutting tool as a cylinder of the tool diameter and length that the ETL text gives.
        /// </summary>
        public static ComponentInfo CreateToolComponentFromEtl(string etlText, int assemblyId, string description, int? hand)
        {
            var values = new Dictionary<int, double>();
            // Blank lines are dropped, so CRLF line ends add nothing. Lines that are not parameter
            // lines are skipped without an error.
            foreach (var line in etlText.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // A parameter line: "Name; ClCode; Value;"
                var parts = line.Split(';').Select(p => p.Trim()).ToArray();
                // The trailing ';' leaves an empty fourth part, so a parameter line splits into
                // exactly four. The value is parsed with the invariant culture, so "12.5" reads
                // the same on every machine locale.
                if (parts.Length == 4 && int.TryParse(parts[1], out var clCode)
                    && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                {
                    // A ClCode given twice keeps its last value.
                    values[clCode] = value;
                }
            }

            // The cylinder needs both values. If either is missing the method throws instead of
            // building a solid of size zero.
            if (!values.TryGetValue(ToolDiameterClCode, out var diameter) || !values.TryGetValue(ToolLengthClCode, out var length))
            {
                throw new InvalidDataException($"The ETL tool of assembly {assemblyId} gives no tool diameter and length");
            }

            // The assembly id also serves as the unique id. The tool sits at the origin of its
            // parent frame and has no child frames.
            return new ComponentInfo(assemblyId, description, assemblyId.ToString(CultureInfo.InvariantCulture), hand,
                System.Numerics.Matrix4x4.Identity, new List<System.Numerics.Matrix4x4>())
            {
                CylinderDiameter = diameter,
                CylinderLength = length
            };
        }
    }
}
