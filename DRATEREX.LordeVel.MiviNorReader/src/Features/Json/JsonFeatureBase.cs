/*
 * Defines the JSON shapes of machining features, one class per feature kind, and all of them share
 * the Units, FeatureClass and ExternalId members of an abstract base. Newtonsoft.Json maps each
 * property to the key named in its JsonProperty attribute. Members marked Required.Always must be
 * present and non-null when reading. Members marked NullValueHandling.Ignore are nullable and are
 * left out of the output when null. Enum-typed members go through StringEnumConverter, so they are
 * written as member names rather than numbers. Each constructor takes that feature's required
 * values and stamps its own FeatureClass string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DRATEREX.LordeVel.MiviNorReader.Features.Json
{
    /// <summary>
    /// Shared members of every feature class below. The class is abstract, so only a concrete
    /// feature type can be created in code or named as the target type when deserializing.
    /// </summary>
    public abstract class JsonFeatureBase
    {
        /// <summary>
        /// Defines the Units for the given feature.
        /// </summary>
        [JsonProperty("Units", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonUnits Units { get; set; }

        /// <summary>
        /// Tells the feature kinds apart in the JSON. Each subclass constructor assigns its own
        /// literal. On deserialization the JSON's value replaces that literal afterwards, because
        /// this key is not a constructor parameter and Newtonsoft assigns leftover keys through
        /// their setters.
        /// </summary>
        [JsonProperty("FeatureClass", Required = Required.Always)]
        public string FeatureClass { get; set; } = string.Empty;

        /// <summary>
        /// Required when reading. The empty-string default only matters for objects built in code,
        /// where it keeps the value non-null until a caller assigns one.
        /// </summary>
        [JsonProperty("ExternalId", Required = Required.Always)]
        public string ExternalId { get; set; } = string.Empty;
    }

    /// <summary>
    /// Face feature: the name and StockToRemove are required, while Length, Width, Notes and the
    /// two finish settings are optional.
    /// </summary>
    public class JsonFace_Stationary : JsonFeatureBase
    {
        /// <summary>
        /// Newtonsoft creates instances through this constructor and matches parameters to JSON
        /// keys by name, ignoring case. A parameter with no matching key gets its type's default
        /// value. The Face_Stationary_Name key is not a parameter, so it then sets its property
        /// through the setter, after the constructor has run.
        /// </summary>
        [JsonConstructor]
        public JsonFace_Stationary(string name, double stockToRemove)
            : base()
        {
            FeatureClass = "Face_Stationary";
            Face_Stationary_Name = name;
            StockToRemove = stockToRemove;
        }


        [JsonProperty("Face_Stationary_Name", Required = Required.Always)]
        public string Face_Stationary_Name { get; set; } = string.Empty;

        [JsonProperty("StockToRemove", Required = Required.Always)]
        public double StockToRemove { get; set; }

        /// <summary>
        /// Optional: when null, the key is omitted from the output, and a missing key or a JSON
        /// null leaves the property null.
        /// </summary>
        [JsonProperty("Length", NullValueHandling =  NullValueHandling.Ignore)]
        public double? Length { get; set; }

        [JsonProperty("Width", NullValueHandling = NullValueHandling.Ignore)]
        public double? Width { get; set; }

        [JsonProperty("Notes", NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; set; }

        /// <summary>
        /// Nullable, so a finish that is not given stays null instead of taking the enum's zero
        /// value. When present, it is written as the member name.
        /// </summary>
        [JsonProperty("SurfaceFinish", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonSurfaceFinish? SurfaceFinish { get; set; }

        /// <summary>
        /// Same handling as SurfaceFinish: an absent key leaves null, and a set value is written by
        /// name.
        /// </summary>
        [JsonProperty("FinishWithIndex", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonFinishWithIndex? FinishWithIndex { get; set; }
    }

    /// <summary>
    /// Shoulder feature: name, corner radius, width, corner width and depth are all required.
    /// Unlike the face feature, Width here is a plain double and must appear in the JSON.
    /// </summary>
    public class JsonShoulder_Stationary : JsonFeatureBase
    {
        /// <summary>
        /// Arguments are stored unchanged with no range or sign checks, so zero or negative
        /// dimensions pass through exactly as given.
        /// </summary>
        [JsonConstructor]
        public JsonShoulder_Stationary(string name, double shoulderCornerRadius, double width, double shoulderCornerWidth, double depth)
            : base()
        {
            FeatureClass = "Shoulder_Stationary";
            Shoulder_Stationary_Name = name;
            ShoulderCornerRadius = shoulderCornerRadius;
            Width = width;
            ShoulderCornerWidth = shoulderCornerWidth;
            Depth = depth;
        }

        [JsonProperty("Shoulder_Stationary_Name", Required = Required.Always)]
        public string Shoulder_Stationary_Name { get; set; } = string.Empty;

        [JsonProperty("ShoulderCornerRadius", Required = Required.Always)]
        public double ShoulderCornerRadius { get; set; }

        [JsonProperty("Width", Required = Required.Always)]
        public double Width { get; set; }

        [JsonProperty("ShoulderCornerWidth", Required = Required.Always)]
        public double ShoulderCornerWidth { get; set; }

        [JsonProperty("Depth", Required = Required.Always)]
        public double Depth { get; set; }

        /// <summary>
        /// Nullable, so an unspecified corner style is omitted rather than written as the enum's
        /// default member.
        /// </summary>
        [JsonProperty("FeatureCornerStyle", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonCornerStyle? FeatureCornerStyle { get; set; }

        /// <summary>
        /// Optional pair beside ShoulderCornerRadius. Nothing here compares the two with each other
        /// or with the radius, so any values or order are accepted, for example 2.0 and 1.5.
        /// </summary>
        [JsonProperty("ShoulderCornerRadius_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Lrng { get; set; }

        [JsonProperty("ShoulderCornerRadius_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Urng { get; set; }

        [JsonProperty("Notes", NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; set; }

        /// <summary>
        /// Unlike Width, Length is optional on this feature.
        /// </summary>
        [JsonProperty("Length", NullValueHandling = NullValueHandling.Ignore)]
        public double? Length { get; set; }

        [JsonProperty("MinCurveRadius", NullValueHandling = NullValueHandling.Ignore)]
        public double? MinCurveRadius { get; set; }

        [JsonProperty("SurfaceFinish", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonSurfaceFinish? SurfaceFinish { get; set; }

        [JsonProperty("FinishWithIndex", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonFinishWithIndex? FinishWithIndex { get; set; }
    }

    /// <summary>
    /// Contour feature: name, Depth and StockToRemove are required. It carries no enum members, so
    /// no StringEnumConverter is involved.
    /// </summary>
    public class JsonContour_Stationary : JsonFeatureBase
    {
        /// <summary>
        /// As with the other features, the name parameter has no matching key.
        /// Contour_Stationary_Name is filled through its setter after construction.
        /// </summary>
        [JsonConstructor]
        public JsonContour_Stationary(string name, double depth, double stockToRemove)
            : base()
        {
            FeatureClass = "Contour_Stationary";
            Contour_Stationary_Name = name;
            Depth = depth;
            StockToRemove = stockToRemove;
        }

        [JsonProperty("Contour_Stationary_Name", Required = Required.Always)]
        public string Contour_Stationary_Name { get; set; } = string.Empty;

        [JsonProperty("Depth", Required = Required.Always)]
        public double Depth { get; set; }

        [JsonProperty("StockToRemove", Required = Required.Always)]
        public double StockToRemove { get; set; }

        [JsonProperty("Notes", NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; set; }

        [JsonProperty("Length", NullValueHandling = NullValueHandling.Ignore)]
        public double? Length { get; set; }

        /// <summary>
        /// Optional here, but the rectangular pocket requires the same key as a plain double.
        /// </summary>
        [JsonProperty("MinCurveRadius", NullValueHandling = NullValueHandling.Ignore)]
        public double? MinCurveRadius { get; set; }
    }

    /// <summary>
    /// Straight chamfer: Width and Angle are required. Angle_Lrng and Angle_Urng are optional, and
    /// nothing checks them against Angle.
    /// </summary>
    public class JsonStraightChamfer_Stationary : JsonFeatureBase
    {
        [JsonConstructor]
        public JsonStraightChamfer_Stationary(string name, double width, double angle)
            : base()
        {
            FeatureClass = "StraightChamfer_Stationary";
            StraightChamfer_Stationary_Name = name;
            Width = width;
            Angle = angle;
        }

        [JsonProperty("StraightChamfer_Stationary_Name", Required = Required.Always)]
        public string StraightChamfer_Stationary_Name { get; set; } = string.Empty;

        [JsonProperty("Width", Required = Required.Always)]
        public double Width { get; set; }

        [JsonProperty("Angle", Required = Required.Always)]
        public double Angle { get; set; }

        [JsonProperty("Notes", NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; set; }


        /// <summary>
        /// Optional pair beside Angle. Each half is omitted from the output independently when it
        /// is null.
        /// </summary>
        [JsonProperty("Angle_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? Angle_Lrng { get; set; }

        [JsonProperty("Angle_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? Angle_Urng { get; set; }

        [JsonProperty("Length", NullValueHandling = NullValueHandling.Ignore)]
        public double? Length { get; set; }
    }

    /// <summary>
    /// Same required members as the straight chamfer. It adds an optional MinCurveRadius, which the
    /// straight chamfer lacks.
    /// </summary>
    public class JsonContourChamfer_Stationary : JsonFeatureBase
    {
        [JsonConstructor]
        public JsonContourChamfer_Stationary(string name, double width, double angle)
            : base()
        {
            FeatureClass = "ContourChamfer_Stationary";
            ContourChamfer_Stationary_Name = name;
            Width = width;
            Angle = angle;
        }

        [JsonProperty("ContourChamfer_Stationary_Name", Required = Required.Always)]
        public string ContourChamfer_Stationary_Name { get; set; } = string.Empty;

        [JsonProperty("Width", Required = Required.Always)]
        public double Width { get; set; }

        [JsonProperty("Angle", Required = Required.Always)]
        public double Angle { get; set; }

        [JsonProperty("Notes", NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; set; }


        [JsonProperty("Angle_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? Angle_Lrng { get; set; }

        [JsonProperty("Angle_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? Angle_Urng { get; set; }

        [JsonProperty("Length", NullValueHandling = NullValueHandling.Ignore)]
        public double? Length { get; set; }

        [JsonProperty("MinCurveRadius", NullValueHandling = NullValueHandling.Ignore)]
        public double? MinCurveRadius { get; set; }
    }

    /// <summary>
    /// Circular pocket: name, corner radius, corner width, WidthOpening, PocketDiameter and Depth
    /// are required. Unlike the rectangular pocket, it has no Length, Width or MinCurveRadius keys.
    /// </summary>
    public class JsonCircularPocket_Stationary : JsonFeatureBase
    {
        /// <summary>
        /// Six values are required, and each parameter name matches its JSON key ignoring case,
        /// except name, which is handled as in the other features.
        /// </summary>
        [JsonConstructor]
        public JsonCircularPocket_Stationary(string name, double shoulderCornerRadius, double shoulderCornerWidth,
            double widthOpening, double pocketDiameter, double depth)
            : base()
        {
            FeatureClass = "CircularPocket_Stationary";
            CircularPocket_Stationary_Name = name;
            ShoulderCornerRadius = shoulderCornerRadius;
            ShoulderCornerWidth = shoulderCornerWidth;
            WidthOpening = widthOpening;
            PocketDiameter = pocketDiameter;
            Depth = depth;
        }

        [JsonProperty("CircularPocket_Stationary_Name", Required = Required.Always)]
        public string CircularPocket_Stationary_Name { get; set; } = string.Empty;

        [JsonProperty("ShoulderCornerRadius", Required = Required.Always)]
        public double ShoulderCornerRadius { get; set; }

        [JsonProperty("ShoulderCornerWidth", Required = Required.Always)]
        public double ShoulderCornerWidth { get; set; }

        [JsonProperty("WidthOpening", Required = Required.Always)]
        public double WidthOpening { get; set; }

        [JsonProperty("PocketDiameter", Required = Required.Always)]
        public double PocketDiameter { get; set; }

        [JsonProperty("Depth", Required = Required.Always)]
        public double Depth { get; set; }

        [JsonProperty("FeatureCornerStyle", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonCornerStyle? FeatureCornerStyle { get; set; }

        /// <summary>
        /// Optional pocket kind, written by name. The rectangular pocket shares the same enum.
        /// </summary>
        [JsonProperty("TypeOfPocket", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonTypeOfPocket? TypeOfPocket { get; set; }

        [JsonProperty("ShoulderCornerRadius_Lrng", NullValueHandling=  NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Lrng { get; set; }

        [JsonProperty("ShoulderCornerRadius_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Urng { get; set; }

        [JsonProperty("Notes", NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; set; }
    }

    /// <summary>
    /// Rectangular pocket: MinCurveRadius is required here as a plain double, whereas the other
    /// features that carry it treat it as optional.
    /// </summary>
    public class JsonRectangularPocket_Stationary : JsonFeatureBase
    {
        /// <summary>
        /// The parameter order differs from the circular pocket: minCurveRadius sits second and
        /// there is no pocket diameter. Positional calls must follow this signature.
        /// </summary>
        [JsonConstructor]
        public JsonRectangularPocket_Stationary(string name, double shoulderCornerRadius, double minCurveRadius,
            double shoulderCornerWidth, double widthOpening, double depth)
            : base()
        {
            FeatureClass = "RectangularPocket_Stationary";
            RectangularPocket_Stationary_Name = name;
            ShoulderCornerRadius = shoulderCornerRadius;
            MinCurveRadius = minCurveRadius;
            ShoulderCornerWidth = shoulderCornerWidth;
            WidthOpening = widthOpening;
            Depth = depth;
        }

        [JsonProperty("RectangularPocket_Stationary_Name", Required = Required.Always)]
        public string RectangularPocket_Stationary_Name { get; set; } = string.Empty;

        [JsonProperty("ShoulderCornerRadius", Required = Required.Always)]
        public double ShoulderCornerRadius { get; set; }

        [JsonProperty("MinCurveRadius", Required = Required.Always)]
        public double MinCurveRadius { get; set; }

        [JsonProperty("ShoulderCornerWidth", Required = Required.Always)]
        public double ShoulderCornerWidth { get; set; }

        [JsonProperty("WidthOpening", Required = Required.Always)]
        public double WidthOpening { get; set; }

        [JsonProperty("Depth", Required = Required.Always)]
        public double Depth { get; set; }

        [JsonProperty("FeatureCornerStyle", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonCornerStyle? FeatureCornerStyle { get; set; }

        [JsonProperty("TypeOfPocket", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonTypeOfPocket? TypeOfPocket { get; set; }

        [JsonProperty("ShoulderCornerRadius_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Lrng { get; set; }

        [JsonProperty("ShoulderCornerRadius_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Urng { get; set; }

        [JsonProperty("Notes", NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; set; }

        [JsonProperty("Length", NullValueHandling = NullValueHandling.Ignore)]
        public double? Length { get; set; }

        /// <summary>
        /// Optional here, whereas WidthOpening is required, so the two are separate keys.
        /// </summary>
        [JsonProperty("Width", NullValueHandling = NullValueHandling.Ignore)]
        public double? Width { get; set; }
    }

    /// <summary>
    /// Rectangular slot: it requires the same values as the shoulder feature, and adds an optional
    /// slot kind and MinCurveRadius.
    /// </summary>
    public class JsonRectangularSlot_Stationary : JsonFeatureBase
    {

        [JsonConstructor]
        public JsonRectangularSlot_Stationary(string name, double shoulderCornerRadius,
            double width, double shoulderCornerWidth, double depth)
            : base()
        {
            FeatureClass = "RectangularSlot_Stationary";
            RectangularSlot_Stationary_Name = name;
            ShoulderCornerRadius = shoulderCornerRadius;
            Width = width;
            ShoulderCornerWidth = shoulderCornerWidth;
            Depth = depth;
        }

        [JsonProperty("RectangularSlot_Stationary_Name", Required = Required.Always)]
        public string RectangularSlot_Stationary_Name { get; set; } = string.Empty;

        [JsonProperty("ShoulderCornerRadius", Required = Required.Always)]
        public double ShoulderCornerRadius { get; set; }

        [JsonProperty("Width", Required = Required.Always)]
        public double Width { get; set; }

        [JsonProperty("ShoulderCornerWidth", Required = Required.Always)]
        public double ShoulderCornerWidth { get; set; }

        [JsonProperty("Depth", Required = Required.Always)]
        public double Depth { get; set; }

        [JsonProperty("FeatureCornerStyle", NullValueHandling=  NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonCornerStyle? FeatureCornerStyle { get; set; }

        [JsonProperty("ShoulderCornerRadius_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Lrng { get; set; }

        [JsonProperty("ShoulderCornerRadius_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Urng { get; set; }

        [JsonProperty("MinCurveRadius", NullValueHandling = NullValueHandling.Ignore)]
        public double? MinCurveRadius { get; set; }

        /// <summary>
        /// Optional slot kind, written as the enum member name; a null value leaves the key out.
        /// </summary>
        [JsonProperty("TypeOfSlot", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonTypeOfSlot? TypeOfSlot { get; set; }

        [JsonProperty("Notes", NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; set; }

        [JsonProperty("Length", NullValueHandling = NullValueHandling.Ignore)]
        public double? Length { get; set; }
    }

    /// <summary>
    /// Circular hole: only the name, HoleDepth and HoleDiameter are required. All the angle and
    /// pre-hole values are optional.
    /// </summary>
    public class JsonCircularHole_Stationary : JsonFeatureBase
    {
        [JsonConstructor]
        public JsonCircularHole_Stationary(string name, double holeDepth, double holeDiameter)
            : base()
        {
            FeatureClass = "CircularHole_Stationary";
            CircularHole_Stationary_Name = name;
            HoleDepth = holeDepth;
            HoleDiameter = holeDiameter;
        }

        [JsonProperty("CircularHole_Stationary_Name", Required = Required.Always)]
        public string CircularHole_Stationary_Name { get; set; } = string.Empty;

        [JsonProperty("HoleDepth", Required = Required.Always)]
        public double HoleDepth { get; set; }

        [JsonProperty("HoleDiameter", Required = Required.Always)]
        public double HoleDiameter { get; set; }

        [JsonProperty("TypeOfHole", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonTypeOfHole? TypeOfHole { get; set; }

        /// <summary>
        /// Optional pair beside HoleDiameter. It is written only for the halves that are set and is
        /// never checked against the diameter.
        /// </summary>
        [JsonProperty("HoleDiameter_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? HoleDiameter_Lrng { get; set; }

        [JsonProperty("HoleDiameter_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? HoleDiameter_Urng { get; set; }

        [JsonProperty("Notes", NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; set; }

        [JsonProperty("EntryAngle", NullValueHandling = NullValueHandling.Ignore)]
        public double? EntryAngle { get; set; }

        [JsonProperty("PreHoleDiameter", NullValueHandling = NullValueHandling.Ignore)]
        public double? PreHoleDiameter { get; set; }

        [JsonProperty("PointAngle", NullValueHandling = NullValueHandling.Ignore)]
        public double? PointAngle { get; set; }

        /// <summary>
        /// Optional pair beside PointAngle. It follows the same rules as the diameter pair, and
        /// either half can be present without the other.
        /// </summary>
        [JsonProperty("PointAngle_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? PointAngle_Lrng { get; set; }

        [JsonProperty("PointAngle_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? PointAngle_Urng { get; set; }
    }
}
