/*
 * Finds tool assemblies by the MiviNor assembly id stored as a custom property of their tool, and
 * adds or replaces them. Find is the shared lookup behind Contains and Replace; it compares the id
 * as invariant-culture text with the property's text. Add is the one place where assemblies are
 * created and given their selection and mounting flags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRATEREX.EspritTool;
using DRATEREX.LordeVel.Converter.Domain;

namespace DRATEREX.MiviNorExtension.EspritAPI
{
    /// <summary>
    /// The tool assemblies of an ESPRIT document, known by the MiviNor assembly id their ETL tool carries.
    /// </summary>
    public class EspritToolAssemblies : IEspritToolAssemblies
    {
        private readonly Esprit.Document _document;

        public EspritToolAssemblies(Esprit.Document document)
        {
            _document = document;
        }

        public bool Contains(int miviNorAssemblyId)
        {
            return Find(miviNorAssemblyId).Any();
        }

        public void Add(string etlText, string gdmlFile, bool select, bool mountOnFirstAvailable)
        {
            var toolAssembly = _document.ToolAssemblies.Add(etlText, gdmlFile);
            toolAssembly.Selected = select;
            toolAssembly.MountedOnFirstAvailable = mountOnFirstAvailable;
        }

        public void Replace(int miviNorAssemblyId, string etlText, string gdmlFile, bool select, bool mountOnFirstAvailable)
        {
            var existing = Find(miviNorAssemblyId).ToList();
            // More than one match is refused before anything is removed, so the document stays
            // unchanged; zero matches simply adds.
            if (existing.Count > 1)
            {
                throw new InvalidOperationException(LordeVel.Converter.Properties.Resources.ErrorCouldNotReplaceAssembly);
            }

            existing.ForEach(_document.ToolAssemblies.Remove);
            Add(etlText, gdmlFile, select, mountOnFirstAvailable);
        }

        private IEnumerable<Esprit.ToolAssembly> Find(int miviNorAssemblyId)
        {
            var id = miviNorAssemblyId.ToString(CultureInfo.InvariantCulture);
            // A tool without the property yields null and never matches; for id 42 the property
            // must read "42".
            return _document.ToolAssemblies.Where(t =>
                t.Tool.CustomProperties.ValueByNameDefault(IsoToEtlConverter.MiviNorAssemblyIdCustomPropertyName, null)?.ToString() == id);
        }
    }
}
