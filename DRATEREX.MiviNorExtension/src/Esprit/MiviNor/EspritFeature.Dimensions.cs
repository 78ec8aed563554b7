/*
 * Reports the name, layer and XY sizes of the wrapped ESPRIT feature. Names depend on its graphic
 * object type, while sizes read FeatureChain and give 0 when it is null. Width and Length both
 * come from BoundingBoxSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRATEREX.MiviNorExtension.Features;
using EspritConstants;
using EspritFeatures;
using EspritGeometryBase;
using EspritProperties;

namespace Esprit.MiviNor
{
	public partial class EspritFeature
	{
		/// <summary>
		/// Any type other than a chain or a feature set falls back to Key.
		/// </summary>
		public virtual string Name
		{
			get
			{
				switch (Feature.GraphicObjectType)
				{
					case espGraphicObjectType.espFeatureChain:
						return FeatureChain.Name;
					case espGraphicObjectType.espFeatureSet:
						return ((FeatureSet)Feature).Name;
				}
				return Feature.Key;
			}
		}

		public virtual string LayerName
		{
			get
			{
				switch (Feature.GraphicObjectType)
				{
					case espGraphicObjectType.espFeatureChain:
						return FeatureChain.Layer.Name;
					case espGraphicObjectType.espFeatureSet:
						return ((FeatureSet)Feature).Layer.Name;
				}
				return string.Empty;
			}
		}

		public virtual double Depth => FeatureChain == null ? 0 : AbsRound(FeatureChain.Depth);

		public virtual double SmallestRadius => FeatureChain == null ? 0 : Round(FeatureChain.SmallestRadius);

		/// <summary>
		/// The shorter side of the chain's bounding box in XY
		/// </summary>
		public double Width => AbsRound(BoundingBoxSize().Min());

		/// <summary>
		/// The longer side of the chain's bounding box in XY
		/// </summary>
		public double Length => AbsRound(BoundingBoxSize().Max());

		public double DraftAngle
		{
			get
			{
				var properties = (FeatureChain?.ComGraphicObject as ComFeature)?.CustomProperties as CustomProperties;
				// A chain without a DraftAngle property reads as 0.
				return properties == null ? 0 : Round(Convert.ToDouble(properties.ValueByNameDefault("DraftAngle", 0)));
			}
		}

		private double[] BoundingBoxSize()
		{
			if (FeatureChain == null)
			{
				return new double[] { 0, 0 };
			}

			var elements = new List<ComGeoBase>();
			// The chain is indexed from 1 to Count.
			for (var i = 1; i <= FeatureChain.Count; i++)
			{
				// Elements other than segments and arcs add nothing to the box.
				switch (FeatureChain[i].GraphicObjectType)
				{
					case espGraphicObjectType.espSegment:
						elements.Add(ComGeoHelper.SegmentToComSegment((Segment)FeatureChain[i]));
						break;
					case espGraphicObjectType.espArc:
						elements.Add(ComGeoHelper.ArcToComArc((Arc)FeatureChain[i]));
						break;
				}
			}

			var box = ComGeoHelper.GetBoundingBox(elements);
			// Only the X and Y spans are returned. Width takes the smaller and Length the larger,
			// so spans of 40 and 25 give Width 25 and Length 40.
			return new[] { box.Item2.X - box.Item1.X, box.Item2.Y - box.Item1.Y };
		}
	}
}
