/*
 * Collects tool stations and writes them as one GDML file. Save walks each station's component
 * tree depth first, and for each component adds a solid, a steel volume and a physvol that places
 * it in the single assembly, with positions accumulated down the tree. The assembly named at
 * construction is also the world of the setup. Components get generated names C1, C2 and onward,
 * so names are only unique within one Save call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Xml.Linq;

namespace DRATEREX.GdmlBuilder.Assembly
{
    /// <summary>
    /// Writes the stations' components as one GDML assembly: a solid and a volume a component, placed by a physvol.
    /// </summary>
    public class AssemblyGdml
    {
        private readonly string _name;
        private readonly string _version;
        /// <summary>
        /// Stations are written in the order they were added.
        /// </summary>
        private readonly List<StationInfo> _stations = new List<StationInfo>();

        public AssemblyGdml(string name, string version)
        {
            _name = name;
            _version = version;
        }

        public void AddStation(StationInfo station)
        {
            _stations.Add(station);
        }

        public void Save(string fileName)
        {
            var define = new XElement("define");
            var solids = new XElement("solids");
            var structure = new XElement("structure");
            var assembly = new XElement("assembly", new XAttribute("name", _name));

            foreach (var station in _stations)
            {
                // Each station's Station and Position auxiliaries come before the physvols of its
                // components.
                assembly.Add(Auxiliary("Station", station.Station), Auxiliary("Position", station.Position));
                // The root's own placement starts the accumulated transform.
                AddComponent(station.Root, station.Root.Placement, define, solids, structure, assembly);
            }

            structure.Add(assembly);
            new XDocument(new XElement("gdml",
                define,
                new XElement("materials",
                    new XElement("material", new XAttribute("name", "Steel"), new XAttribute("Z", 26),
                        new XElement("D", new XAttribute("value", 7.85)), new XElement("atom", new XAttribute("value", 55.85)))),
                solids,
                structure,
                new XElement("setup", new XAttribute("name", "Default"), new XAttribute("version", _version),
                    new XElement("world", new XAttribute("ref", _name))))).Save(fileName);
        }

        private void AddComponent(ComponentInfo component, Matrix4x4 placement, XElement define, XElement solids, XElement structure, XElement assembly)
        {
            // Names are numbered from the volumes already written: in a tree whose root has two
            // leaf children, the root is C1 and its children are C2 and C3.
            var name = "C" + (structure.Elements("volume").Count() + 1);
            // A null triangle list means a plain cylinder; a list, even an empty one, gives a
            // tessellated solid.
            solids.Add(component.Triangles == null ? Cylinder(name, component) : Tessellated(name, component, define));

            var volume = new XElement("volume", new XAttribute("name", name + "_volume"),
                new XElement("materialref", new XAttribute("ref", "Steel")),
                new XElement("solidref", new XAttribute("ref", name + "_solid")),
                Auxiliary("ToolItemId", component.Id),
                Auxiliary("UniqueId", component.UniqueId));
            if (component.Hand.HasValue)
            {
                volume.Add(Auxiliary("Hand", component.Hand.Value));
            }

            if (component.IsNcdSpecialType)
            {
                volume.Add(Auxiliary("NcdSpecialType", "true"));
            }

            structure.Add(volume);

            var angles = RotationAngles(placement);
            // The position is the placement's translation row, M41 to M43; an unnamed component
            // uses its generated name.
            assembly.Add(new XElement("physvol", new XAttribute("name", component.Name ?? name),
                new XElement("volumeref", new XAttribute("ref", name + "_volume")),
                new XElement("position", new XAttribute("name", name + "_position"), new XAttribute("unit", "mm"),
                    Xyz(placement.M41, placement.M42, placement.M43)),
                new XElement("rotation", new XAttribute("name", name + "_rotation"), new XAttribute("unit", "deg"),
                    Xyz(angles.X, angles.Y, angles.Z))));

            for (int i = 0; i < component.Children.Count; i++)
            {
                // With no child frames the identity is used; with fewer frames than children the
                // last frame is reused, so three children with two frames get frames 0, 1 and 1.
                var frame = component.ChildFrames.Count == 0 ? Matrix4x4.Identity
                    : component.ChildFrames[Math.Min(i, component.ChildFrames.Count - 1)];
                var child = component.Children[i];
                // Under the System.Numerics row-vector convention, this applies the child's
                // placement, then its frame, then the parent's accumulated placement.
                AddComponent(child, child.Placement * frame * placement, define, solids, structure, assembly);
            }
        }

        private static XElement Tessellated(string name, ComponentInfo component, XElement define)
        {
            var solid = new XElement("tessellated", new XAttribute("name", name + "_solid"), new XAttribute("aunit", "deg"), new XAttribute("lunit", "mm"));
            // Triangles is a flat list of corners: every three corners form one facet, and each
            // corner gets its own named position in define. Seven corners therefore give two
            // facets and a seventh position that no facet uses.
            for (int i = 0; i < component.Triangles.Count; i++)
            {
                var corner = component.Triangles[i];
                define.Add(new XElement("position", new XAttribute("name", $"{name}_v{i}"), new XAttribute("unit", "mm"), Xyz(corner.X, corner.Y, corner.Z)));
                if (i % 3 == 2)
                {
                    solid.Add(new XElement("triangular", new XAttribute("vertex1", $"{name}_v{i - 2}"),
                        new XAttribute("vertex2", $"{name}_v{i - 1}"), new XAttribute("vertex3", $"{name}_v{i}"), new XAttribute("type", "ABSOLUTE")));
                }
            }

            return solid;
        }

        /// <summary>
        /// The cylinder as a polycone from z = 0 down to z = -length.
        /// </summary>
        private static XElement Cylinder(string name, ComponentInfo component)
        {
            // Example: diameter 20 and length 50 give z planes at 0 and -50, both with radius 10.
            return new XElement("polycone", new XAttribute("name", name + "_solid"), new XAttribute("startphi", 0), new XAttribute("deltaphi", 360),
                new XAttribute("aunit", "deg"), new XAttribute("lunit", "mm"),
                ZPlane(0, component.CylinderDiameter / 2),
                ZPlane(-component.CylinderLength, component.CylinderDiameter / 2));
        }

        private static XElement ZPlane(double z, double radius)
        {
            return new XElement("zplane", new XAttribute("rmin", 0), new XAttribute("rmax", Number(radius)), new XAttribute("z", Number(z)));
        }

        /// <summary>
        /// The angles about X, then Y, then Z (degrees) whose rotations, in that order, give the placement's rotation.
        /// </summary>
        private static Vector3 RotationAngles(Matrix4x4 m)
        {
            // Clamping keeps rounding from pushing -M13 past ±1, where Asin would return NaN.
            double y = Math.Asin(Math.Max(-1, Math.Min(1, -m.M13)));
            double x, z;
            // When cos y is near zero, y is about ±90 degrees and X and Z cannot be separated, so
            // X is fixed at 0 and Z is taken from M21 and M22.
            if (Math.Abs(Math.Cos(y)) > 1e-6)
            {
                x = Math.Atan2(m.M23, m.M33);
                z = Math.Atan2(m.M12, m.M11);
            }
            else
            {
                x = 0;
                z = Math.Atan2(-m.M21, m.M22);
            }

            // The identity matrix gives 0, 0, 0; the angles are converted from radians to degrees.
            return new Vector3((float)(x * 180 / Math.PI), (float)(y * 180 / Math.PI), (float)(z * 180 / Math.PI));
        }

        private static object[] Xyz(double x, double y, double z)
        {
            // XElement flattens the returned array into three separate attributes.
            return new object[] { new XAttribute("x", Number(x)), new XAttribute("y", Number(y)), new XAttribute("z", Number(z)) };
        }

        private static XElement Auxiliary(string type, object value)
        {
            return new XElement("auxiliary", new XAttribute("auxtype", type), new XAttribute("auxvalue", value));
        }

        private static string Number(double value)
        {
            // Values are rounded to six decimals and formatted with the invariant culture, so
            // 1.23456789 becomes "1.234568" whatever the host's locale.
            return Math.Round(value, 6).ToString(CultureInfo.InvariantCulture);
        }
    }
}
