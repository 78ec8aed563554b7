/*
 * Maps an object's type to the EspritFeature subclass that wraps it. Point-to-point, hole and
 * turning features get their own classes, and every other type, including chains and sets, gets
 * the base class.
 */
using EspritConstants;
using EspritFeatures;
using Esprit.MiviNor.TNG.Features;

namespace Esprit.MiviNor.Features
{
	public static class FeatureFactory
	{
		public static EspritFeature CreateFeature(GraphicObject feature, bool isMetric)
		{
			switch (feature.GraphicObjectType)
			{
				case espGraphicObjectType.espFeaturePtop:
					return new PtopFeature(feature, isMetric);
				case espGraphicObjectType.espHolesFeature:
					return new EspritHoleFeature(feature, isMetric);
				case espGraphicObjectType.espTurningFeatureChain:
					return new TurningFeature(feature, isMetric);
				default:
					return new EspritFeature(feature, isMetric);
			}
		}
	}
}
