/*
 * Holds one job: its own attributes, its tool assemblies and its machining features, loaded from
 * and saved to an XML file. LoadFromXML streams the file once, taking the job element's attributes
 * and handing the machiningFeatures and toolAssemblies subtrees to their list types. It then
 * stamps the chosen document unit on every tool assembly. WriteToXML writes the job attributes and
 * machining features back out. Loading adds to whatever the lists already hold, so a job loaded
 * twice holds both sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DRATEREX.LordeVel.MiviNorReader.Features;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.MiviNorReader.Xml;

namespace DRATEREX.LordeVel.MiviNorReader
{
	public class Job
	{
		private readonly Attributes _attributes = new Attributes();
		private readonly ToolAssemblies _toolAssemblies = new ToolAssemblies();
		private readonly MachiningFeatures _machiningFeatures = new MachiningFeatures();

		public Job()
		{
		}

		/// <summary>
		/// Sets name, description and owner only; Material, ID, Target and Language stay "" and
		/// Version stays 0.0 until a file is loaded.
		/// </summary>
		public Job(string name, string description, string owner)
		{
			_attributes.Name = name;
			_attributes.Description = description;
			_attributes.AddOrReplace("owner", owner);
		}
		public string Name => _attributes.Name;
        public string Description => _attributes.Description;
        public string Material => _attributes.FindAttributeStringValue("material");
        public string Owner => _attributes.FindAttributeStringValue("owner");
        public string ID => _attributes.FindAttributeStringValue("id");
        public string Target => _attributes.FindAttributeStringValue("target");
        public string Language => _attributes.FindAttributeStringValue("language");
        /// <summary>
        /// Falls back to Version 0.0 when serverVersion is missing or is not a valid version
        /// string, so callers never get null.
        /// </summary>
        public Version Version =>
            !Version.TryParse(_attributes.FindAttributeStringValue("serverVersion"), out var version)
            ? new Version() : version;

		public IReadOnlyList<MachiningFeature> MachiningFeatures => _machiningFeatures;
		public IReadOnlyList<ToolAssembly> ToolAssemblies => _toolAssemblies;

		public void AddMachiningFeature(MachiningFeature inMachiningFeature)
		{
			_machiningFeatures.Add(inMachiningFeature);
		}

		public void AddToolAssembly(ToolAssembly toolAssembly)
		{
			_toolAssemblies.Add(toolAssembly);
		}
		/// <summary>
		/// Replaces every entry whose ID equals the given one, keeping its position; only when none
		/// match is the assembly appended at the end.
		/// </summary>
		public void UpdateOrAddToolAssembly(ToolAssembly toolAssembly)
		{
			var isFound = false;
			//update existing toolAssembly with same ID
			for (var i = 0; i < _toolAssemblies.Count; i++)
			{
				if (_toolAssemblies[i].ID == toolAssembly.ID)
				{
					_toolAssemblies[i] = toolAssembly;
					isFound = true;
				}
			}
			//add new toolAssembly
			if (!isFound)
				_toolAssemblies.Add(toolAssembly);
		}

		public void LoadFromXML(string filename,
			ToolAssembly.UnitType documentUnit = ToolAssembly.UnitType.Metric)
        {
			using (var stream = File.OpenRead(filename))
			using (var reader = XmlReader.Create(stream))
			{
				while (reader.Read())
				{
					if (reader.IsStartElement())
					{
						switch (reader.Name)
						{
							case "job":
								// Copies every attribute of the job element; AddOrReplace keeps
								// one entry per name.
								while (reader.MoveToNextAttribute())
                                {
									_attributes.AddOrReplace(reader.Name, reader.Value);
								}
								break;
							case "machiningFeatures":
								using (var readerSubTree = reader.ReadSubtree())
								{
									_machiningFeatures.Read(readerSubTree);
									readerSubTree.Close();
								}
								break;
							// Each toolAssemblies section ends by setting DocumentUnit on the
							// whole list, so assemblies added earlier also take the passed unit.
							case "toolAssemblies":
								using (var readerSubTree = reader.ReadSubtree())
								{
									// Assemblies receive the file's directory; GetDirectoryName
									// returns null for a root path, and that becomes an empty
									// string here.
									_toolAssemblies.Read(readerSubTree, Path.GetDirectoryName(filename) ?? String.Empty);
									readerSubTree.Close();

									// Set the unit of every tool assembly inside the document.
									foreach (var toolAssembly in _toolAssemblies)
                                        toolAssembly.DocumentUnit = documentUnit;
                                }
								break;
						}
					}
				}
				reader.Close();
				stream.Close();
			}
		}

		public void WriteToXML(string filename)
		{
			var settings = new XmlWriterSettings
			{
				Indent = true,
				IndentChars = "\t"
			};
			// Missing attributes are written as empty strings, since the lookups return "" rather
			// than null.
			using (var writer = XmlWriter.Create(filename, settings))
			{
				writer.WriteStartElement("job");

				writer.WriteAttributeString("name", Name);
				writer.WriteAttributeString("description", Description);
				writer.WriteAttributeString("material", Material);
				writer.WriteAttributeString("owner", Owner);
				writer.WriteAttributeString("id", ID);

				_machiningFeatures.Write(writer);

				writer.WriteEndElement();
				writer.Close();
			}
		}
	}
}
