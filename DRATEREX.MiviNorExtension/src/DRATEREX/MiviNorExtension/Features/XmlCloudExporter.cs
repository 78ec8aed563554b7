/*
 * Converts a list of Esprit machining features into cloud feature records and writes them to a
 * job's XML file. Export walks the list and GetCloudFeature switches on each feature's machining
 * type to pick one Create method; types with no case give null and are left out. Each Create
 * method builds a MachiningFeature: it first sets the shared identity and unit fields, then adds
 * parameters with short codes read from the Esprit feature. Threaded holes also snap their
 * diameter and pitch to the nearest entry of the metric or inch tables at the end of the class,
 * and log a warning when a substitute value is exported. The document's system unit is read each
 * time a feature is built, and it decides the unit label and the defaults chosen by InchOrMetric.
 */
using Esprit;
using Esprit.MiviNor;
using Esprit.MiviNor.Features;
using Esprit.MiviNor.TNG.Features;
using EspritConstants;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRATEREX.LordeVel.Errors;
using DRATEREX.LordeVel.MiviNorReader.Features;
using DRATEREX.LordeVel.Utilities;

namespace DRATEREX.MiviNorExtension.Features
{
    /// <summary>
    /// Holds only the two injected services; the static thread tables are read and never changed
    /// here, so each Export call depends only on its arguments and the document's current unit
    /// setting.
    /// </summary>
    public class XmlCloudExporter : ICloudExporter
    {
        /// <summary>
        /// Queried for SystemUnit every time a feature is built, so the unit label and any
        /// unit-dependent default follow the document's setting at export time rather than at
        /// construction.
        /// </summary>
        private readonly IDualDocument _espritDocument;
        /// <summary>
        /// Receives warnings when a threaded hole has a zero thread diameter or zero pitch and a
        /// substitute value is exported; export carries on after each warning.
        /// </summary>
        private readonly IErrorLogger _errorLogger;

        /// <summary>
        /// Both dependencies are stored as given with no checks, so a missing document only shows
        /// up once a feature is actually built.
        /// </summary>
        public XmlCloudExporter(IDualDocument espritDocument, IErrorLogger errorLogger)
        {
            _espritDocument = espritDocument;
            _errorLogger = errorLogger;
        }

        /// <summary>
        /// Features are converted in list order and each non-null result is appended to the job;
        /// the file is written once, after the loop. An exception for any single feature, such as
        /// an invalid cast in GetCloudFeature, leaves the loop before WriteToXML, so nothing is
        /// written for that call. An empty list still reaches WriteToXML with whatever the job
        /// already held.
        /// </summary>
        public void Export(List<EspritFeature> features, DRATEREX.LordeVel.MiviNorReader.Job job, string filename)
        {
            foreach (Esprit.MiviNor.EspritFeature feature in features)
            {
                MachiningFeature cloudFeature = GetCloudFeature(feature);

                // Null is the signal for a machining type with no mapping; such features are
                // dropped without any log entry.
                if (cloudFeature != null)
                {
                    job.AddMachiningFeature(cloudFeature);
                }
            }

            // Called only after every feature has been added, so the file reflects the complete
            // list.
            job.WriteToXML(filename);
        }

        /// <summary>
        /// Chooses a builder from the feature's MachiningType. Hole cases cast to PtopOrHoleFeature
        /// and turning cases to TurningFeature, so a feature that reports one of those types but is
        /// of another class throws InvalidCastException here. The original type is passed on, which
        /// lets cases that share a builder keep their own FeatureId.
        /// </summary>
        private MachiningFeature GetCloudFeature(EspritFeature feature)
        {
            MachiningFeature.EnumFeatureType type = feature.MachiningType;
            switch (type)
            {
                case MachiningFeature.EnumFeatureType.General_Closed_Pocket:
                    return CreateGeneralClosedPocketFeature(feature, type);

                case MachiningFeature.EnumFeatureType.General_Open_Pocket:
                    return CreateGeneralOpenPocketFeature(feature, type);

                case MachiningFeature.EnumFeatureType.Cylindrical_Pocket:
                    return CreateCylindricalPocketFeature(feature, type); 

                case MachiningFeature.EnumFeatureType.Straight_Shoulder:
                    return CreateStraightShoulderFeature(feature, type);

                case MachiningFeature.EnumFeatureType.Contoured_Shoulder:
                    return CreateContouredShoulderFeature(feature, type);

                case MachiningFeature.EnumFeatureType.Straight_Slot:
                    return CreateStraightSlotFeature(feature, type);

                case MachiningFeature.EnumFeatureType.Curve_Slot:
                    return CreateCurveSlotFeature(feature, type);

                case MachiningFeature.EnumFeatureType.Convex_Contour_Surface:
                    return CreateConvexContourSurfaceFeature(feature, type);

                case MachiningFeature.EnumFeatureType.General_Contour_Surface:
                    return CreateGeneralContourSurfaceFeature(feature, type);

                case MachiningFeature.EnumFeatureType.Planar_Surface:
                    return CreatePlanarSurfaceFeature(feature, type);

                // Hole_Circular_Interpolation gets exactly the blind-hole parameter set, but its
                // FeatureId stays Hole_Circular_Interpolation because the type is forwarded
                // unchanged.
                case MachiningFeature.EnumFeatureType.Simple_Blind_Hole:
                case MachiningFeature.EnumFeatureType.Hole_Circular_Interpolation:
                    return CreateSimpleBlindHole((PtopOrHoleFeature)feature, type);

                case MachiningFeature.EnumFeatureType.Simple_Thru_Hole:
                    return CreateSimpleThruHole((PtopOrHoleFeature)feature, type);

                case MachiningFeature.EnumFeatureType.Countersunk_Blind_Hole:
                    return CreateCountersunkBlindHole((PtopOrHoleFeature)feature, type);

                case MachiningFeature.EnumFeatureType.Countersunk_Thru_Hole:
                    return CreateCountersunkThruHole((PtopOrHoleFeature)feature, type);

                case MachiningFeature.EnumFeatureType.Counterbore_Blind_Hole:
                    return CreateCounterboreBlindHole((PtopOrHoleFeature)feature, type);

                case MachiningFeature.EnumFeatureType.Counterbore_Thru_Hole:
                    return CreateCounterboreThruHole((PtopOrHoleFeature)feature, type);

                // Blind and through threaded holes share one builder, which switches on the type
                // again to build the same parameter set for both.
                case MachiningFeature.EnumFeatureType.Threaded_Blind_Hole:
                    return CreateThreadedHole((PtopOrHoleFeature)feature, type);

                case MachiningFeature.EnumFeatureType.Threaded_Thru_Hole:
                    return CreateThreadedHole((PtopOrHoleFeature)feature, type);

                case MachiningFeature.EnumFeatureType.ID_Taper_Profile:
                    return CreateTurningInnerTaperProfile((TurningFeature)feature, type);

                // Both outer profile types share a builder; OD_General_Profile gets extra
                // parameters there that OD_Increasing_Profile does not.
                case MachiningFeature.EnumFeatureType.OD_Increasing_Profile:
                case MachiningFeature.EnumFeatureType.OD_General_Profile:
                    return CreateTurningOuterProfile((TurningFeature)feature, type);

                case MachiningFeature.EnumFeatureType.OD_Cylindrical_Surface_with_Shoulder:
                case MachiningFeature.EnumFeatureType.OD_Simple_Cylindrical_Surface:
                    return CreateTurningCylindricalSurface((TurningFeature)feature, type);

                case MachiningFeature.EnumFeatureType.OD_Simple_Cylinder:
                    return CreateTurningCylinder((TurningFeature)feature, type);
 
                case MachiningFeature.EnumFeatureType.OD_Planar_Face_From_Solid:
                case MachiningFeature.EnumFeatureType.OD_Planar_Face_From_Tube:
                    return CreateTurningOuterPlanarSurface((TurningFeature)feature, type);

                case MachiningFeature.EnumFeatureType.OD_VGroove://Profile 
                case MachiningFeature.EnumFeatureType.OD_Rectangular_Groove://Profile 
                    return CreateTurningOuterGroove((TurningFeature)feature, type);

                case MachiningFeature.EnumFeatureType.OD_Rectangular_Face_Groove:
                    return CreateTurningOuterFaceGroove((TurningFeature)feature, type);

                case MachiningFeature.EnumFeatureType.ID_Rectangular_Groove:
                    return CreateTurningInnerGroove((TurningFeature)feature, type);

                // Every other machining type, milling or turning, returns null and is skipped by
                // Export.
                default:
                    return null;
            }
        }

        private static void SetCommonHolesProperties(MachiningFeature inMachiningFeature, EspritFeature feature)
        {
        }

        /// <summary>
        /// Writes hole diameter Dh, depth Lh, bottom shape Hb and the raw bottom angle At. Hb uses
        /// exact double comparison: 180.0 gives "Flat", 0.0 gives "None", and anything else, for
        /// example 118 or 179.9999, gives "Conical". At is written in all three cases, so a flat
        /// bottom still exports At = 180.
        /// </summary>
        private MachiningFeature CreateSimpleBlindHole(PtopOrHoleFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, type, feature);
            SetCommonHolesProperties(machiningFeature, feature);
            FeatureParameter.AddParameter(machiningFeature, "Dh", feature.HoleDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Lh", feature.Depth);

            // 20251110 Updated with new brochure-naming
            if (feature.HoleBottomAngle == 180.0)
            {
                FeatureParameter.AddParameter(machiningFeature, "Hb", "Flat");
            }
            else if (feature.HoleBottomAngle == 0.0)
            {
                FeatureParameter.AddParameter(machiningFeature, "Hb", "None");
            }
            else
            {
                FeatureParameter.AddParameter(machiningFeature, "Hb", "Conical");
            }

            FeatureParameter.AddParameter(machiningFeature, "At", feature.HoleBottomAngle);
            
            return machiningFeature;
        }

        /// <summary>
        /// Writes only diameter Dh and depth Lh; unlike the blind variant, no bottom shape Hb or
        /// angle At is added.
        /// </summary>
        private MachiningFeature CreateSimpleThruHole(PtopOrHoleFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, type, feature);
            SetCommonHolesProperties(machiningFeature, feature);

            // 20251106 Removed Thread Depth for SimpleThroughHole
            FeatureParameter.AddParameter(machiningFeature, "Dh", feature.HoleDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Lh", feature.Depth);

            return machiningFeature;
        }

        /// <summary>
        /// Extends the blind-hole parameters with countersink diameter Ds and angle As; the bottom
        /// is classified into Hb with the same exact 180/0/other rule as the simple blind hole.
        /// </summary>
        private MachiningFeature CreateCountersunkBlindHole(PtopOrHoleFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, type, feature);
            SetCommonHolesProperties(machiningFeature, feature);

            FeatureParameter.AddParameter(machiningFeature, "Dh", feature.HoleDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Lh", feature.Depth);
            FeatureParameter.AddParameter(machiningFeature, "Ds", feature.HoleCountersunkDiameter);
            FeatureParameter.AddParameter(machiningFeature, "As", feature.HoleCountersunkAngle);

            // 20251110 Updated with new brochure-naming
            if (feature.HoleBottomAngle == 180.0)
            {
                FeatureParameter.AddParameter(machiningFeature, "Hb", "Flat");
            }
            else if (feature.HoleBottomAngle == 0.0)
            {
                FeatureParameter.AddParameter(machiningFeature, "Hb", "None");
            }
            else
            {
                FeatureParameter.AddParameter(machiningFeature, "Hb", "Conical");
            }

            FeatureParameter.AddParameter(machiningFeature, "At", feature.HoleBottomAngle);
           
            return machiningFeature;
        }

        /// <summary>
        /// Same countersink parameters as the blind variant, without any bottom shape or bottom
        /// angle.
        /// </summary>
        private MachiningFeature CreateCountersunkThruHole(PtopOrHoleFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, type, feature);
            SetCommonHolesProperties(machiningFeature, feature);

            FeatureParameter.AddParameter(machiningFeature, "Dh", feature.HoleDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Lh", feature.Depth);
            FeatureParameter.AddParameter(machiningFeature, "Ds", feature.HoleCountersunkDiameter);
            FeatureParameter.AddParameter(machiningFeature, "As", feature.HoleCountersunkAngle);

            return machiningFeature;
        }

        /// <summary>
        /// Adds counterbore diameter Db and counterbore depth Lb to diameter and depth, then
        /// classifies the bottom by the same 180/0/other rule used for blind holes.
        /// </summary>
        private MachiningFeature CreateCounterboreBlindHole(PtopOrHoleFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, type, feature);
            SetCommonHolesProperties(machiningFeature, feature);

            FeatureParameter.AddParameter(machiningFeature, "Dh", feature.HoleDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Lh", feature.Depth);
            FeatureParameter.AddParameter(machiningFeature, "Db", feature.HoleCounterBoreDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Lb", feature.HoleCounterBoreDepth);

            // 20251110 Updated with new brochure-naming
            if (feature.HoleBottomAngle == 180.0)
            {
                FeatureParameter.AddParameter(machiningFeature, "Hb", "Flat");
            }
            else if (feature.HoleBottomAngle == 0.0)
            {
                FeatureParameter.AddParameter(machiningFeature, "Hb", "None");
            }
            else
            {
                FeatureParameter.AddParameter(machiningFeature, "Hb", "Conical");
            }

            FeatureParameter.AddParameter(machiningFeature, "At", feature.HoleBottomAngle);
            
            return machiningFeature;
        }

        /// <summary>
        /// Counterbore parameters without bottom information, matching the through-hole pattern of
        /// the other hole builders.
        /// </summary>
        private MachiningFeature CreateCounterboreThruHole(PtopOrHoleFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, type, feature);
            SetCommonHolesProperties(machiningFeature, feature);

            FeatureParameter.AddParameter(machiningFeature, "Dh", feature.HoleDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Lh", feature.Depth);
            FeatureParameter.AddParameter(machiningFeature, "Db", feature.HoleCounterBoreDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Lb", feature.HoleCounterBoreDepth);

            return machiningFeature;
        }

        /// <summary>
        /// Builds a threaded hole with depth Lh, thread form Fo ("M" or "UN"), standard size Ts,
        /// nominal diameter Dn, thread depth Lu and pitch Pi stored as a string. The feature's own
        /// IsMetric flag picks the metric or inch path, not the document unit. Any type other than
        /// the two threaded ones reaches the ArgumentException after the switch.
        /// </summary>
        private MachiningFeature CreateThreadedHole(PtopOrHoleFeature feature, MachiningFeature.EnumFeatureType type , double tolerance = 1e-10)
        {
            switch (type)
            {
                case MachiningFeature.EnumFeatureType.Threaded_Blind_Hole:
                case MachiningFeature.EnumFeatureType.Threaded_Thru_Hole:

                    MachiningFeature machiningFeature = new MachiningFeature();
                    SetGeneralFeatureProperties(machiningFeature, type, feature);
                    SetCommonHolesProperties(machiningFeature, feature);
                    FeatureParameter.AddParameter(machiningFeature, "Lh", feature.Depth);
                    // Thread fields come from EspritHoleFeature, so a hole feature of any other
                    // class throws InvalidCastException at this cast.
                    EspritHoleFeature holeFeature = (EspritHoleFeature)feature;
                    // If the thread diameter is zero, GetThreadDiameter substitutes the hole
                    // diameter, so both Dn and the size lookup may then rest on the hole diameter.
                    double threadNominalDiameter = GetThreadDiameter(holeFeature);
                    string threadForm;
                    string threadSize;
                    string threadPitch;

                    if (feature.IsMetric)
                    {
                        threadForm = "M";
                        // Ts always comes from the snapped table entry. The out value is the
                        // listed pitch nearest the feature's pitch, or the largest listed pitch
                        // for that size when the feature's pitch is zero.
                        threadSize = GetMetricThreadSize(threadNominalDiameter, holeFeature.ThreadPitch, out double threadSizePitchStandard);

                        // With zero pitch, Pi takes the table pitch and a warning names the
                        // feature and the chosen size. Otherwise Pi is the feature's own pitch,
                        // unsnapped, so Pi and the pitch inside Ts can differ: a pitch of 0.72 on
                        // a 4 mm thread exports Ts "M4 X 0^7" but Pi "0.72".
                        if (holeFeature.ThreadPitch.IsCloseTo(0.0))
                        {
                            // InvariantCulture keeps "." as the decimal separator whatever the
                            // machine's locale is.
                            threadPitch = threadSizePitchStandard.ToString(CultureInfo.InvariantCulture);
                            _errorLogger.LogError(ErrorLevel.Warning, string.Format(Properties.Resources.FeatureWarningThreadPitchIsZeroExportStandardPitch, holeFeature.Name, threadSize), null);
                        }
                        else
                        {
                            threadPitch = holeFeature.ThreadPitch.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        threadForm = "UN";
                        // On the inch path Ts looks like "1/4 - 20", and the out value is the
                        // threads-per-inch of the chosen table entry.
                        threadSize = GetInchThreadSize(threadNominalDiameter, holeFeature.ThreadPitch, out double threadSizeTpiStandard);

                        // Zero pitch exports the chosen entry's TPI with a warning; otherwise
                        // holeFeature.Tpi is exported. Either way, Pi on this path is a thread
                        // count per inch, not a length.
                        if (holeFeature.ThreadPitch.IsCloseTo(0.0))
                        {
                            threadPitch = threadSizeTpiStandard.ToString(CultureInfo.InvariantCulture);
                            _errorLogger.LogError(ErrorLevel.Warning, string.Format(Properties.Resources.FeatureWarningThreadPitchIsZeroExportStandardPitch, holeFeature.Name, threadSize), null);
                        }
                        else
                        {
                            threadPitch = holeFeature.Tpi.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    
                    FeatureParameter.AddParameter(machiningFeature, "Fo", threadForm);
                    FeatureParameter.AddParameter(machiningFeature, "Ts", threadSize);
                    FeatureParameter.AddParameter(machiningFeature, "Dn", threadNominalDiameter);
                    FeatureParameter.AddParameter(machiningFeature, "Lu", holeFeature.ThreadDepth);
                    FeatureParameter.AddParameter(machiningFeature, "Pi", threadPitch);

                    return machiningFeature;
            }

            throw new ArgumentException("Invalid thread hole feature type");
        }

        /// <summary>
        /// Two-pass nearest match against InchSizes. The first pass finds the diameter with the
        /// smallest absolute difference; the comparison is strict, so a tie keeps the earlier,
        /// smaller size. The second pass starts from the middle entry at that diameter and, when a
        /// pitch is given, switches to the entry with the closest TPI. Example: diameter 0.26 with
        /// pitch 0.05 gives 1/4, then TPI 20 against 20 and 28, giving "1/4 - 20".
        /// </summary>
        private string GetInchThreadSize(double threadDiameter, double threadPitch, out double tpiStandard, double tolerance = 1e-10)
        {
            // Starting difference is large enough that the first table entry replaces the starting
            // values for any realistic diameter.
            double lastDifference = 100000;
            decimal threadDiameterStandard = 0.06m;
            ThreadUnSpec threadUnSpec = InchSizes[0];

            // Look for closest diameter
            foreach (ThreadUnSpec thread in InchSizes)
            {
                double difference = Math.Abs(threadDiameter - (double)thread.DVal);
                if (difference < lastDifference)
                {
                    lastDifference = difference;
                    threadDiameterStandard = thread.DVal;
                }
            }

            // Exact decimal equality works because threadDiameterStandard was copied from one of
            // the DVal values, so at least one entry matches.
            List<ThreadUnSpec> matchingThreads = InchSizes.Where(s => s.DVal == threadDiameterStandard).ToList();

            // Look for closest pitch
            if (matchingThreads.Count > 0)
            {
                lastDifference = 100000;
                // Integer division picks the middle entry: with 2 entries index 0, the lower TPI
                // because entries are listed in ascending TPI; with 3 entries index 1, so zero
                // pitch on 1 1/8 gives "1 1/8 - 8".
                threadUnSpec = matchingThreads[(matchingThreads.Count - 1) / 2];

                if (!threadPitch.IsCloseTo(0.0))
                {
                    // The reciprocal treats pitch as length per thread, so 0.05 becomes 20 and
                    // 0.0625 becomes 16.
                    double tpi = 1.0 / threadPitch;
                    foreach (ThreadUnSpec foundThread in matchingThreads)
                    {
                        double difference = Math.Abs(tpi - (double)foundThread.Tpi);
                        if (difference < lastDifference)
                        {
                            lastDifference = difference;
                            threadUnSpec = foundThread;
                        }
                    }
                }
            }

            // Reports the standard TPI of the chosen entry even when a non-zero pitch was
            // supplied; the caller only uses it in the zero-pitch case.
            tpiStandard = (double)threadUnSpec.Tpi;

            return threadUnSpec.ToString();
        }

        /// <summary>
        /// Nearest key in MetricSizes first, then the nearest pitch listed for it. Zero pitch
        /// targets the largest listed pitch, so a 7.9 mm diameter with pitch 0 resolves to 8 and
        /// 1.5, giving "M8 X 1^5". Both numbers are formatted invariantly, size with "0.#" and
        /// pitch with "0.##", and "." becomes "^": 1.6 and 0.35 give "M1^6 X 0^35", and 10 and 1.25
        /// give "M10 X 1^25".
        /// </summary>
        private string GetMetricThreadSize(double threadDiameter, double threadPitch, out double threadPitchStandard)
        {
            double lastDifference = 100000;
            decimal[] threadPitchesStandard = null;
            // Starting values equal the first table entry; they remain only if no key's difference
            // falls below the starting difference.
            decimal threadSizesStandard = 1.6m, threadPitchStandardCorrect = 0.35m;

            // Look for closest diameter
            foreach (var thread in MetricSizes)
            {
                double difference = Math.Abs(threadDiameter - (double)thread.Key);
                if (difference < lastDifference)
                {
                    lastDifference = difference;
                    threadPitchesStandard = thread.Value;
                    threadSizesStandard = thread.Key;
                }
            }

            // Look for closest pitch
            if (threadPitchesStandard != null)
            {
                lastDifference = 100000;
                // Max() runs only on arrays from MetricSizes, and every array there has at least
                // one pitch.
                double pitch = threadPitch.IsCloseTo(0.0) ? (double)threadPitchesStandard.Max() : threadPitch;
                foreach (decimal pitchStandard in threadPitchesStandard)
                {
                    // Strict comparison keeps the first pitch on a tie: a pitch of 0.6 on 4 mm is
                    // equally far from 0.5 and 0.7 and resolves to 0.5.
                    double difference = Math.Abs(pitch - (double)pitchStandard);
                    if (difference < lastDifference)
                    {
                        lastDifference = difference;
                        threadPitchStandardCorrect = pitchStandard;
                    }
                }
            }

            // Thead dimension like "M4 X 0.7" for instance
            string threadStandard = "M" + threadSizesStandard.ToString("0.#", CultureInfo.InvariantCulture).Replace(".", "^") + " X " +
                threadPitchStandardCorrect.ToString("0.##", CultureInfo.InvariantCulture).Replace(".", "^");

            // The decimal table pitch is converted to double for the caller's Pi in the zero-pitch
            // case.
            threadPitchStandard = (double)threadPitchStandardCorrect;
            return threadStandard;
        }

        /// <summary>
        /// Uses the thread diameter unless it is close to zero, in which case it returns the hole
        /// diameter and logs a warning with the feature name and the diameter used.
        /// </summary>
        private double GetThreadDiameter(EspritHoleFeature holeFeature, double tolerance = 1e-10)
        {
            double threadDiameter = holeFeature.ThreadDiameter;

            if (threadDiameter.IsCloseTo(0.0))
            {
                threadDiameter = holeFeature.HoleDiameter; // holeFeature.ThreadDiameter = 0.0 when Esprit thread "Standard clearance hole" is checked.
                _errorLogger.LogError(ErrorLevel.Warning, string.Format(Properties.Resources.FeatureWarningThreadDiameterIsZeroExportHoleDiameter, holeFeature.Name, threadDiameter), null);
            }

            return threadDiameter;
        }

        /// <summary>
        /// Shared shoulder parameters: depth Ds, width Ws, corner style Cs with radius Rg, wall
        /// angle Aw and length Ls. Cs is written only for the Round and None blend types, and Rg
        /// only for Round; any other blend value writes neither. Aw and Ls are always written.
        /// </summary>
        private static void SetCommonShoulderProperties(MachiningFeature inMachiningFeature, EspritFeature feature)
        {
            FeatureParameter.AddParameter(inMachiningFeature, "Ds", feature.Depth);
            FeatureParameter.AddParameter(inMachiningFeature, "Ws", feature.Width);

            // 20251110 Updated with new brochure-naming
            if (feature.BlendType == espFeatureMillBlendType.espFeatureMillBlendRound)
            {
                FeatureParameter.AddParameter(inMachiningFeature, "Cs", "Corner Radius");
                FeatureParameter.AddParameter(inMachiningFeature, "Rg", feature.BottomFilletRadius);
            }
            else if (feature.BlendType == espFeatureMillBlendType.espFeatureMillBlendNone)
            {
                FeatureParameter.AddParameter(inMachiningFeature, "Cs", "Square End");
            }
            // 20251110 Updated with new wall angle naming.
            FeatureParameter.AddParameter(inMachiningFeature, "Aw", feature.DraftAngle);

            FeatureParameter.AddParameter(inMachiningFeature, "Ls", feature.Length);
        }

        /// <summary>
        /// FeatureId is the fixed Contoured_Shoulder value, the same type GetCloudFeature routes
        /// here, so the result matches passing type.
        /// </summary>
        private MachiningFeature CreateContouredShoulderFeature(EspritFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, MachiningFeature.EnumFeatureType.Contoured_Shoulder, feature);
            SetCommonShoulderProperties(machiningFeature, feature);

            return machiningFeature;
        }

        /// <summary>
        /// Straight shoulders share every parameter with contoured ones; only the FeatureId
        /// differs.
        /// </summary>
        private MachiningFeature CreateStraightShoulderFeature(EspritFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, type, feature);
            SetCommonShoulderProperties(machiningFeature, feature);

            return machiningFeature;
        }

        /// <summary>
        /// Like the shoulder set, except that Ws comes from LargestOpenArea rather than Width and
        /// no length Ls is added.
        /// </summary>
        private static void SetCommonSlotProperties(MachiningFeature inMachiningFeature, EspritFeature feature)
        {
            FeatureParameter.AddParameter(inMachiningFeature, "Ds", feature.Depth);
            FeatureParameter.AddParameter(inMachiningFeature, "Ws", feature.LargestOpenArea);

            // 20251110 Updated with new brochure-naming
            if (feature.BlendType == espFeatureMillBlendType.espFeatureMillBlendRound)
            {
                FeatureParameter.AddParameter(inMachiningFeature, "Cs", "Corner Radius");
                FeatureParameter.AddParameter(inMachiningFeature, "Rg", feature.BottomFilletRadius);
            }
            else if (feature.BlendType == espFeatureMillBlendType.espFeatureMillBlendNone)
            {
                FeatureParameter.AddParameter(inMachiningFeature, "Cs", "Square End");
            }
            // 20251110 Updated with new wall angle naming.
            FeatureParameter.AddParameter(inMachiningFeature, "Aw", feature.DraftAngle);
        }

        private MachiningFeature CreateStraightSlotFeature(EspritFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, MachiningFeature.EnumFeatureType.Straight_Slot, feature);
            SetCommonSlotProperties(machiningFeature, feature);
            
            return machiningFeature;
        }

        /// <summary>
        /// A curved slot adds the smallest radius Rm to the shared slot parameters; the straight
        /// slot gets no Rm.
        /// </summary>
        private MachiningFeature CreateCurveSlotFeature(EspritFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, MachiningFeature.EnumFeatureType.Curve_Slot, feature);
            SetCommonSlotProperties(machiningFeature, feature);

            FeatureParameter.AddParameter(machiningFeature, "Rm", feature.SmallestRadius);

            return machiningFeature;
        }

        /// <summary>
        /// Exports depth Sf, width Wf and length Lf. A depth within 5e-4 of zero is replaced by the
        /// unit default, so in a metric document a depth of 0.0003 exports Sf = 1, and in an inch
        /// document it exports 0.04.
        /// </summary>
        private void SetCommonPlanarSurfaceProperties(ref MachiningFeature inMachiningFeature, EspritFeature feature)
        {
            double depth = feature.Depth;

            // Check for very small depth. Esprit Features may have this when the feature is based on a flat face. This is not supported in the new CAD30
            if (depth.IsCloseTo(0.0, 5e-4))
            {
                depth = InchOrMetric(0.04, 1);
            }

            FeatureParameter.AddParameter(inMachiningFeature, "Sf", depth);
            FeatureParameter.AddParameter(inMachiningFeature, "Wf", feature.Width);
            FeatureParameter.AddParameter(inMachiningFeature, "Lf", feature.Length);
        }

        private MachiningFeature CreatePlanarSurfaceFeature(EspritFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, MachiningFeature.EnumFeatureType.Planar_Surface, feature);
            SetCommonPlanarSurfaceProperties(ref machiningFeature, feature);

            return machiningFeature;
        }

        /// <summary>
        /// Sf is always the fixed unit default, 1 in a metric document or 0.04 otherwise, whatever
        /// the feature holds; Df takes the feature's depth and Lc its length.
        /// </summary>
        private void SetCommonProfileProperties(ref MachiningFeature inMachiningFeature, EspritFeature feature)
        {
            FeatureParameter.AddParameter(inMachiningFeature, "Sf", InchOrMetric(0.04, 1));
            FeatureParameter.AddParameter(inMachiningFeature, "Df", feature.Depth);
            FeatureParameter.AddParameter(inMachiningFeature, "Lc", feature.Length);
        }

        /// <summary>
        /// A general contour adds the smallest radius Rm to the shared profile set; the convex
        /// contour below does not.
        /// </summary>
        private MachiningFeature CreateGeneralContourSurfaceFeature(EspritFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, MachiningFeature.EnumFeatureType.General_Contour_Surface, feature);
            SetCommonProfileProperties(ref machiningFeature, feature);

            FeatureParameter.AddParameter(machiningFeature, "Rm", feature.SmallestRadius);

            return machiningFeature;
        }

        private MachiningFeature CreateConvexContourSurfaceFeature(EspritFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, MachiningFeature.EnumFeatureType.Convex_Contour_Surface, feature);
            SetCommonProfileProperties(ref machiningFeature, feature);

            return machiningFeature;
        }

        /// <summary>
        /// Shared pocket parameters: depth Dp, smallest radius Rm, corner style Cs (with Rg only
        /// for Round blends, and neither for blend types other than Round and None), wall angle Aw
        /// and Wi.
        /// </summary>
        private static void SetCommonPocketProperties(MachiningFeature inMachiningFeature, EspritFeature feature)
        {
            FeatureParameter.AddParameter(inMachiningFeature, "Dp", feature.Depth);
            FeatureParameter.AddParameter(inMachiningFeature, "Rm", feature.SmallestRadius);

            // 20251110 Updated with new brochure-naming
            if (feature.BlendType == espFeatureMillBlendType.espFeatureMillBlendRound)
            {
                FeatureParameter.AddParameter(inMachiningFeature, "Cs", "Corner Radius");
                FeatureParameter.AddParameter(inMachiningFeature, "Rg", feature.BottomFilletRadius);
            }
            else if (feature.BlendType == espFeatureMillBlendType.espFeatureMillBlendNone)
            {
                FeatureParameter.AddParameter(inMachiningFeature, "Cs", "Square End");
            }
            // 20251110 Updated with new wall angle naming.
            FeatureParameter.AddParameter(inMachiningFeature, "Aw", feature.DraftAngle);
            FeatureParameter.AddParameter(inMachiningFeature, "Wi", 0d);// Don't know how to get this value
        }

        private MachiningFeature CreateGeneralClosedPocketFeature(EspritFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, MachiningFeature.EnumFeatureType.General_Closed_Pocket, feature);

            SetCommonPocketProperties(machiningFeature, feature);

            return machiningFeature;
        }

        /// <summary>
        /// An open pocket adds Wo from LargestOpenArea; closed and cylindrical pockets get only the
        /// shared set.
        /// </summary>
        private MachiningFeature CreateGeneralOpenPocketFeature(EspritFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, MachiningFeature.EnumFeatureType.General_Open_Pocket, feature);
            SetCommonPocketProperties(machiningFeature, feature);

            FeatureParameter.AddParameter(machiningFeature, "Wo", feature.LargestOpenArea);

            return machiningFeature;
        }

        private MachiningFeature CreateCylindricalPocketFeature(EspritFeature feature, MachiningFeature.EnumFeatureType type)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, MachiningFeature.EnumFeatureType.Cylindrical_Pocket, feature);

            SetCommonPocketProperties(machiningFeature, feature);

            return machiningFeature;
        }

        /// <summary>
        /// Returns metricValue only when the document unit is espUNITMETRIC; any other unit value
        /// gets inchValue.
        /// </summary>
        private double InchOrMetric(double inchValue, double metricValue)
        {
            if (_espritDocument.SystemUnit == espUnitType.espUNITMETRIC)
            {
                return metricValue;
            }
            else
            {
                return inchValue;
            }
        }

        /// <summary>
        /// Every builder calls this before adding parameters. It sets FeatureId and the enum's name
        /// as FeatureType, copies the name, and forms ExternalId as GraphicObjectType and Key
        /// joined by a comma. The unit label uses the same test as InchOrMetric: espUNITMETRIC
        /// gives "Metric", and every other unit gives "Imperial".
        /// </summary>
        private void SetGeneralFeatureProperties(MachiningFeature inMachiningFeature, MachiningFeature.EnumFeatureType featureType,
            EspritFeature feature)
        {
            inMachiningFeature.FeatureId = featureType;
            // ToString on the enum yields the member name, for example "Simple_Blind_Hole".
            inMachiningFeature.FeatureType = featureType.ToString();

            inMachiningFeature.Name = feature.Name;
            inMachiningFeature.ExternalId = feature.GraphicObjectType.ToString() + "," + feature.Key;

            if (_espritDocument.SystemUnit == espUnitType.espUNITMETRIC)
            {
                inMachiningFeature.Unit = "Metric";
            }
            else
            {
                inMachiningFeature.Unit = "Imperial";
            }
        }

        /// <summary>
        /// An inner taper exports inner diameter Di, rising flank angle Ar, profile length Lp and
        /// smallest radius Rc; none of its values depend on a workpiece.
        /// </summary>
        private MachiningFeature CreateTurningInnerTaperProfile(TurningFeature feature, MachiningFeature.EnumFeatureType featureType)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, featureType, feature);

            FeatureParameter.AddParameter(machiningFeature, "Di", feature.InnerDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Ar", feature.RisingFlankAngle);
            FeatureParameter.AddParameter(machiningFeature, "Lp", feature.ProfileLength);
            FeatureParameter.AddParameter(machiningFeature, "Rc", feature.SmallestRadius);

            return machiningFeature;
        }

        /// <summary>
        /// Always exports Rc, Ar and Lp; radial stock Sr is added only when the feature has a
        /// workpiece. OD_General_Profile also gets Lc, falling flank angle Af and Ds, while
        /// OD_Increasing_Profile gets just the common set.
        /// </summary>
        private MachiningFeature CreateTurningOuterProfile(TurningFeature feature, MachiningFeature.EnumFeatureType featureType)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, featureType, feature);

            FeatureParameter.AddParameter(machiningFeature, "Rc", feature.SmallestRadius);
            FeatureParameter.AddParameter(machiningFeature, "Ar", feature.RisingFlankAngle);
            FeatureParameter.AddParameter(machiningFeature, "Lp", feature.ProfileLength);
            if (feature.HasWorkpiece)
            {
                FeatureParameter.AddParameter(machiningFeature, "Sr", feature.RadialStock);
            }

            if (featureType == MachiningFeature.EnumFeatureType.OD_General_Profile)
            {
                FeatureParameter.AddParameter(machiningFeature, "Lc", feature.MinimumCylindricalLength);
                FeatureParameter.AddParameter(machiningFeature, "Af", feature.FallingFlankAngle);
                // This overload of AddParameter also stores a localized description for the
                // maximum depth of cut.
                machiningFeature.AddParameter("Ds", Properties.Resources.FeatureMaximumDepthOfCut, feature.MaximumDepth);
            }

            return machiningFeature;
        }

        /// <summary>
        /// Exports minimum diameter Dc and profile length Lc, plus radial stock Sr when there is a
        /// workpiece. Only OD_Simple_Cylindrical_Surface adds Ar and Rc; the with-shoulder type
        /// stops at the common set.
        /// </summary>
        private MachiningFeature CreateTurningCylindricalSurface(TurningFeature feature, MachiningFeature.EnumFeatureType featureType)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, featureType, feature);

            FeatureParameter.AddParameter(machiningFeature, "Dc", feature.MinimumDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Lc", feature.ProfileLength);
            if (feature.HasWorkpiece)
            {
                FeatureParameter.AddParameter(machiningFeature, "Sr", feature.RadialStock);
            }            

            if (featureType == MachiningFeature.EnumFeatureType.OD_Simple_Cylindrical_Surface)
            {
                FeatureParameter.AddParameter(machiningFeature, "Ar", feature.RisingFlankAngle);
                FeatureParameter.AddParameter(machiningFeature, "Rc", feature.SmallestRadius);
            }

            return machiningFeature;
        }

        /// <summary>
        /// Unlike the cylindrical surface, Dc here is the maximum diameter; Sa and Sr are both
        /// written only when the feature has a workpiece.
        /// </summary>
        private MachiningFeature CreateTurningCylinder(TurningFeature feature, MachiningFeature.EnumFeatureType featureType)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, featureType, feature);

            FeatureParameter.AddParameter(machiningFeature, "Dc", feature.MaximumDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Lc", feature.ProfileLength);
            if (feature.HasWorkpiece)
            {
                FeatureParameter.AddParameter(machiningFeature, "Sa", feature.MinimumDistanceFromWorkpiece);
            }  
            if (feature.HasWorkpiece)
            {
                FeatureParameter.AddParameter(machiningFeature, "Sr", feature.RadialStock);
            }  
            return machiningFeature;
        }

        /// <summary>
        /// Exports smallest radius Rc, depth Dg and inner diameter Dc, with Lp added only when
        /// there is a workpiece. Lc depends on the type: for a V groove it is the minimum
        /// cylindrical length, together with the groove angle Av; for a rectangular groove it is
        /// the profile length.
        /// </summary>
        private MachiningFeature CreateTurningOuterGroove(TurningFeature feature, MachiningFeature.EnumFeatureType featureType)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, featureType, feature);

            FeatureParameter.AddParameter(machiningFeature, "Rc", feature.SmallestRadius);
            FeatureParameter.AddParameter(machiningFeature, "Dg", feature.MaximumDepth);
            FeatureParameter.AddParameter(machiningFeature, "Dc", feature.InnerDiameter);
            if (feature.HasWorkpiece)
            {
                FeatureParameter.AddParameter(machiningFeature, "Lp", feature.MaximumDistanceFromWorkpiece);
            } 
            if (featureType == MachiningFeature.EnumFeatureType.OD_VGroove)
            {
                FeatureParameter.AddParameter(machiningFeature, "Lc", feature.MinimumCylindricalLength);
                FeatureParameter.AddParameter(machiningFeature, "Av", feature.VGrooveAngle);
            }
            else
            {
                FeatureParameter.AddParameter(machiningFeature, "Lc", feature.ProfileLength);
            }

            return machiningFeature;
        }

        /// <summary>
        /// Ds is the maximum diameter and carries a localized description; Sa is added when there
        /// is a workpiece. Only a face from tube adds the inner diameter Di.
        /// </summary>
        private MachiningFeature CreateTurningOuterPlanarSurface(TurningFeature feature, MachiningFeature.EnumFeatureType featureType)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, featureType, feature);

            machiningFeature.AddParameter("Ds", Properties.Resources.FeatureDiameterOfThePlanarFace, feature.MaximumDiameter);
            if (feature.HasWorkpiece)
            {
                FeatureParameter.AddParameter(machiningFeature, "Sa", feature.MinimumDistanceFromWorkpiece);
            }
            if (featureType == MachiningFeature.EnumFeatureType.OD_Planar_Face_From_Tube)
            {
                FeatureParameter.AddParameter(machiningFeature, "Di", feature.MinimumDiameter);
            }
            return machiningFeature;
        }

        /// <summary>
        /// For the axial groove, the groove depth Dg is taken from the profile length, and the
        /// diameters Di and Do carry localized descriptions; the smallest radius is exported under
        /// Rg.
        /// </summary>
        private MachiningFeature CreateTurningOuterFaceGroove(TurningFeature feature, MachiningFeature.EnumFeatureType featureType)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, featureType, feature);

            FeatureParameter.AddParameter(machiningFeature, "Dg", feature.ProfileLength);
            machiningFeature.AddParameter("Di", Properties.Resources.FeatureMinimumDiameterOfAxialGroove, feature.MinimumDiameter);
            machiningFeature.AddParameter("Do", Properties.Resources.FeatureMaximumDiameterOfTheAxialGroove, feature.MaximumDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Rg", feature.SmallestRadius);
 
            return machiningFeature;
        }

        /// <summary>
        /// Lc is the groove width, taken from the profile length with a localized description; Dg,
        /// Di and Rc follow, and Lp is added only when the feature has a workpiece.
        /// </summary>
        private MachiningFeature CreateTurningInnerGroove(TurningFeature feature, MachiningFeature.EnumFeatureType featureType)
        {
            MachiningFeature machiningFeature = new MachiningFeature();
            SetGeneralFeatureProperties(machiningFeature, featureType, feature);

            machiningFeature.AddParameter("Lc", Properties.Resources.FeatureGrooveWidth, feature.ProfileLength);
            FeatureParameter.AddParameter(machiningFeature, "Dg", feature.MaximumDepth);
            FeatureParameter.AddParameter(machiningFeature, "Di", feature.MinimumDiameter);
            FeatureParameter.AddParameter(machiningFeature, "Rc", feature.SmallestRadius);
            if (feature.HasWorkpiece)
            {
                FeatureParameter.AddParameter(machiningFeature, "Lp", feature.MaximumDistanceFromWorkpiece);
            }
            return machiningFeature;
        }

        /// <summary>
        /// Keys are nominal diameters and values the pitches GetMetricThreadSize may snap to. Every
        /// array is non-empty, which the Max() call in the zero-pitch case needs. Each key has at
        /// most one decimal place, matching the "0.#" size format; a key with more decimals would
        /// print rounded.
        /// </summary>
        private static readonly Dictionary<decimal, decimal[]> MetricSizes = new Dictionary<decimal, decimal[]>
        {
            { 1.6m, new decimal[]{ 0.35m } },
            { 2m,   new decimal[]{ 0.4m } },
            { 2.2m, new decimal[]{ 0.45m } },
            { 2.5m, new decimal[]{ 0.45m } },
            { 3m,   new decimal[]{ 0.35m, 0.5m } },
            { 3.5m, new decimal[]{ 0.6m } },
            { 4m,   new decimal[]{ 0.5m, 0.7m } },
            { 4.5m, new decimal[]{ 0.75m } },
            { 5m,   new decimal[]{ 0.5m, 0.7m, 0.8m} },
            { 6m,   new decimal[]{ 0.5m, 0.75m , 1m } },
            { 6.3m, new decimal[]{ 1m } },
            { 7m,   new decimal[]{ 0.75m , 1m } },
            { 8m,   new decimal[]{ 0.75m , 1m, 1.25m , 1.5m } },
            { 10m,  new decimal[]{ 0.75m , 1m, 1.25m , 1.5m } },
            { 11m,  new decimal[]{ 1m } },
            { 12m,  new decimal[]{ 1m, 1.25m , 1.5m , 1.75m } },
            { 14m,  new decimal[]{ 1m, 1.25m , 1.5m , 2m } },
            { 16m,  new decimal[]{ 1.0m, 1.5m, 2m } },
            { 18m,  new decimal[]{ 1.0m, 1.5m, 2m, 2.5m} },
            { 20m,  new decimal[]{ 1.0m, 1.5m, 2m, 2.5m } },
            { 22m,  new decimal[]{ 1.5m, 2m, 2.5m} },
            { 24m,  new decimal[]{ 1.5m, 2m, 3m } },
            { 27m,  new decimal[]{ 1.5m, 3m } },
            { 30m,  new decimal[]{ 1.5m, 2m, 3.5m} },
            { 33m,  new decimal[]{ 3.5m } },
            { 36m,  new decimal[]{ 4m } },
            { 42m,  new decimal[]{ 4.5m }}
        };

        /// <summary>
        /// Entries for one size sit next to each other, share the same DVal and are listed in
        /// ascending TPI. GetInchThreadSize groups entries by DVal and uses this order for its
        /// middle-entry default, and the first entry is its starting value.
        /// </summary>
        private static readonly List<ThreadUnSpec> InchSizes = new List<ThreadUnSpec> { new ThreadUnSpec("0", 0.06m, 80m),
            new ThreadUnSpec("1", 0.073m, 64m),
            new ThreadUnSpec("1", 0.073m, 72m),
            new ThreadUnSpec("2", 0.086m, 56m),
            new ThreadUnSpec("2", 0.086m, 64m),
            new ThreadUnSpec("3", 0.099m, 48m),
            new ThreadUnSpec("3", 0.099m, 56m),
            new ThreadUnSpec("4", 0.112m, 40m),
            new ThreadUnSpec("4", 0.112m, 48m),
            new ThreadUnSpec("5", 0.125m, 40m),
            new ThreadUnSpec("5", 0.125m, 44m),
            new ThreadUnSpec("6", 0.138m, 32m),
            new ThreadUnSpec("6", 0.138m, 40m),
            new ThreadUnSpec("8", 0.164m, 32m),
            new ThreadUnSpec("8", 0.164m, 36m),
            new ThreadUnSpec("10", 0.19m, 24m),
            new ThreadUnSpec("10", 0.19m, 32m),
            new ThreadUnSpec("12", 0.216m, 24m),
            new ThreadUnSpec("12", 0.216m, 28m),
            new ThreadUnSpec("1/4", 0.25m, 20m),
            new ThreadUnSpec("1/4", 0.25m, 28m),
            new ThreadUnSpec("5/16", 0.3125m, 18m),
            new ThreadUnSpec("5/16", 0.3125m, 24m),
            new ThreadUnSpec("3/8", 0.375m, 16m),
            new ThreadUnSpec("3/8", 0.375m, 24m),
            new ThreadUnSpec("7/16", 0.4375m, 14m),
            new ThreadUnSpec("7/16", 0.4375m, 20m),
            new ThreadUnSpec("1/2", 0.5m, 13m),
            new ThreadUnSpec("1/2", 0.5m, 20m),
            new ThreadUnSpec("9/16", 0.5625m, 12m),
            new ThreadUnSpec("9/16", 0.5625m, 18m),
            new ThreadUnSpec("5/8", 0.625m, 11m),
            new ThreadUnSpec("5/8", 0.625m, 18m),
            new ThreadUnSpec("3/4", 0.75m, 10m),
            new ThreadUnSpec("3/4", 0.75m, 16m),
            new ThreadUnSpec("7/8", 0.875m, 9m),
            new ThreadUnSpec("7/8", 0.875m, 14m),
            new ThreadUnSpec("1", 1m, 8m),
            new ThreadUnSpec("1", 1m, 12m),
            new ThreadUnSpec("1 1/8", 1.125m, 7m),
            new ThreadUnSpec("1 1/8", 1.125m, 8m),
            new ThreadUnSpec("1 1/8", 1.125m, 12m),
            new ThreadUnSpec("1 1/4", 1.25m, 7m),
            new ThreadUnSpec("1 1/4", 1.25m, 8m),
            new ThreadUnSpec("1 1/4", 1.25m, 12m),
            new ThreadUnSpec("1 3/8", 1.375m, 6m),
            new ThreadUnSpec("1 3/8", 1.375m, 8m),
            new ThreadUnSpec("1 3/8", 1.375m, 12m),
            new ThreadUnSpec("1 1/2", 1.5m, 6m),
            new ThreadUnSpec("1 1/2", 1.5m, 8m),
            new ThreadUnSpec("1 1/2", 1.5m, 12m),
            new ThreadUnSpec("1 3/4", 1.75m, 5m),
            new ThreadUnSpec("2", 2m, 4.5m),
        };

        /// <summary>
        /// Read-only table row with the size label D, the diameter DVal and threads per inch Tpi;
        /// ToString produces the inch size text exported as Ts.
        /// </summary>
        private class ThreadUnSpec
        {
            public ThreadUnSpec(string d, decimal dval, decimal tpi)
            {
                D = d;
                DVal = dval;
                Tpi = tpi;
            }

            public string D { get; }

            public decimal DVal { get; }

            public decimal Tpi { get; }

            /// <summary>
            /// Math.Round on a decimal rounds halves to even, so 4.5 becomes 4. Because 4.5 differs
            /// from 4, " 1/2" is appended and the last row prints "2 - 4 1/2". A whole TPI prints
            /// as is, for example "1/4 - 20".
            /// </summary>
            public override string ToString()
            {
                string tpiStr = Math.Round(Tpi).ToString(CultureInfo.InvariantCulture);
                if (Tpi != Math.Round(Tpi))
                {
                    tpiStr += " 1/2";
                }

                return D + " - " + tpiStr;
            }
        }
    }
}
