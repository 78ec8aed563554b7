/*
 * Finds the MCS coordinate systems attached to a tool item in a parsed DetailedStructure, falling
 * back once from the rendered model to the anti-collision model when the first search finds
 * nothing.
 */
using System.Collections.Generic;
using static DRATEREX.LordeVel.MiviNorReader.Output.Graphics;
using System;

namespace DRATEREX.LordeVel.MiviNorReader.Tools
{
    public class MCSFinder
    {
        private DetailedStructure detailedStructure;

        public MCSFinder(DetailedStructure structure)
        {
            detailedStructure = structure ?? throw new ArgumentNullException(nameof(structure));
        }

        /// <summary>
        /// Collects every MCS-type frame on either side of any connection whose side id and
        /// side-level complexity match; the model's own complexity is not checked.
        /// </summary>
        public List<CoordinateSystem> FindMCS(int toolItemId, EnumComplexity complexity)
        {
            bool alreadyTriedLower = false;
            List<CoordinateSystem> mcsList = new List<CoordinateSystem>();

            while (true)
            {
                foreach (var assemblyModel in detailedStructure.AssemblyModels)
                {
                    foreach (var connection in assemblyModel.DetailedConnections)
                    {
                        if (connection.MachineSide.Id == toolItemId && connection.MachineSide.Complexity == complexity
                            && connection.MachineSide.CoordinateSystem != null
                            && connection.MachineSide.CoordinateSystem.Type == CoordinateSystemType.MCS)
                        {
                            mcsList.Add(connection.MachineSide.CoordinateSystem);
                        }

                        if (connection.WorkpieceSide.Id == toolItemId && connection.WorkpieceSide.Complexity == complexity
                            && connection.WorkpieceSide.CoordinateSystem != null
                            && connection.WorkpieceSide.CoordinateSystem.Type == CoordinateSystemType.MCS)
                        {
                            mcsList.Add(connection.WorkpieceSide.CoordinateSystem);
                        }
                    }
                }

                // At most two passes run: after an empty first pass only RenderedModel retries as
                // AntiCollision, and if that pass is also empty the loop stops and the empty list
                // is returned.
                if (mcsList.Count > 0 || alreadyTriedLower)
                {
                    break;
                }

                alreadyTriedLower = true;

                switch (complexity)
                {
                    case EnumComplexity.RenderedModel:
                        complexity = EnumComplexity.AntiCollision;
                        break;
                    default:
                        // Any other complexity returns a new empty list after one empty pass.
                        return new List<CoordinateSystem>();
                }
            }

            return mcsList;
        }

    }
}
