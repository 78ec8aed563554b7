/*
 * Converts a list of ESPRIT machining features into one indented JSON document and writes it to a
 * file. Export walks the list in order and hands each feature to MapToJsonFeature. That method
 * picks a builder from the feature's MachiningType and returns null for any type it has no case
 * for, and Export drops those nulls. Each builder copies geometry from the source feature into a
 * JSON object, stamps an ExternalId built from GraphicObjectType and Key, and sets units through
 * GetUnits. Milling shapes other than holes and contours also get a corner style through
 * GetCornerStyle. The class has no fields, so each Export call builds and writes its own result
 * independently.
 */
using Esprit.MiviNor;
using DRATEREX.LordeVel.MiviNorReader;
using Esprit.MiviNor.Features;
using Esprit.MiviNor.TNG.Features;
using Newtonsoft.Json;
using DRATEREX.LordeVel.MiviNorReader.Features.Json;
using static DRATEREX.LordeVel.MiviNorReader.Features.MachiningFeature;
using System.Collections.Generic;
using System.IO;
using EspritConstants;

namespace DRATEREX.MiviNorExtension.Features
{
    public class JsonCloudExporter : ICloudExporter
    {
        /// <summary>
        /// A null features list makes the foreach throw NullReferenceException. An empty list still
        /// produces and writes a document, with nothing added to Features. Output order follows
        /// input order, minus skipped features.
        /// </summary>
        public void Export(List<EspritFeature> features, Job job, string filename) 
        {
            JsonJobExport jobExport = new JsonJobExport();

            foreach(EspritFeature espritFeature in features)
            {
                // Returns null for any MachiningType the switch does not handle, so the result
                // must be checked before use.
                JsonFeatureBase jsonFeatureBase = MapToJsonFeature(espritFeature);

                // Unsupported feature types are skipped silently rather than reported. A list of
                // five features where two have unmapped types yields a document with three
                // entries.
                if (jsonFeatureBase != null)
                {
                    jobExport.Features.Add(jsonFeatureBase);
                }
            }

            // Newtonsoft includes null-valued properties by default, so the many explicit nulls
            // set by the builders appear as JSON nulls unless the DTO types override that
            // handling.
            string json = JsonConvert.SerializeObject(jobExport, Formatting.Indented);
            // WriteAllText creates the file or overwrites an existing one. IO failures propagate
            // to the caller. Because serialization happens first, a serialization error leaves any
            // existing file untouched.
            File.WriteAllText(filename, json);
        }

        private JsonFeatureBase MapToJsonFeature(EspritFeature feature)
        {
            // Several enum values share one builder through stacked case labels, and each enum
            // value reaches exactly one builder. The choice depends only on MachiningType, not on
            // the runtime class of the object.
            switch (feature.MachiningType)
            {
                // Closed and open general pockets both use the rectangular builder and differ only
                // in the JsonTypeOfPocket passed: Rectangular versus RectangularThroughPocket.
                case EnumFeatureType.General_Closed_Pocket:
                    return CreateJsonRectangularPocket_Stationary(feature, JsonTypeOfPocket.Rectangular);
                case EnumFeatureType.General_Open_Pocket:
                    return CreateJsonRectangularPocket_Stationary(feature, JsonTypeOfPocket.RectangularThroughPocket);
                case EnumFeatureType.Cylindrical_Pocket:
                    return CreateJsonCircularPocket_Stationary(feature);
                case EnumFeatureType.Straight_Shoulder:
                case EnumFeatureType.Contoured_Shoulder:
                    return CreateJsonShoulder_Stationary(feature);
                case EnumFeatureType.Convex_Contour_Surface:
                case EnumFeatureType.General_Contour_Surface:
                    return CreateJsonContour_Stationary(feature);
                case EnumFeatureType.Straight_Slot:
                    return CreateJsonRectangularSlot_Stationary(feature);
                // Curve_Slot goes to the contour builder shared with the contour surfaces, not to
                // the rectangular slot builder used for Straight_Slot.
                case EnumFeatureType.Curve_Slot:
                    return CreateJsonContour_Stationary(feature);
                case EnumFeatureType.Planar_Surface:
                    return CreateJsonFace_Stationary(feature);
                // The hole cases below cast with a hard cast. If an object reports one of these
                // MachiningType values but is not a PtopOrHoleFeature, the cast throws
                // InvalidCastException and aborts the whole Export.
                case EnumFeatureType.Simple_Blind_Hole:
                case EnumFeatureType.Simple_Thru_Hole:
                case EnumFeatureType.Countersunk_Blind_Hole:
                case EnumFeatureType.Countersunk_Thru_Hole:
                    return CreateJsonCircularHole_Stationary((PtopOrHoleFeature)feature, JsonTypeOfHole.Straight);
                // Only circularly interpolated holes and counterbored holes are tagged Offset.
                // Simple, countersunk and threaded holes are tagged Straight.
                case EnumFeatureType.Hole_Circular_Interpolation:
                    return CreateJsonCircularHole_Stationary((PtopOrHoleFeature)feature, JsonTypeOfHole.Offset);
                case EnumFeatureType.Counterbore_Blind_Hole:
                case EnumFeatureType.Counterbore_Thru_Hole:
                    return CreateJsonCounterboreHole_Stationary((PtopOrHoleFeature)feature, JsonTypeOfHole.Offset);
                case EnumFeatureType.Threaded_Blind_Hole:
                case EnumFeatureType.Threaded_Thru_Hole:
                    return CreateJsonInternalThread_Stationary((PtopOrHoleFeature)feature, JsonTypeOfHole.Straight);
                // From here on the cases cast to TurningFeature, with the same
                // InvalidCastException risk if the runtime type does not match.
                case EnumFeatureType.ID_Taper_Profile:
                    return CreateJsonInternalCylSurface_Rotating((TurningFeature)feature);
                case EnumFeatureType.OD_Simple_Cylindrical_Surface:
                case EnumFeatureType.OD_Cylindrical_Surface_with_Shoulder:
                case EnumFeatureType.OD_Simple_Cylinder:
                case EnumFeatureType.OD_General_Profile:
                case EnumFeatureType.OD_Increasing_Profile:
                    return CreateJsonExternalCylSurface_Rotating((TurningFeature)feature);
                case EnumFeatureType.OD_Planar_Face_From_Solid:
                case EnumFeatureType.OD_Planar_Face_From_Tube:
                    return CreateJsonExternalFace_Rotating((TurningFeature)feature);
                case EnumFeatureType.OD_Rectangular_Groove:
                case EnumFeatureType.OD_VGroove:
                    return CreateJsonExternalRadialGroove_Rotating((TurningFeature)feature);
                case EnumFeatureType.OD_Rectangular_Face_Groove:
                    return CreateJsonExternalAxialGroove_Rotating((TurningFeature)feature);
                case EnumFeatureType.ID_Rectangular_Groove:
                    return CreateJsonInternalRadialGroove_Rotating((TurningFeature)feature);
                // Any unlisted type, including every other ID turning type, yields null and is
                // dropped by Export.
                default:
                    return null;
            }
        }

        private JsonFace_Stationary CreateJsonFace_Stationary(EspritFeature feature) 
        {
            // Only Name and Depth go through the constructor; the planar size is assigned
            // afterwards.
            JsonFace_Stationary jsonFeature = new JsonFace_Stationary(feature.Name, feature.Depth);

            // String interpolation calls ToString on both parts. If GraphicObjectType prints as T
            // and Key is 17, the id becomes "T_17". Every builder uses the same pattern, so ids
            // stay consistent across feature kinds.
            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.Length = feature.Length;
            jsonFeature.Width = feature.Width;
            // These are set to null explicitly, so they are written as JSON nulls rather than any
            // value a constructor might have set.
            jsonFeature.Notes = null;
            jsonFeature.SurfaceFinish = null;
            jsonFeature.FinishWithIndex = null;

            return jsonFeature;
        }

        private JsonShoulder_Stationary CreateJsonShoulder_Stationary(EspritFeature feature) {
            // Arguments are positional: Name, BottomFilletRadius, Width, BottomChamferLength,
            // Depth. Reordering them would silently swap values of the same numeric type.
            JsonShoulder_Stationary jsonFeature = new JsonShoulder_Stationary(
                feature.Name,
                feature.BottomFilletRadius,
                feature.Width, 
                feature.BottomChamferLength, 
                feature.Depth
                );

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            // BlendType is translated to round, chamfer or square. Any blend type other than round
            // or chamfer becomes Square.
            jsonFeature.FeatureCornerStyle = GetCornerStyle(feature.BlendType);
            jsonFeature.ShoulderCornerRadius_Lrng = null;
            jsonFeature.ShoulderCornerRadius_Urng = null;
            jsonFeature.Notes = null;
            jsonFeature.Length = feature.Length;
            // SmallestRadius from the feature is reported as the minimum curve radius of the
            // shoulder path.
            jsonFeature.MinCurveRadius = feature.SmallestRadius;
            jsonFeature.SurfaceFinish = null;
            jsonFeature.FinishWithIndex = null;

            return jsonFeature;
        }

        private JsonContour_Stationary CreateJsonContour_Stationary(EspritFeature feature)
        {
            // Only Name and Depth come from the feature. The third constructor argument is a
            // literal 0, whatever the feature holds.
            JsonContour_Stationary jsonFeature = new JsonContour_Stationary(feature.Name, feature.Depth, 0);

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.Notes = null;
            jsonFeature.Length = feature.Length;
            jsonFeature.MinCurveRadius = feature.SmallestRadius;

            return jsonFeature;
        }

        private JsonCircularPocket_Stationary CreateJsonCircularPocket_Stationary(EspritFeature feature)
        {
            // Positional arguments are Name, SmallestRadius, BottomChamferLength, a literal 0,
            // Width and Depth.
            JsonCircularPocket_Stationary jsonFeature = new JsonCircularPocket_Stationary(feature.Name, feature.SmallestRadius, feature.BottomChamferLength, 0, feature.Width, feature.Depth);

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.FeatureCornerStyle = GetCornerStyle(feature.BlendType);
            jsonFeature.TypeOfPocket = JsonTypeOfPocket.Rectangular;
            jsonFeature.ShoulderCornerRadius_Lrng = null;
            jsonFeature.ShoulderCornerRadius_Urng = null;
            jsonFeature.Notes = null;

            return jsonFeature;
        }

        private JsonRectangularPocket_Stationary CreateJsonRectangularPocket_Stationary(EspritFeature feature, JsonTypeOfPocket typeOfPocket) {

            // The same SmallestRadius value is passed to two constructor parameters, and a literal
            // 0 sits before Depth.
            JsonRectangularPocket_Stationary jsonFeature = new JsonRectangularPocket_Stationary(
                feature.Name, 
                feature.SmallestRadius, 
                feature.SmallestRadius, 
                feature.BottomChamferLength, 
                0, 
                feature.Depth
                );

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.FeatureCornerStyle = GetCornerStyle(feature.BlendType);
            // Set from the caller's argument: Rectangular for closed pockets,
            // RectangularThroughPocket for open ones.
            jsonFeature.TypeOfPocket = typeOfPocket;
            jsonFeature.ShoulderCornerRadius_Lrng = null;
            jsonFeature.ShoulderCornerRadius_Urng = null;
            jsonFeature.Notes = null;
            jsonFeature.Length = feature.Length;
            jsonFeature.Width = feature.Width;

            return jsonFeature;
        }

        private JsonRectangularSlot_Stationary CreateJsonRectangularSlot_Stationary(EspritFeature feature) {
            // SmallestRadius feeds both the constructor and MinCurveRadius below, so the two
            // values in the output are always equal.
            JsonRectangularSlot_Stationary jsonFeature = new JsonRectangularSlot_Stationary(
                feature.Name,
                feature.SmallestRadius,
                feature.Width, 
                feature.BottomChamferLength, 
                feature.Depth);

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.FeatureCornerStyle = GetCornerStyle(feature.BlendType);
            jsonFeature.ShoulderCornerRadius_Lrng = null;
            jsonFeature.ShoulderCornerRadius_Urng = null;
            jsonFeature.MinCurveRadius = feature.SmallestRadius;
            jsonFeature.TypeOfSlot = JsonTypeOfSlot.Rectangular;
            jsonFeature.Notes = null;
            jsonFeature.Length = feature.Length;

            return jsonFeature;
        }

        private JsonCircularHole_Stationary CreateJsonCircularHole_Stationary(PtopOrHoleFeature feature, JsonTypeOfHole typeOfHole) 
        {
            // Only Name, Depth and HoleDiameter carry data. Every other optional hole attribute
            // below is written as null.
            JsonCircularHole_Stationary jsonFeature = new JsonCircularHole_Stationary(
                feature.Name,
                feature.Depth,
                feature.HoleDiameter);

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            // Comes from the switch: Straight for simple and countersunk holes, Offset for
            // circular interpolation.
            jsonFeature.TypeOfHole = typeOfHole;
            jsonFeature.HoleDiameter_Lrng = null;
            jsonFeature.HoleDiameter_Urng = null;
            jsonFeature.Notes = null;
            jsonFeature.EntryAngle = null;
            jsonFeature.PreHoleDiameter = null;
            jsonFeature.PointAngle = null;
            jsonFeature.PointAngle_Lrng = null;
            jsonFeature.PointAngle_Urng = null;

            return jsonFeature;
        }

        private JsonCounterboreHole_Stationary CreateJsonCounterboreHole_Stationary(PtopOrHoleFeature feature, JsonTypeOfHole typeOfHole) {
            // Argument order is counterbore depth, counterbore diameter, hole depth, hole
            // diameter, then two literal zeros. Bore and hole values have the same type, so
            // swapping them would not fail to compile.
            JsonCounterboreHole_Stationary jsonFeature = new JsonCounterboreHole_Stationary(
                feature.Name, 
                feature.HoleCounterBoreDepth, 
                feature.HoleCounterBoreDiameter, 
                feature.Depth, 
                feature.HoleDiameter, 
                0, 
                0
                );

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.TypeOfHole = typeOfHole;
            jsonFeature.BoreDiameter_Lrng = null;
            jsonFeature.BoreDiameter_Urng = null;
            jsonFeature.HoleDiameter_Lrng = null;
            jsonFeature.HoleDiameter_Urng = null;
            jsonFeature.ShoulderCornerWidth = null;
            jsonFeature.Notes = null;
            jsonFeature.ShoulderCornerRadius_Lrng = null;
            jsonFeature.ShoulderCornerRadius_Urng = null;
            // The corner style is null here, whereas the pocket, slot and shoulder builders derive
            // it from BlendType.
            jsonFeature.FeatureCornerStyle = null;
            jsonFeature.EntryAngle = null;
            jsonFeature.PointAngle = null;
            jsonFeature.PointAngle_Lrng = null;
            jsonFeature.PointAngle_Urng = null;

            return jsonFeature;
        }

        private JsonInternalThread_Stationary CreateJsonInternalThread_Stationary(PtopOrHoleFeature feature, JsonTypeOfHole typeOfHole) 
        {
            // The as cast yields null when the feature is a PtopOrHoleFeature but not an
            // EspritHoleFeature, and each thread value below then falls back.
            EspritHoleFeature hole = feature as EspritHoleFeature;

            // Without an EspritHoleFeature, diameter falls back to HoleDiameter, pitch to 0 and
            // depth to Depth. Standard Metric and hand Right are fixed, so an inch feature still
            // reports a Metric thread standard.
            JsonInternalThread_Stationary jsonFeature = new JsonInternalThread_Stationary(
                feature.Name, 
                JsonThreadStandard.Metric,
                hole != null ? hole.ThreadDiameter : feature.HoleDiameter,
                hole != null ? hole.ThreadPitch : 0,
                hole != null ? hole.ThreadDepth : feature.Depth,
                JsonThreadHand.Right);

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.TypeOfHole = typeOfHole;
            jsonFeature.Notes = null;
            jsonFeature.ThreadClearance = null;

            return jsonFeature;
        }

        private JsonInternalCylSurface_Rotating CreateJsonInternalCylSurface_Rotating(TurningFeature feature)
        {
            // Name and InnerDiameter go to the constructor, followed by a literal 0. The length is
            // taken from ProfileLength.
            JsonInternalCylSurface_Rotating jsonFeature = new JsonInternalCylSurface_Rotating(
                feature.Name,
                feature.InnerDiameter, 
                0);

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.Length = feature.ProfileLength;

            return jsonFeature;
        }

        private JsonExternalCylSurface_Rotating CreateJsonExternalCylSurface_Rotating(TurningFeature feature)
        {
            // RadialStock is the second constructor argument, and MaximumDiameter below becomes
            // EndDiameter.
            JsonExternalCylSurface_Rotating jsonFeature = new JsonExternalCylSurface_Rotating(
                feature.Name, 
                feature.RadialStock);

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.EndDiameter = feature.MaximumDiameter;
            jsonFeature.Length = feature.ProfileLength;

            return jsonFeature;
        }

        private JsonExternalFace_Rotating CreateJsonExternalFace_Rotating(TurningFeature feature) 
        {
            // The constructor gets a literal 0. MaximumDiameter becomes StartDiameter, and
            // EndDiameter is written as null.
            JsonExternalFace_Rotating jsonFeature = new JsonExternalFace_Rotating(feature.Name, 0);

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.EndDiameter = default (double?);
            jsonFeature.StartDiameter = feature.MaximumDiameter;

            return jsonFeature;
        }

        private JsonExternalRadialGroove_Rotating CreateJsonExternalRadialGroove_Rotating(TurningFeature feature) 
        {
            // All three groove builders pass MaximumDepth, ProfileLength and SmallestRadius first,
            // in that order. Only this external radial groove also sets StartDiameter, from
            // MaximumDiameter.
            JsonExternalRadialGroove_Rotating jsonFeature = new JsonExternalRadialGroove_Rotating(
                feature.Name, 
                feature.MaximumDepth, 
                feature.ProfileLength, 
                feature.SmallestRadius);

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.GrooveCornerRadius_Lrng = null;
            jsonFeature.GrooveCornerRadius_Urng = null;
            jsonFeature.StartDiameter = feature.MaximumDiameter;

            return jsonFeature;
        }

        private JsonExternalAxialGroove_Rotating CreateJsonExternalAxialGroove_Rotating(TurningFeature feature)
        {
            // The axial groove adds MinimumDiameter as a fifth constructor argument.
            JsonExternalAxialGroove_Rotating jsonFeature = new JsonExternalAxialGroove_Rotating(
                feature.Name,
                feature.MaximumDepth, 
                feature.ProfileLength, 
                feature.SmallestRadius,
                feature.MinimumDiameter);

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.GrooveCornerRadius_Lrng = null;
            jsonFeature.GrooveCornerRadius_Urng = null;

            return jsonFeature;
        }

        private JsonInternalRadialGroove_Rotating CreateJsonInternalRadialGroove_Rotating(TurningFeature feature)
        {
            // A literal 0 precedes MinimumDiameter here, so the internal groove constructor takes
            // six arguments against five for the axial one.
            JsonInternalRadialGroove_Rotating jsonFeature = new JsonInternalRadialGroove_Rotating(
                feature.Name, 
                feature.MaximumDepth,
                feature.ProfileLength,
                feature.SmallestRadius,
                0, 
                feature.MinimumDiameter);

            jsonFeature.ExternalId = $"{feature.GraphicObjectType}_{feature.Key}";
            jsonFeature.Units = GetUnits(feature);
            jsonFeature.GrooveCornerRadius_Lrng = null;
            jsonFeature.GrooveCornerRadius_Urng = null;

            return jsonFeature;
        }

        /// <summary>
        /// Round blends map to Radius and chamfer blends to Edgebreak. Every other blend value,
        /// including any added to the enum later, falls through to Square.
        /// </summary>
        private JsonCornerStyle GetCornerStyle(espFeatureMillBlendType blendType) {
            if (blendType == espFeatureMillBlendType.espFeatureMillBlendRound)
                return JsonCornerStyle.Radius;
            if (blendType == espFeatureMillBlendType.espFeatureMillBlendChamfer)
                return JsonCornerStyle.Edgebreak;
            return JsonCornerStyle.Square;
        }

        private JsonUnits GetUnits(EspritFeature feature)
        {
            // IsMetric is the only input: true gives Metric and false gives Inch, with no third
            // outcome.
            return feature.IsMetric ? JsonUnits.Metric : JsonUnits.Inch;
        }
    }
}
