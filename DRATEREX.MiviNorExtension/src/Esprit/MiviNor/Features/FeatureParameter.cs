using System;
using System.Collections.Generic;
using System.Globalization;
using DRATEREX.LordeVel.MiviNorReader.Features;
using DRATEREX.MiviNorExtension.Properties;

namespace Esprit.MiviNor.Features
{
	/// <summary>
	/// A Parameter as used in the job XML. Most parameters are used when creating
	/// the final parameter values, but some serve as the basis to compare
	/// the different parameters to another.
	/// </summary>

	internal static class FeatureParameter
	{
		/// <summary>
		/// Diameter of hole
		/// </summary>
		public const string Dh = "Dh";

		/// <summary>
		/// Overall Length of the Hole
		/// </summary>
		public const string Lh = "Lh";

		/// <summary>
		/// Hole Bottom
		/// </summary>
		public const string Hb = "Hb";

		/// <summary>
		/// Angle of Tip
		/// </summary>
		public const string At = "At";

		/// <summary>
		/// Diameter of Countersunk/Spotface Hole
		/// </summary>
		public const string Ds = "Ds";

		/// <summary>
		/// Angle of Countersunk Face
		/// </summary>
		public const string As = "As";

		/// <summary>
		/// Diameter of the Flat Bottomed Hole
		/// </summary>
		public const string Db = "Db";

		/// <summary>
		/// Length of the Flat Bottomed Hole
		/// </summary>
		public const string Lb = "Lb";

		/// <summary>
		/// Type of Thread
		/// </summary>
		public const string Fo = "Fo";

		/// <summary>
		/// Size of Thread
		/// </summary>
		public const string Ts = "Ts";

		/// <summary>
		/// Nominal Diameter or Thread in MM or Number in Inches
		/// </summary>
		public const string Dn = "Dn";

		/// <summary>
		/// Length of Usable Thread
		/// </summary>
		public const string Lu = "Lu";

		/// <summary>
		/// Pitch OR Threads per Inch
		/// </summary>
		public const string Pi = "Pi";

		/// <summary>
		/// Width of Slot
		/// </summary>
		public const string Ws = "Ws";

		/// <summary>
		/// Corner Condition same as Corner Style
		/// </summary>
		public const string Cs = "Cs";

		/// <summary>
		/// Radius Ground
		/// </summary>
		public const string Rg = "Rg";

		/// <summary>
		/// Angle of Wall
		/// </summary>
		public const string Aw = "Aw";

		/// <summary>
		/// Length of Shoulder
		/// </summary>
		public const string Ls = "Ls";

		/// <summary>
		/// Minimum Radius in Concave Corner
		/// </summary>
		public const string Rm = "Rm";

		/// <summary>
		/// Stock on Surface
		/// </summary>
		public const string Sf = "Sf";

		/// <summary>
		/// Width of Planar Surface
		/// </summary>
		public const string Wf = "Wf";

		/// <summary>
		/// Length of Planar Surface
		/// </summary>
		public const string Lf = "Lf";

		/// <summary>
		/// Depth of Face
		/// </summary>
		public const string Df = "Df";

		/// <summary>
		/// Length of Contoured Surface
		/// </summary>
		public const string Lc = "Lc";

		/// <summary>
		/// Smallest width of the gap
		/// </summary>
		public const string Wi = "Wi";

		/// <summary>
		/// Width of Open Area
		/// </summary>
		public const string Wo = "Wo";

		/// <summary>
		/// Depth of Pocket
		/// </summary>
		public const string Dp = "Dp";

		/// <summary>
		/// Inner diameter of profile
		/// </summary>
		public const string Di = "Di";

		/// <summary>
		/// Angle of Rising Flank
		/// </summary>
		public const string Ar = "Ar";

		/// <summary>
		/// Length of Profile
		/// </summary>
		public const string Lp = "Lp";

		/// <summary>
		/// Smallest Radius of Concave Profile Blend
		/// </summary>
		public const string Rc = "Rc";

		/// <summary>
		/// Stock in Radial Direction
		/// </summary>
		public const string Sr = "Sr";

		/// <summary>
		/// Depth of Groove
		/// </summary>
		public const string Dg = "Dg";

		/// <summary>
		/// Maximum Diameter of the axial Groove
		/// </summary>
		public const string Do = "Do";

		/// <summary>
		/// Angle of Falling Flank
		/// </summary>
		public const string Af = "Af";

		/// <summary>
		/// Stock in Axial Direction
		/// </summary>
		public const string Sa = "Sa";

		/// <summary>
		/// Diameter Of Groove Floor Cylinder
		/// </summary>
		public const string Dc = "Dc";

		/// <summary>
		/// Angle of Symetric V-Groove
		/// </summary>
		public const string Av = "Av";

		/// <summary>
		/// The display name is looked up in Names, so paramName must be one of the constants above.
		/// Any other key makes the indexer throw KeyNotFoundException. A new constant therefore
		/// also needs an entry in Names.
		/// </summary>
		public static void AddParameter(this MachiningFeature feature, string paramName, string paramValue)
		{
			feature.AddParameter(paramName, Names[paramName], paramValue);
		}

		/// <summary>
		/// Invariant culture keeps the decimal point as "." whatever the user's locale, so 12.5 is
		/// written as "12.5" and never as "12,5".
		/// </summary>
		public static void AddParameter(this MachiningFeature feature, string paramName, double paramValue)
		{
			AddParameter(feature, paramName, paramValue.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Maps each parameter code to its localized display name. The dictionary is built once,
		/// when the class is first used, so the resource strings are read in the culture active at
		/// that moment. Keys must be unique: a duplicate would throw while the type initializes and
		/// make every AddParameter call fail. This is a public mutable field, so anything that
		/// changes it affects every later export.
		/// </summary>
		public static Dictionary<string, string> Names = new Dictionary<string, string>
		{
			{ Dh, Resources.FeatureDiameterOfHole },
			{ Lh, Resources.FeatureOverallLengthOfTheHole },
			{ Hb, Resources.FeatureHoleBottom },
			{ At, Resources.FeatureAngleOfTip },
			{ Ds, Resources.FeatureDiameterOfCountersunkHole },
			{ As, Resources.FeatureAngleOfCountersunkFace },
			{ Db, Resources.FeatureDiameterOfTheFlatBottomedHole },
			{ Lb, Resources.FeatureLengthOfTheFlatBottomedHole },
			{ Fo, Resources.FeatureTypeOfThread },
			{ Ts, Resources.FeatureThreadSize },
			{ Dn, Resources.FeatureNominalDiameterOfThread },
			{ Lu, Resources.FeatureLengthOfUsableThread },
			{ Pi, Resources.FeaturePitchOrTpi },
			{ Ws, Resources.FeatureWidthOfSlot },
			{ Cs, Resources.FeatureCornerStyle },
			{ Rg, Resources.FeatureGroundRadius },
			{ Aw, Resources.FeatureAngleOfWall },
			{ Ls, Resources.FeatureLengthOfShoulder },
			{ Rm, Resources.FeatureMinimumRadiusInConcaveCorner },
			{ Sf, Resources.FeatureStockOnSurface },
			{ Wf, Resources.FeatureWidthOfPlanarSurface },
			{ Lf, Resources.FeatureLengthOfPlanarSurface },
			{ Df, Resources.FeatureDepthOfFace },
			{ Lc, Resources.FeatureLengthOfContouredSurface },
			{ Wi, Resources.FeatureSmallestWidthOfTheGap },
			{ Wo, Resources.FeatureWidthOfOpenArea },
			{ Dp, Resources.FeatureDepthOfPocket },
			{ Di, Resources.FeatureInnerDiameterOfProfile },
			{ Ar, Resources.FeatureAngleOfRisingFlank },
			{ Lp, Resources.FeatureLengthOfProfile },
			{ Rc, Resources.FeatureSmallestRadiusOfConcaveProfileBlend },
			{ Sr, Resources.FeatureStockInRadialDirection },
			{ Dg, Resources.FeatureDepthOfGroove },
			{ Do, Resources.FeatureMaximumDiameterOfTheAxialGroove },
			{ Af, Resources.FeatureAngleOfFallingFlank },
			{ Sa, Resources.FeatureStockInAxialDirection },
			{ Dc, Resources.FeatureDiameterOfGrooveFloorCylinder },
			{ Av, Resources.FeatureAngleOfSymetricVGroove },
		};
	}
}
