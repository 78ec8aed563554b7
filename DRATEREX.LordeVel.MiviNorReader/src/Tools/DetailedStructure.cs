/*
 * Parses a detailed tool-assembly XML into nested objects and answers lookups over them. Each
 * level hands a subtree reader to the next: DetailedStructure collects assemblyModel elements,
 * AssemblyModel reads its complexity, root and connections, each DetailedConnection fills a
 * machine side and a workpiece side, and each ConnectionSide reads its tool item id, complexity
 * and first CoordinateSystem child. A subtree reader starts before its element, so its first Read
 * lands on that element; this is how AssemblyModel sees its own assemblyModel element. The query
 * methods filter the parsed connections by tool item id, complexity and coordinate system.
 */
using static DRATEREX.LordeVel.MiviNorReader.Output.Graphics;
using System.Xml;
using System;

using System.Collections.Generic;

namespace DRATEREX.LordeVel.MiviNorReader.Tools
{
    public class DetailedStructure
    {
        public List<AssemblyModel> AssemblyModels = new List<AssemblyModel>();

        public void Read(XmlReader inXmlReader)
        {
            while (inXmlReader.Read())
            {

                if (inXmlReader.IsStartElement() && inXmlReader.Name == "assemblyModel")
                {
                    // Disposing the subtree reader leaves the outer reader on this assemblyModel's
                    // end element, so the outer loop resumes after it.
                    using (XmlReader subReader = inXmlReader.ReadSubtree())
                    {
                        AssemblyModel assemblyModel = new AssemblyModel();
                        assemblyModel.Read(subReader);
                        AssemblyModels.Add(assemblyModel);
                    }
                }

            }
        }

        /// <summary>
        /// Counts connections in models of the given complexity whose machine side has this tool
        /// item id and a coordinate system named exactly cswName; the model's complexity is tested
        /// here, not the side's.
        /// </summary>
        public int CountConnections(int toolItemId, EnumComplexity complexity, string cswName)
        {
            int count = 0;
            foreach (var assemblyModel in AssemblyModels)
            {
                foreach (var connection in assemblyModel.DetailedConnections)
                {
                    if (connection.MachineSide.Id == toolItemId && assemblyModel.Complexity == complexity
                        && connection.MachineSide.CoordinateSystem != null
                        && connection.MachineSide.CoordinateSystem.Name == cswName)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// One entry per connection whose workpiece side has this id, in models of the given
        /// complexity: the workpiece frame if it is an MCS and the machine frame if it is a CSW,
        /// each otherwise null, plus the machine-side id. That id is always set, and entries are
        /// added even when both frames are null.
        /// </summary>
        public List<(CoordinateSystem, CoordinateSystem, int?)> FindMCSAndCSWForWorkpieceToolItemId(int toolItemId, EnumComplexity complexity)
        {
            var results = new List<(CoordinateSystem, CoordinateSystem, int?)>();

            foreach (var assemblyModel in AssemblyModels)
            {
                if (assemblyModel.Complexity == complexity)
                {
                    foreach (var connection in assemblyModel.DetailedConnections)
                    {
                        if (connection.WorkpieceSide.Id == toolItemId)
                        {
                            CoordinateSystem mcsCoordinateSystem = null;
                            CoordinateSystem cswCoordinateSystem = null;
                            int? machineId = null;

                            // A side with no coordinate system compares as null here and leaves
                            // its slot empty.
                            if (connection.WorkpieceSide.CoordinateSystem?.Type == CoordinateSystemType.MCS)
                            {
                                mcsCoordinateSystem = connection.WorkpieceSide.CoordinateSystem;
                            }

                            if (connection.MachineSide.CoordinateSystem?.Type == CoordinateSystemType.CSW)
                            {
                                cswCoordinateSystem = connection.MachineSide.CoordinateSystem;
                            }

                            machineId = connection.MachineSide.Id;

                            results.Add((mcsCoordinateSystem, cswCoordinateSystem, machineId));
                        }
                    }
                }
            }

            return results;
        }


    }


    public class AssemblyModel
    {
        public EnumComplexity Complexity { get; private set; }

        public Root Root { get; private set; } = new Root();
        public List<DetailedConnection> DetailedConnections { get; private set; } = new List<DetailedConnection>();

        /// <summary>
        /// Expects a subtree reader that starts before the assemblyModel element, so the switch
        /// meets that element first and reads its attribute.
        /// </summary>
        public void Read(XmlReader inXmlReader)
        {
            while (inXmlReader.Read())
            {
                if (inXmlReader.IsStartElement())
                {
                    switch (inXmlReader.Name)
                    {
                        case "assemblyModel":
                            var attr = inXmlReader.GetAttribute("complexity");
                            try
                            {
                                // Enum.Parse is case-sensitive here; a missing attribute raises
                                // ArgumentNullException, a subclass of ArgumentException, so it is
                                // caught like an unknown name and Complexity keeps its default.
                                Complexity = (EnumComplexity)Enum.Parse(typeof(EnumComplexity), attr);
                            }
                            catch (ArgumentException)
                            {
                            }
                            break;
                        case "root":
                            // Root reads only attributes of the current element and does not move
                            // the reader, so its children are still scanned by this loop.
                            Root.Read(inXmlReader);
                            break;
                        case "connections":
                            using (XmlReader subReader = inXmlReader.ReadSubtree())
                            {
                                ReadConnections(subReader);
                            }

                            break;

                        default:
                            break;

                    }


                }
            }
        }

        /// <summary>
        /// The first Read lands on the connections element itself, which the name check passes
        /// over.
        /// </summary>
        private void ReadConnections(XmlReader inXmlReader)
        {
            while (inXmlReader.Read())
            {
                if (inXmlReader.IsStartElement() && inXmlReader.Name == "connection")
                {
                    using (XmlReader subXmlReader = inXmlReader.ReadSubtree())
                    {
                        DetailedConnection detailedConnection = new DetailedConnection();
                        detailedConnection.Read(subXmlReader);
                        DetailedConnections.Add(detailedConnection);

                    }
                }
            }
        }



    }
    public class Root
    {
        public int Id { get; private set; }

        public void Read(XmlReader inXmlReader)
        {


            int id;
            // A missing or non-numeric toolItemId leaves Id at 0.
            if (int.TryParse(inXmlReader.GetAttribute("toolItemId"), out id))
            {
                Id = id;
            }


        }
    }

    public class DetailedConnections
    {
        public List<DetailedConnection> connections = new List<DetailedConnection>();
    }
    public class DetailedConnection
    {
        public ConnectionSide MachineSide { get; private set; } = new ConnectionSide();
        public ConnectionSide WorkpieceSide { get; private set; } = new ConnectionSide();

        /// <summary>
        /// Sides are matched by element name; a repeated side element is read into the same object
        /// again.
        /// </summary>
        public void Read(XmlReader inXmlReader)
        {
            while (inXmlReader.Read())
            {
                if (inXmlReader.IsStartElement())
                {
                    switch (inXmlReader.Name)
                    {
                        case "machineSide":
                            {
                                MachineSide.Read(inXmlReader);
                                break;
                            }
                        case "workpieceSide":
                            {
                                WorkpieceSide.Read(inXmlReader);
                                break;
                            }
                    }

                }

            }
        }



    }

    public class ConnectionSide
    {
        public int Id { get; private set; }
        public EnumComplexity Complexity { get; private set; }
        public CoordinateSystem CoordinateSystem { get; private set; }

        /// <summary>
        /// The reader must be on the side element, because id and complexity are taken from its
        /// attributes before the subtree is opened.
        /// </summary>
        public void Read(XmlReader inXmlReader)
        {

            int id;
            if (int.TryParse(inXmlReader.GetAttribute("toolItemId"), out id))
            {
                Id = id;
            }

            var attr = inXmlReader.GetAttribute("complexity");

            try
            {
                // As in AssemblyModel, a missing or unknown complexity is caught and leaves the
                // default.
                Complexity = (EnumComplexity)Enum.Parse(typeof(EnumComplexity), attr);
            }
            catch (ArgumentException)
            {
            }

            // The subtree reader is disposed when the method returns, which moves the outer reader
            // to the side's end element even after the early break.
            using var sideReader = inXmlReader.ReadSubtree();
            while (sideReader.Read())
            {
                // Only the first CoordinateSystem element is parsed, and the name match is
                // case-sensitive.
                if (sideReader.IsStartElement() && sideReader.Name == "CoordinateSystem")
                {
                    CoordinateSystem = ParseCoordinateSystem(sideReader);

                    break;
                }
            }

        }


        /// <summary>
        /// Unlike CoordinateSystem.FromItem, the type is taken from the name attribute, and the
        /// axes are used as written without normalization.
        /// </summary>
        private CoordinateSystem ParseCoordinateSystem(XmlReader inXmlReader)
        {
            var name = inXmlReader.GetAttribute("name");
            var editDimensions = inXmlReader.GetAttribute("editDimensions");
            var description = inXmlReader.GetAttribute("description");
            var origin = inXmlReader.GetAttribute("origin");
            var imperialOrigin = inXmlReader.GetAttribute("imperialValue");
            var u = inXmlReader.GetAttribute("u-axis");
            var v = inXmlReader.GetAttribute("v-axis");

            CoordinateSystem coordSystem = new CoordinateSystem(name);

            // Parse Type
            if (Enum.TryParse(value: name, true, out CoordinateSystemType type))
            {
                // A name such as "mcs" sets Type to MCS because case is ignored; any other name
                // leaves Type unchanged.
                coordSystem.Type = type;
            }

            // Parse Description
            coordSystem.Description = description;

            // Parse Origin
            coordSystem.Origin = LordeVel.Geometry.XyzPoint.ParseXyzPoint(origin);

            // Parse ImperialOrigin
            coordSystem.ImperialOrigin = LordeVel.Geometry.XyzPoint.ParseXyzPoint(imperialOrigin);

            // Parse U and V axes
            coordSystem.U = LordeVel.Geometry.XyzVector.ParseXyzVector(u);
            coordSystem.V = LordeVel.Geometry.XyzVector.ParseXyzVector(v);


            return coordSystem;
        }


    }
}
