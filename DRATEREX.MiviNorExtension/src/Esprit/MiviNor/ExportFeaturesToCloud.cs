/*
 * Asks the user for a save path and writes the document's feature objects to it.
 * ExportMachiningFeatures shows a JSON save dialog prefilled with the document name without its
 * extension. ExportEspritFeatures then wraps each point-to-point, hole, turning, chain or set
 * object through FeatureFactory and builds a Job from the document name and author. A path ending
 * in .json uses the JSON exporter, and any other path uses the XML exporter. If no such objects
 * exist, a message is shown and nothing is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DRATEREX.MiviNorExtension.Features;
using DRATEREX.LordeVel.Errors;
using EspritConstants;
using EspritGeometry;
using EspritTechnology;
using Esprit.MiviNor.Features;
using Esprit.MiviNor.TNG.Features;
using DRATEREX.LordeVel.MiviNorReader;
using DRATEREX.LordeVel.MiviNorReader.Features;
using DRATEREX.MiviNorExtension.Properties;

namespace Esprit.MiviNor
{
	public class ExportFeaturesToCloud
	{
		#region Fields

		private readonly IDualDocument _espritDocument;
		private readonly IErrorLogger _errorLogger;

		#endregion

		#region Constructors

		public ExportFeaturesToCloud(IDualDocument espritDocument, IErrorLogger errorLogger)
		{
			_espritDocument = espritDocument;
			_errorLogger = errorLogger;
		}

		#endregion

		#region Methods

		public void ExportMachiningFeatures()
		{
			using var saveFileDialog = new SaveFileDialog
			{
				Title = Resources.ExportFeaturesToMiviNor,
				Filter = "JSON Files (*.json)|*.json",
				FilterIndex = 1,
				RestoreDirectory = true
			};

			try
			{
				// Replace removes every occurrence of the extension text, so "part.esp" becomes
				// "part". If this throws, the dialog keeps its default name.
				saveFileDialog.FileName = _espritDocument.Name.Replace(new FileInfo(_espritDocument.Name).Extension, "");
			}
			catch { }

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				ExportEspritFeatures(saveFileDialog.FileName);
			}
		}

		#endregion

		#region Helper Methods

		private Job CreateJob()
		{
			return new Job(_espritDocument.Name, Resources.ExportFeaturesJobExportedFromEsprit, _espritDocument.DocumentProperties.Author);
		}

		private void ExportEspritFeatures(string filename)
		{
			var list = SelectFeaturesFromDocument();
			if (list.Count == 0)
			{
				System.Windows.Forms.MessageBox.Show(Resources.ExportFeaturesPleaseSelectTheFeatures);
				return;
			}
			var job = CreateJob();
			ICloudExporter exporter;
			// The extension check ignores case, so ".JSON" also selects the JSON exporter.
			if (filename.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
			{
				exporter = new JsonCloudExporter();
			}
			else
			{
				exporter = new XmlCloudExporter(_espritDocument, _errorLogger);
			}
			exporter.Export(list, job, filename);
		}

		private List<EspritFeature> SelectFeaturesFromDocument()
		{
			var features = new List<EspritFeature>();

			if (_espritDocument.Group.Count == 0)
			{
				return features;
			}

			// Group is indexed from 1. Only the five feature types are kept and other objects are
			// skipped. The metric flag comes from the document's system unit.
			for (var i = 1; i <= _espritDocument.Group.Count; i++)
			{
				var graphicObject = _espritDocument.Group[i];
				if (graphicObject is FeatureChain || graphicObject is FeatureSet || graphicObject is FeaturePtop || graphicObject is HolesFeature || graphicObject is TurningFeatureChain)
				{
					features.Add(Features.FeatureFactory.CreateFeature((GraphicObject)graphicObject, _espritDocument.SystemUnit == espUnitType.espUNITMETRIC));
				}
			}

			return features;
		}

		#endregion
	}
}
