/*
 * Classifies a CAM feature object into a machining feature type and reads size values from it,
 * rounding them to 3 decimals for metric documents and 4 for inch. MachiningType first looks for a
 * feature-type name inside the feature's name or layer name. Failing that, a feature chain goes
 * through a fixed sequence of shape tests: planar surface, closed pocket, shoulder, slot and
 * profile, with open pocket as the fallback. Most shape tests read a per-element open-edge custom
 * property, and GroupElementByOpenStatus collapses those flags into runs of consecutive open or
 * closed elements. The public property getters catch exceptions and return zero or a neutral
 * default instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRATEREX.MiviNorExtension.Features;
using DRATEREX.LordeVel.MiviNorReader.Features;
using EspritConstants;
using EspritFeatures;
using EspritGeometry;
using EspritGeometryBase;
using EspritGeometryRoutines;
using EspritProperties;
using EspritTechnology;
using Esprit.MiviNor.TNG.Features;
using DRATEREX.LordeVel.Utilities;

namespace Esprit.MiviNor
{
	public partial class EspritFeature
	{
		/// <summary>
		/// Wrapped graphic object; depending on its type it is cast to FeatureChain or its COM
		/// object to ComFeature.
		/// </summary>
		protected readonly GraphicObject Feature;
		public readonly bool IsMetric;

		public EspritFeature(GraphicObject feature, bool isMetric)
		{
			Feature = feature;
			IsMetric = isMetric;
		}

		/// <summary>
		/// Metric values keep thousandths and inch values keep ten-thousandths. For example,
		/// 12.34567 becomes 12.346 in metric and 12.3457 in inch.
		/// </summary>
		protected int RoundingDigits()
		{
			if (IsMetric)
			{
				return 3;
			}

			return 4;
		}

		protected double Round(double value)
		{
			return Math.Round(value, RoundingDigits());
		}

		/// <summary>
		/// The sign is dropped before rounding, so -1.23456 in metric gives 1.235.
		/// </summary>
		protected double AbsRound(double value)
		{
			return Math.Round(Math.Abs(value), RoundingDigits());
		}

		/// <summary>
		/// Yields null for any type other than a feature chain, so callers test for null instead of
		/// casting.
		/// </summary>
		private FeatureChain FeatureChain
		{
			get
			{
				if (Feature.GraphicObjectType != espGraphicObjectType.espFeatureChain)
				{
					return null;
				}
				return (FeatureChain)Feature;
			}
		}

		public string Key
		{
			get
			{
				return Feature.Key;
			}
		}


		public espGraphicObjectType GraphicObjectType
		{
			get
			{
				return Feature.GraphicObjectType;
			}
		}

		/// <summary>
		/// In current version, for closed features only
		/// </summary>
		public double BottomFilletRadius
		{
			get
			{
				// Reads the COM feature's custom property "Lower_FilletRadius", with 0 when it is
				// absent. Feature sets and any other object type give 0, and so does any
				// exception, including a value that cannot be converted to double.
				double bottomFilletRadius = 0;
				try
				{
					switch (Feature.GraphicObjectType)
					{
						case espGraphicObjectType.espFeatureChain:
							if (Feature == null)
							{
								return 0;
							}

							ComFeature comFeature = (ComFeature)Feature.ComGraphicObject;
							if (comFeature == null)
							{
								return bottomFilletRadius;
							}

							CustomProperties properties = (CustomProperties)comFeature.CustomProperties;
							if (properties == null)
							{
								return bottomFilletRadius;
							}

							// ValueByNameDefault supplies 0 when the property is missing, and the
							// result is rounded to the unit's digits.
							return Math.Round(Convert.ToDouble(properties.ValueByNameDefault("Lower_FilletRadius", 0)), RoundingDigits());
						case espGraphicObjectType.espFeatureSet:
							//Not sure how to read the bottom fillet radius, just return zero.                    
							return bottomFilletRadius;
					}
				}
				catch { }
				return bottomFilletRadius;
			}
		}

		/// <summary>
		/// In current version, for closed features only
		/// </summary>
		public double BottomChamferLength
		{
			get
			{
				// Reads "Lower_ChamferLength" in the same way the fillet radius is read. Sets,
				// other types and exceptions all give 0.
				double bottomChamferLength = 0;
				try
				{
					switch (Feature.GraphicObjectType)
					{
						case espGraphicObjectType.espFeatureChain:
							if (Feature == null)
							{
								return 0;
							}

							ComFeature comFeature = (ComFeature)Feature.ComGraphicObject;
							if (comFeature == null)
							{
								return bottomChamferLength;
							}

							CustomProperties properties = (CustomProperties)comFeature.CustomProperties;
							if (properties == null)
							{
								return bottomChamferLength;
							}

							return Math.Round(Convert.ToDouble(properties.ValueByNameDefault("Lower_ChamferLength", 0)), RoundingDigits());
						case espGraphicObjectType.espFeatureSet:
							//Not sure how to read the bottom chamfer length, just return zero.                    
							return bottomChamferLength;
					}
				}
				catch { }

				return bottomChamferLength;
			}
		}

		/// <summary>
		/// In current version, for closed features only
		/// </summary>
		public espFeatureMillBlendType BlendType
		{
			get
			{
				try
				{
					switch (Feature.GraphicObjectType)
					{
						case espGraphicObjectType.espFeatureChain:
							if (Feature == null)
							{
								return espFeatureMillBlendType.espFeatureMillBlendNone;
							}

							// The as-casts and the null-conditional let a missing COM object or
							// property collection fall through to None without throwing.
							var comFeature = Feature.ComGraphicObject as ComFeature;
							var properties = comFeature?.CustomProperties as CustomProperties;
							if (properties == null)
							{
								return espFeatureMillBlendType.espFeatureMillBlendNone;
							}
							// The stored value is cast straight to the blend enum. A value that
							// cannot be cast is caught below and gives None.
							return
								(espFeatureMillBlendType)
								properties.ValueByNameDefault("Lower_BlendType", espFeatureMillBlendType.espFeatureMillBlendNone);
						case espGraphicObjectType.espFeatureSet:
							return espFeatureMillBlendType.espFeatureMillBlendNone;
					}
				}
				catch { }
				return espFeatureMillBlendType.espFeatureMillBlendNone;
			}
		}

		/// <summary>
		/// Length of the longest run of consecutive open edges, where segment and arc lengths are
		/// summed per run. It is 0 for non-chains, for chains without any open run, and on error.
		/// For example, runs open 10, closed 5 and open 3+4 give 10.
		/// </summary>
		public double LargestOpenArea
		{
			get
			{
				try
				{
					if (FeatureChain == null)
					{
						return 0;
					}

					var segmentedElements = GroupElementByOpenStatus(FeatureChain);
					if (!segmentedElements.Any())
					{
						return 0;
					}

					var largestOpenSideLength = 0d;
					foreach (var element in segmentedElements)
					{
						if (!element.Open)
						{
							continue;
						}

						var len = element.Length;
						if (len > largestOpenSideLength)
						{
							largestOpenSideLength = len;
						}
					}

					return Math.Round(Math.Abs(largestOpenSideLength), RoundingDigits());
				}
				catch { }
				return 0;
			}
		}


		/// <summary>
		/// The order of the tests decides the type. A closed chain of near-zero depth, or a closed
		/// chain named "boundary" that removes material, is a planar surface before any pocket test
		/// runs. Closed pockets are tried next. After that only one of shoulder, slot or profile is
		/// tried, the first whose test passes. A chain that passes none of them is an open pocket.
		/// </summary>
		private MachiningFeature.EnumFeatureType GetFeatureChainMachiningType(FeatureChain featureChain)
		{
			// Name is passed so that the "boundary" naming rule in IsSurfaceFeature can apply.
			if (IsSurfaceFeature(featureChain, Name))
			{
				return MachiningFeature.EnumFeatureType.Planar_Surface;
			}

			EspritFeature.ClosedPocketType closedPocketType;
			if (IsClosedPocketFeature(featureChain, out closedPocketType))
			{
				if (closedPocketType == EspritFeature.ClosedPocketType.Cylindrical)
				{
					return MachiningFeature.EnumFeatureType.Cylindrical_Pocket;
				}
				else if (closedPocketType == EspritFeature.ClosedPocketType.GeneralClosed)
				{
					return MachiningFeature.EnumFeatureType.General_Closed_Pocket;
				}
			}
			else
			{
				EspritFeature.ShoulderType shoulderType;
				EspritFeature.SlotType slotType;
				EspritFeature.ProfileType profileType;
				// Closed add-material contours skip the shoulder test and go on to the slot and
				// profile tests.
				if (!IsClosedContourFeature(featureChain) && IsShoulderFeature(featureChain, out shoulderType))
				{
					if (shoulderType == EspritFeature.ShoulderType.Contoured)
					{
						return MachiningFeature.EnumFeatureType.Contoured_Shoulder;
					}
					else if (shoulderType == EspritFeature.ShoulderType.Straight)
					{
						return MachiningFeature.EnumFeatureType.Straight_Shoulder;
					}
				}
				else if (IsSlotFeature(featureChain, out slotType))
				{
					if (slotType == EspritFeature.SlotType.Straight)
					{
						return MachiningFeature.EnumFeatureType.Straight_Slot;
					}
					else if (slotType == EspritFeature.SlotType.Curve)
					{
						return MachiningFeature.EnumFeatureType.Curve_Slot;
					}
				}
				else if (IsProfileFeature(featureChain, out profileType))
				{
					if (profileType == EspritFeature.ProfileType.ConvexContour)
					{
						return MachiningFeature.EnumFeatureType.Convex_Contour_Surface;
					}
					else if (profileType == EspritFeature.ProfileType.GeneralContour)
					{
						return MachiningFeature.EnumFeatureType.General_Contour_Surface;
					}
				}
				else
				{
					// Reached when the shoulder, slot and profile tests all fail.
					return MachiningFeature.EnumFeatureType.General_Open_Pocket;
				}
			}

			return MachiningFeature.EnumFeatureType.None;
		}

		/// <summary>
		/// A name or layer override wins over geometry. Otherwise chains are classified by shape,
		/// feature sets are always treated as general closed pockets, and any other type gives
		/// None.
		/// </summary>
		public virtual MachiningFeature.EnumFeatureType MachiningType
		{
			get
			{
				MachiningFeature.EnumFeatureType overrideType;
				if (IsOverrideFeatureTypeFromName(Feature, out overrideType))
				{
					return overrideType;
				}

				switch (Feature.GraphicObjectType)
				{
					case espGraphicObjectType.espFeatureChain:
						return GetFeatureChainMachiningType((FeatureChain)Feature);
					case espGraphicObjectType.espFeatureSet:
						return MachiningFeature.EnumFeatureType.General_Closed_Pocket;
				}

				return MachiningFeature.EnumFeatureType.None;
			}
		}

		/// <summary>
		/// Builds a feature through the factory so that Name and LayerName come from the matching
		/// subclass. Every enum member name, with underscores turned into spaces, is tested as a
		/// case-insensitive substring. The name is checked against all members before the layer
		/// name is checked, and the first match in declaration order wins. For example, "Rough
		/// straight slot 2" contains "straight slot" and yields Straight_Slot. An exception, such
		/// as a null name, gives false.
		/// </summary>
		protected bool IsOverrideFeatureTypeFromName(GraphicObject feature, out MachiningFeature.EnumFeatureType overrideType)
		{
			var espritFeature = Features.FeatureFactory.CreateFeature(feature, IsMetric);
			overrideType = MachiningFeature.EnumFeatureType.None;
			try
			{
				foreach (var typeName in Enum.GetNames(typeof(MachiningFeature.EnumFeatureType)))
				{
					if (espritFeature.Name.ToLowerInvariant().Contains(typeName.Replace("_", " ").ToLowerInvariant()))
					{
						overrideType = (MachiningFeature.EnumFeatureType)Enum.Parse(typeof(MachiningFeature.EnumFeatureType), typeName);

						return true;
					}
				}

				foreach (var typeName in Enum.GetNames(typeof(MachiningFeature.EnumFeatureType)))
				{
					if (espritFeature.LayerName.ToLowerInvariant().Contains(typeName.Replace("_", " ").ToLowerInvariant()))
					{
						overrideType = (MachiningFeature.EnumFeatureType)Enum.Parse(typeof(MachiningFeature.EnumFeatureType), typeName);

						return true;
					}
				}

				return false;
			}
			catch { }

			return false;
		}

		private enum ClosedPocketType
		{
			Cylindrical,
			GeneralClosed
		}

		/// <summary>
		/// A closed pocket must be geometrically closed, must remove material, and must have no
		/// element flagged as an open edge. It is then Cylindrical if every element lies on one
		/// circle, otherwise GeneralClosed. A null chain gives false.
		/// </summary>
		private static bool IsClosedPocketFeature(FeatureChain feature, out EspritFeature.ClosedPocketType closedPocketType)
		{
			closedPocketType = ClosedPocketType.Cylindrical;
			if (feature == null)
			{
				return false;
			}
			try
			{
				if (!feature.IsClosed)
				{
					return false;
				}

				if (feature.MaterialRemoval != espMaterialRemoval.espMatRemRemoveMaterial)
				{
					return false;
				}

				// Chain elements are indexed from 1, as in the COM collection.
				for (var i = 1; i <= feature.Count; i++)
				{
					if (GetOpenEdgeStatus(feature, i))
					{
						return false;
					}
				}

				// Is it a cylindrical feature
				if (IsCylindricalFeature(feature))
				{
					closedPocketType = ClosedPocketType.Cylindrical;
				}
				else
				{
					closedPocketType = ClosedPocketType.GeneralClosed;
				}
				return true;
			}
			catch { }
			// Reached only when a COM call throws. The chain is then reported as a closed pocket
			// with the initial Cylindrical type.
			return true;
		}

		/// <summary>
		/// Same test as the closed pocket but without the material-removal condition. An exception
		/// gives true.
		/// </summary>
		private static bool IsClosedFeature(FeatureChain feature)
		{
			try
			{
				if (!feature.IsClosed)
				{
					return false;
				}

				for (var i = 1; i <= feature.Count; i++)
				{
					if (GetOpenEdgeStatus(feature, i))
					{
						return false;
					}
				}
				return true;
			}
			catch { }
			return true;
		}

		/// <summary>
		/// A closed island: geometrically closed, adds material, and no open-edge flags. Any
		/// exception makes it count as closed.
		/// </summary>
		private static bool IsClosedContourFeature(FeatureChain feature)
		{
			try
			{
				if (!feature.IsClosed)
				{
					return false;
				}

				if (feature.MaterialRemoval != espMaterialRemoval.espMatRemAddMaterial)
				{
					return false;
				}

				for (var i = 1; i <= feature.Count; i++)
				{
					if (GetOpenEdgeStatus(feature, i))
					{
						return false;
					}
				}

				return true;
			}
			catch { }
			return true;
		}

		/// <summary>
		/// True as soon as any element carries the open-edge flag. An exception gives false.
		/// </summary>
		private static bool IsOpenFeature(FeatureChain feature)
		{
			try
			{
				for (var i = 1; i <= feature.Count; i++)
				{
					if (GetOpenEdgeStatus(feature, i))
					{
						return true;
					}
				}
				return false;
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Get open edge status
		/// </summary>
		private static bool GetOpenEdgeStatus(FeatureChain feature, int elementIndex)
		{
			// Reads the reserved open-edge custom property of the element at the 1-based index. A
			// missing COM object, a missing property collection or any exception gives false, so
			// elements without the flag count as closed.
			CustomProperties elementCustomProperties = null;
			try
			{
				var element = feature?.ComGraphicObject as ComFeature;
				elementCustomProperties = element?[elementIndex].CustomProperties as CustomProperties;
				if (elementCustomProperties == null)
				{
					return false;
				}
				return Convert.ToBoolean(elementCustomProperties.ValueByEnumeration(espReservedCustomPropertyType.espCPLocalStart_OpenEdge));
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Check if it's a cylindrical pocket feature
		/// </summary>
		private static bool IsCylindricalFeature(FeatureChain feature)
		{
			// A single circle or arc is cylindrical immediately. The non-short-circuit & and |
			// evaluate both operands.
			if (feature.Count == 1 & (feature[1].GraphicObjectType == espGraphicObjectType.espCircle | feature[1].GraphicObjectType == espGraphicObjectType.espArc))
			{
				return true;
			}
			// Otherwise every element must be an arc, and each one is compared with the first arc,
			// since the reference radius and centre are only set at i == 1. The radius must match
			// within 1E-10 and the centre within 5E-7 per axis. For example, four quarter arcs of
			// radius 5 around one centre pass.
			double lastRadius = 0;
			Point lastCenter = null;
			for (var i = 1; i <= feature.Count; i++)
			{
				if (feature[i].GraphicObjectType != espGraphicObjectType.espArc)
				{
					return false;
				}

				var arc = (Arc)feature[i];
				if (i == 1)
				{
					lastRadius = arc.Radius;
					lastCenter = arc.CenterPoint;
				}
				else
				{
					if (!lastRadius.IsCloseTo(arc.Radius, tolerance: 1E-10))
					{
						return false;
					}

					if (!IsPointSame(lastCenter, arc.CenterPoint))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Tolerance is applied per axis, so the accepted region is a small box rather than a
		/// sphere.
		/// </summary>
		private static bool IsPointSame(Point pt1, Point pt2)
		{
			if (!pt1.X.IsCloseTo(pt2.X, tolerance: 5E-7))
			{
				return false;
			}
			if (!pt1.Y.IsCloseTo(pt2.Y, tolerance: 5E-7))
			{
				return false;
			}
			if (!pt1.Z.IsCloseTo(pt2.Z, tolerance: 5E-7))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// One run of consecutive chain elements that share the same open-edge flag.
		/// </summary>
		private class ContinuousElements
		{
			public List<GraphicObject> Items { get; }
			public bool Open { get; }

			/// <summary>
			/// A single element is collinear only if it is a segment. For longer runs, every
			/// element must be a segment, and each adjacent pair's end tangents must have a
			/// normalized dot product within 0.005 of +1 or -1, which is about 5.7 degrees. Only
			/// directions are compared, so parallel segments with an offset between them still
			/// pass.
			/// </summary>
			public bool AreCollinear
			{
				get
				{
					var geoUtility = new GeoUtility();
					if (Items.Count == 1)
					{
						return Items[0].GraphicObjectType == espGraphicObjectType.espSegment;
					}
					for (var i = 0; i <= Items.Count - 2; i++)
					{
						var item = Items[i];
						var nextItem = Items[i + 1];
						if (item.GraphicObjectType != espGraphicObjectType.espSegment)
						{
							return false;
						}
						if (nextItem.GraphicObjectType != espGraphicObjectType.espSegment)
						{
							return false;
						}

						var tgt1 = geoUtility.ExtremityTangent(ComGeoHelper.SegmentToComSegment((Segment)item), geoExtremityType.geoExtremityEnd);
						tgt1.Normalize();
						var tgt2 = geoUtility.ExtremityTangent(ComGeoHelper.SegmentToComSegment((Segment)nextItem), geoExtremityType.geoExtremityEnd);
						tgt2.Normalize();
						var dotProduct = geoUtility.DotProduct(tgt1, tgt2);
						if (!dotProduct.IsCloseTo(1.0, tolerance: 0.005) && !dotProduct.IsCloseTo(-1.0, tolerance: 0.005))
						{
							return false;
						}
					}

					return true;
				}
			}

			/// <summary>
			/// Element types other than segment and arc add nothing to the total.
			/// </summary>
			public double Length
			{
				get
				{
					var totalLength = 0d;
					foreach (var item in Items)
					{
						switch (item.GraphicObjectType)
						{
							case espGraphicObjectType.espSegment:
								totalLength += ((Segment)item).Length;
								break;
							case espGraphicObjectType.espArc:
								totalLength += ((Arc)item).Length;
								break;
						}
					}

					return totalLength;
				}
			}

			public ContinuousElements(bool open)
			{
				Items = new List<GraphicObject>();
				Open = open;
			}
		}

		/// <summary>
		/// Identify shoulder feature
		/// </summary>
		private static bool IsShoulderFeature(FeatureChain feature, out EspritFeature.ShoulderType shoulderType)
		{
			// True when exactly one closed run remains after wrap-around merging; the number of
			// open runs does not matter. A chain with no flagged edges forms one closed run and
			// passes. The type is Straight when that run is collinear, otherwise Contoured.
			shoulderType = ShoulderType.Contoured;

			var segmentedElements = GroupElementByOpenStatus(feature);
			if (!segmentedElements.Any())
			{
				return false;
			}

			var closedElementCount = 0;
			ContinuousElements closedElements = null;
			foreach (var item in segmentedElements)
			{
				if (!item.Open)
				{
					if (item.AreCollinear)
					{
						shoulderType = ShoulderType.Straight;
					}

					closedElementCount++;
					closedElements = item;
				}
			}

			if (closedElementCount != 1 || closedElements == null)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Takes the start point of each element plus the end point of the last one, so n elements
		/// give n+1 points. A run containing anything but segments and arcs throws.
		/// </summary>
		private static Point[] GetPolygon(ContinuousElements elements)
		{
			var pts = new List<Point>();
			for (var i = 0; i <= elements.Items.Count - 1; i++)
			{
				var element = elements.Items[i];
				Point startPoint = null;
				Point endPoint = null;
				switch (element.GraphicObjectType)
				{
					case espGraphicObjectType.espSegment:
						startPoint = ((Segment)element).Extremity(espExtremityType.espExtremityStart);
						endPoint = ((Segment)element).Extremity(espExtremityType.espExtremityEnd);
						break;
					case espGraphicObjectType.espArc:
						startPoint = ((Arc)element).Extremity(espExtremityType.espExtremityStart);
						endPoint = ((Arc)element).Extremity(espExtremityType.espExtremityEnd);
						break;
				}
				if (startPoint == null)
				{
					throw new Exception("Cannot get start point from a graphic element");
				}

				if (i == elements.Items.Count - 1)
				{
					if (endPoint == null)
					{
						throw new Exception("Cannot get end point from a graphic element");
					}

					pts.Add(startPoint);
					pts.Add(endPoint);
				}
				else
				{
					pts.Add(startPoint);
				}
			}
			return pts.ToArray();
		}

		/// <summary>
		/// Each vertex triple, with wrap-around, is checked at its middle point, and any negative
		/// turn means the polygon is not convex. With this sign, clockwise order passes:
		/// (0,0),(0,1),(1,1) gives +1, while the counterclockwise (0,0),(1,0),(1,1) gives -1 and
		/// fails. Zero turns, such as a repeated point, are allowed.
		/// </summary>
		private static bool PolygonIsConvex(Point[] points)
		{
			var stop = points.Length - 1;
			for (var i = 0; i <= stop; i++)
			{

				var adjacentState = i + 1;
				if (adjacentState > stop)
				{
					adjacentState = 0;
				}
				var nOffset = adjacentState + 1;
				if (nOffset > stop)
				{
					nOffset = 0;
				}


				if (CrossProductLength(points[i].X, points[i].Y, points[adjacentState].X, points[adjacentState].Y, points[nOffset].X, points[nOffset].Y) < 0)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Z component of (A-B)×(C-B), which is twice the signed area of the triangle ABC.
		/// </summary>
		private static double CrossProductLength(double ax, double ay, double bx, double by, double cx, double cy)
		{
			var BA = new[] { ax - bx, ay - by };
			var BC = new[] { cx - bx, cy - by };
			var cross = BA[0] * BC[1] - BA[1] * BC[0];
			return cross;
		}

		private enum ShoulderType
		{
			Straight,
			Contoured
		}

		private enum SlotType
		{
			Straight,
			Curve
		}

		/// <summary>
		/// Identify if it's a slot feature
		/// </summary>
		/// <param name="slotType">straight of circular slot</param>
		private static bool IsSlotFeature(FeatureChain feature, out EspritFeature.SlotType slotType)
		{
			// Needs exactly four runs after merging. Because adjacent runs always differ and the
			// merge leaves the first and last runs different, that means two closed and two open
			// runs. The two open runs must have lengths within 0.001 of each other. The type is
			// Straight only when both closed runs are collinear. For example, a 20×6 slot with
			// both 6-long ends open passes as Straight.
			slotType = SlotType.Straight;

			var segmentedElements = GroupElementByOpenStatus(feature);
			if (!segmentedElements.Any())
			{
				return false;
			}

			if (segmentedElements.Count != 4)
			{
				return false;
			}

			var closedElementCount = 0;
			var openElementCount = 0;
			var straightClosedElementCount = 0;

			var openSideLength = new List<double>();
			var closedSideLength = new List<double>();
			foreach (var item in segmentedElements)
			{
				if (!item.Open)
				{
					if (item.AreCollinear)
					{
						straightClosedElementCount++;
					}

					closedElementCount++;
					closedSideLength.Add(item.Length);
				}
				else
				{
					openElementCount++;
					openSideLength.Add(item.Length);
				}
			}

			if (closedElementCount != 2 && openElementCount != 2)
			{
				return false;
			}

			// Two open lengths are present whenever four alternating runs exist.
			if (!openSideLength[0].IsCloseTo(openSideLength[1], tolerance: 0.001))
			{
				return false;
			}

			if (straightClosedElementCount == 2)
			{
				slotType = SlotType.Straight;
			}
			else
			{
				slotType = SlotType.Curve;
			}

			return true;
		}

		/// <summary>
		/// Open chains are never surfaces. A closed chain counts as a surface if it is named
		/// "boundary" and removes material, or if its depth is within 0.0005 of zero.
		/// </summary>
		private static bool IsSurfaceFeature(FeatureChain feature, string name)
		{
			//It's closed with zero depth
			if (!feature.IsClosed)
			{
				return false;
			}

			if (name.ToLowerInvariant().Contains("boundary") && feature.MaterialRemoval == espMaterialRemoval.espMatRemRemoveMaterial)
			{
				return true;
			}

			return feature.Depth.IsCloseTo(0, tolerance: 0.0005);
		}

		private enum ProfileType
		{
			ConvexContour,
			GeneralContour
		}

		/// <summary>
		/// Every add-material chain passes. A smallest radius of about zero selects ConvexContour,
		/// and any other value selects GeneralContour.
		/// </summary>
		private static bool IsProfileFeature(FeatureChain feature, out EspritFeature.ProfileType profileType)
		{
			profileType = ProfileType.ConvexContour;
			if (feature.MaterialRemoval != espMaterialRemoval.espMatRemAddMaterial)
			{
				return false;
			}

			if (feature.SmallestRadius.IsCloseTo(0, tolerance: 5E-7))
			{
				profileType = ProfileType.ConvexContour;
			}
			else
			{
				profileType = ProfileType.GeneralContour;
			}

			return true;
		}

		/// <summary>
		/// Step table from a length to a tolerance. Metric bands are below 0.5 → 0, below 3 → 0.2,
		/// below 6 → 0.5, and above that → 1.0. Inch bands at 0.02, 0.12 and 0.24 give 0, 0.008,
		/// 0.02 and 0.04. For example, 4 mm gives 0.5 and 0.1 in gives 0.008.
		/// </summary>
		public double Iso2768_RoundTolerance(double value)
		{
			//Partial implementation of https://www.mitutoyo.com/webfm/customer/Ball/03_JIS%20B0405(2016).pdf
			//Table 11
			if (IsMetric)
			{
				//Metric
				if (value < 0.5)
				{
					//Basic length
					return 0;
				}

				if (value >= 0.5 && value < 3)
				{
					return 0.2;
				}
				if (value >= 3 && value < 6)
				{
					return 0.5;
				}
				if (value >= 6)
				{
					return 1.0;
				}
			}
			else
			{
				//UnitsType.Inch
				if (value < 0.02)
				{
					//Basic length
					return 0;
				}

				if (value >= 0.02 && value < 0.12)
				{
					return 0.008;
				}
				if (value >= 0.12 && value < 0.24)
				{
					return 0.02;
				}
				if (value >= 0.24)
				{
					return 0.04;
				}
			}
			// Reached only when no comparison holds, as with NaN input.
			return 0;
		}

		/// <summary>
		/// Walks elements 1..Count and starts a new run whenever the open flag changes. The last
		/// run is added at the final element. If the first and last runs share a flag, the last run
		/// is folded onto the front of the first, since a loop wraps around. For example, flags O C
		/// C O O give runs [O],[C,C],[O,O], which become [4,5,1 all open],[2,3 closed]. An empty
		/// chain gives an empty list, and an element that throws is skipped.
		/// </summary>
		private static List<ContinuousElements> GroupElementByOpenStatus(FeatureChain feature)
		{
			var segmentedElements = new List<ContinuousElements>();

			ContinuousElements segmentedElement = null;
			var previousOpen = false;
			for (var i = 1; i <= feature.Count; i++)
			{
				try
				{
					var currentOpen = GetOpenEdgeStatus(feature, i);
					if (i == 1)
					{
						// The first element opens the first run, and a one-element chain is
						// complete at once.
						segmentedElement = new ContinuousElements(currentOpen);
						segmentedElement.Items.Add((GraphicObject)feature[i]);
						if (feature.Count == 1)
						{
							segmentedElements.Add(segmentedElement);
						}
					}
					else if (i == feature.Count)
					{
						if (currentOpen == previousOpen)
						{
							segmentedElement.Items.Add((GraphicObject)feature[i]);
						}
						else
						{
							segmentedElements.Add(segmentedElement);
							segmentedElement = new ContinuousElements(currentOpen);
							segmentedElement.Items.Add((GraphicObject)feature[i]);
						}
						// The final run is added only here, at the last element.
						segmentedElements.Add(segmentedElement);
					}
					else
					{
						if (currentOpen == previousOpen)
						{
							segmentedElement.Items.Add((GraphicObject)feature[i]);
						}
						else
						{
							segmentedElements.Add(segmentedElement);
							segmentedElement = new ContinuousElements(currentOpen);
							segmentedElement.Items.Add((GraphicObject)feature[i]);
						}
					}

					previousOpen = currentOpen;
				}
				catch { }
			}

			if (segmentedElements.Count == 0)
			{
				return segmentedElements;
			}

			var last = segmentedElements.Count - 1;
			// last > 0 keeps a single run from being merged with itself.
			if (last > 0 && segmentedElements[0].Open == segmentedElements[last].Open)
			{
				// Inserting backwards at index 0 keeps the wrapped elements in chain order.
				for (var i = segmentedElements[last].Items.Count - 1; i >= 0; i--)
				{
					segmentedElements[0].Items.Insert(0, segmentedElements[last].Items[i]);
				}
				segmentedElements.RemoveAt(last);
			}

			return segmentedElements;
		}
	}
}
