/*
 * Adapts an Esprit Ptop feature to the shared hole interface. The constructor rejects any other
 * graphic object type, and each property reads the cast Ptop object, converting radian angles to
 * degrees and passing lengths through the inherited rounding helpers.
 */
using System;
using System.Windows.Forms;
using EspritConstants;
using EspritFeatures;

namespace Esprit.MiviNor.Features
{
	public class PtopFeature : PtopOrHoleFeature
	{

		public PtopFeature(GraphicObject feature, bool isMetric) : base(feature, isMetric)
		{
			if (feature.GraphicObjectType != espGraphicObjectType.espFeaturePtop)
			{
				throw new ArgumentException(DRATEREX.MiviNorExtension.Properties.Resources.FeatureShouldBeEspHolesFeatureType);
			}
		}

		private FeaturePtop FeaturePtop => (FeaturePtop) Feature;

		public override string Name => FeaturePtop.Name;

		public override string LayerName => FeaturePtop.Layer.Name;

		public override bool Through => FeaturePtop.Through;

		/// <summary>
		/// Always false, so the base MachiningType never picks a threaded type for a Ptop.
		/// </summary>
		public override bool IsTapped => false;

		public override bool IsCounterBore => FeaturePtop.CounterBoreDiameter > 0 && FeaturePtop.CounterBoreDepth > 0;

		public override bool IsCounterSink => FeaturePtop.ChamferDiameter > FeaturePtop.Diameter;

		public override double Depth => AbsRound(FeaturePtop.Depth);

		public override double HoleDiameter => Round(FeaturePtop.Diameter);

		public override double HoleBottomAngle => Round(FeaturePtop.BottomAngle * 180 / Math.PI);

		public override double HoleCountersunkDiameter => Round(FeaturePtop.ChamferDiameter);

		/// <summary>
		/// Halves the converted angle: a chamfer angle of π/2 radians gives 90 degrees, then 45.
		/// </summary>
		public override double HoleCountersunkAngle => Round(FeaturePtop.ChamferAngle * 180 / Math.PI / 2);

		public override double HoleCounterBoreDiameter => Round(FeaturePtop.CounterBoreDiameter);

		public override double HoleCounterBoreDepth => Round(FeaturePtop.CounterBoreDepth);
	}
}
