/*
 * Adapts an Esprit holes feature to the shared hole interface by reading the first hole it
 * contains. The constructor checks the object type, then takes the first ComFeatureHole from
 * GetHoles and keeps it. Flag, size and thread properties read that stored hole, while Name and
 * LayerName read the feature itself.
 */
using System;
using System.Linq;
using DRATEREX.LordeVel.MiviNorReader.Features;
using EspritConstants;
using EspritFeatures;

namespace Esprit.MiviNor.TNG.Features
{
	public class EspritHoleFeature : Esprit.MiviNor.Features.PtopOrHoleFeature
	{
		/// <summary>
		/// First hole of the feature, set once in the constructor; later holes in the same feature
		/// are not read.
		/// </summary>
		private readonly ComFeatureHole _commonHoleFeature;

		public EspritHoleFeature(GraphicObject feature, bool isMetric) : base(feature, isMetric)
		{
			if (feature.GraphicObjectType != espGraphicObjectType.espHolesFeature)
			{
				throw new ArgumentException(DRATEREX.MiviNorExtension.Properties.Resources.FeatureShouldBeEspHolesFeatureType);
			}

			// Throws ArgumentException when the COM object is not a holes collection or holds no
			// hole, so the field is never null after construction.
			if (Feature.ComGraphicObject is ComFeatureHoles espHoleFeature)
			{
				var comFeatureHole = espHoleFeature.GetHoles().Cast<ComFeatureHole>().FirstOrDefault();
				_commonHoleFeature = comFeatureHole ?? throw new ArgumentException(DRATEREX.MiviNorExtension.Properties.Resources.FeatureShouldBeEspHolesFeatureType);
			}
			else
			{
				throw new ArgumentException(DRATEREX.MiviNorExtension.Properties.Resources.FeatureShouldBeEspHolesFeatureType);
			}
		}

		private HolesFeature HolesFeature => Feature as HolesFeature ?? throw new ArgumentException(DRATEREX.MiviNorExtension.Properties.Resources.FeatureShouldBeEspHolesFeatureType);

		public override string Name => HolesFeature.Name;

		public override string LayerName => HolesFeature.Layer.Name;

		public override bool Through => _commonHoleFeature.ThroughAll;

		public override bool IsTapped => _commonHoleFeature.Type == espFeatureHoleType.espFeatureTappedHole || _commonHoleFeature.Type == espFeatureHoleType.espFeatureThreadedHole;

		public override bool IsCounterBore => _commonHoleFeature.Type == espFeatureHoleType.espFeatureSpotface;

		public override bool IsCounterSink => _commonHoleFeature.Type == espFeatureHoleType.espFeatureCountersunkHole;

		public override double Depth => AbsRound(_commonHoleFeature.HoleDepth);

		public override double HoleDiameter => Round(_commonHoleFeature.HoleDiameter);

		public override double HoleBottomAngle => Round(_commonHoleFeature.BottomAngleDeg);

		public override double HoleCountersunkDiameter => Round(_commonHoleFeature.ChamferDiameter);

		public override double HoleCountersunkAngle => Round(_commonHoleFeature.ChamferAngleDeg);

		public override double HoleCounterBoreDiameter => Round(_commonHoleFeature.BoreDiameter);

		public override double HoleCounterBoreDepth => Round(_commonHoleFeature.BoreDepth);

		/// <summary>
		/// Normal holes map straight to circular interpolation, skipping the base chain including
		/// its override check; other hole types use the base result.
		/// </summary>
		public override MachiningFeature.EnumFeatureType MachiningType => _commonHoleFeature.Type == espFeatureHoleType.espFeatureNormalHole ? MachiningFeature.EnumFeatureType.Hole_Circular_Interpolation : base.MachiningType;

		public virtual double ThreadDepth => Round(_commonHoleFeature.ThreadDepth);

		public virtual double ThreadDiameter => Round(_commonHoleFeature.ThreadDiameter);

		public virtual double ThreadPitch => Round(_commonHoleFeature.ThreadPitch);

		/// <summary>
		/// Threads per inch as the reciprocal of the pitch: a pitch of 0.05 gives 20. A zero pitch
		/// makes the double division yield infinity before Round.
		/// </summary>
		public virtual double Tpi => Round(1/_commonHoleFeature.ThreadPitch);
	}
}
