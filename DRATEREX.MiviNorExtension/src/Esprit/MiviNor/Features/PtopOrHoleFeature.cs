/*
 * Declares the hole properties that the Ptop and hole adapters fill in, and derives a machining
 * feature type from them. Subclasses supply the flags and sizes, and MachiningType combines the
 * flags into one of the hole types.
 */
using System.ComponentModel;
using DRATEREX.LordeVel.MiviNorReader.Features;

namespace Esprit.MiviNor.Features
{
	[Category("Ptop or EspHole feature")]
	public abstract class PtopOrHoleFeature : EspritFeature
	{
		[Category("Ptop or EspHole feature")]
		public abstract bool Through { get; }
		[Category("Ptop or EspHole feature")]
		public abstract bool IsTapped { get; }
		[Category("Ptop or EspHole feature")]
		public abstract bool IsCounterBore { get; }
		[Category("Ptop or EspHole feature")]
		public abstract bool IsCounterSink { get; }
		[Category("Ptop or EspHole feature")]
		public abstract double HoleDiameter { get; }
		[Category("Ptop or EspHole feature")]
		public abstract double HoleBottomAngle { get; }
		[Category("Ptop or EspHole feature")]
		public abstract double HoleCountersunkDiameter { get; }
		[Category("Ptop or EspHole feature")]
		public abstract double HoleCountersunkAngle { get; }
		[Category("Ptop or EspHole feature")]
		public abstract double HoleCounterBoreDiameter { get; }
		[Category("Ptop or EspHole feature")]
		public abstract double HoleCounterBoreDepth { get; }
		[Category("Ptop or EspHole feature")]
		public override MachiningFeature.EnumFeatureType MachiningType
		{
			get
			{
				// A type reported by the base override check wins over every flag below.
				if (IsOverrideFeatureTypeFromName(Feature, out var overriddenType))
				{
					return overriddenType;
				}
				// The checks run in priority order: tapped, counterbore, countersink, plain. A
				// hole flagged both counterbored and countersunk is classed as counterbore, and
				// each branch then splits on Through into thru or blind.
				if (IsTapped)
				{
					if (Through)
					{
						return MachiningFeature.EnumFeatureType.Threaded_Thru_Hole;
					}
					return MachiningFeature.EnumFeatureType.Threaded_Blind_Hole;
				}

				if (IsCounterBore)
				{
					if (Through)
					{
						return MachiningFeature.EnumFeatureType.Counterbore_Thru_Hole;
					}
					return MachiningFeature.EnumFeatureType.Counterbore_Blind_Hole;
				}
				if (IsCounterSink)
				{
					if (Through)
					{
						return MachiningFeature.EnumFeatureType.Countersunk_Thru_Hole;
					}
					return MachiningFeature.EnumFeatureType.Countersunk_Blind_Hole;
				}

				// No special form flag is set, so only Through decides the type here.
				if (Through)
				{
					return MachiningFeature.EnumFeatureType.Simple_Thru_Hole;
				}
				return MachiningFeature.EnumFeatureType.Simple_Blind_Hole;
			}
		}


		protected PtopOrHoleFeature(GraphicObject feature, bool isMetric) : base(feature, isMetric)
		{
		}
	}
}
