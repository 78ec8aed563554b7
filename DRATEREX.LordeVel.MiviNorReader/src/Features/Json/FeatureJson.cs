/*
 * Defines the objects that Newtonsoft.Json reads and writes as a job-export document: a root
 * object holding a schema version string and a list of machining features, plus one class per
 * feature kind, each deriving from JsonFeatureBase. Each feature class sets its own fixed
 * FeatureClass text in its constructor, so every constructed object already carries its kind.
 * Members marked Required.Always must appear in incoming JSON. Nullable members marked
 * NullValueHandling.Ignore are left out of the output when null. Enum members pass through
 * StringEnumConverter, so they travel as text and use EnumMember values where given.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRATEREX.LordeVel.MiviNorReader.Features.Json
{
    /// <summary>
    /// Declares no EnumMember values, so a string converter would write the plain names "No" and
    /// "Yes".
    /// </summary>
    public enum JsonFinishWithIndex
    {
        No,
        Yes
    }

    /// <summary>
    /// The thread classes below serialize this through StringEnumConverter, so JSON holds "Right"
    /// or "Left" rather than 0 or 1.
    /// </summary>
    public enum JsonThreadHand
    {
        Right,
        Left
    }

    /// <summary>
    /// Two of the three values carry EnumMember text containing spaces or symbols that are not
    /// valid C# identifiers. StringEnumConverter uses that text for both reading and writing. N7
    /// has no attribute and travels under its own name.
    /// </summary>
    public enum JsonSurfaceFinish
    {
        /// <summary>
        /// Written as "No Preference". Incoming JSON must use this text, not the member name, to
        /// map back to NoPreference.
        /// </summary>
        [EnumMember(Value = "No Preference")]
        NoPreference,
        N7,
        /// <summary>
        /// The "&lt;" in the text is an ordinary JSON string character, so a reader expects exactly
        /// "&lt; N7".
        /// </summary>
        [EnumMember(Value = "< N7")]
        LessThanN7
    }

    /// <summary>
    /// Only Edgebreak has an EnumMember value. Square and Radius are written under their member
    /// names.
    /// </summary>
    public enum JsonCornerStyle
    {
        /// <summary>
        /// Maps to "Edge break" with a space, while the C# member has none. Both sides of an
        /// exchange must agree on the spaced form.
        /// </summary>
        [EnumMember(Value = "Edge break")]
        Edgebreak,
        Square,
        Radius
    }

    /// <summary>
    /// Root object of an export. Newtonsoft writes each element of Features using that element's
    /// runtime class, so subclass-specific properties appear in the output and not just the base
    /// members.
    /// </summary>
    public class JsonJobExport
    {
        /// <summary>
        /// Starts out as this fixed string, so every new export reports it unless a caller
        /// overwrites it. On reading, a value in the JSON replaces the default through the setter.
        /// </summary>
        [JsonProperty("Schema_Version")]
        public string Schema_Version { get; set; } = "3.6.2604.100";

        /// <summary>
        /// Starts as an empty list rather than null, so callers can add features right away and an
        /// empty export serializes as an empty array.
        /// </summary>
        [JsonProperty("Features")]
        public List<JsonFeatureBase> Features { get; set; } = new List<JsonFeatureBase>();
    }

    /// <summary>
    /// Counterbore hole: a wider bore above a narrower hole. The seven constructor values are all
    /// required on input. Everything from TypeOfHole onward is optional, and each of those is
    /// dropped from output when null.
    /// </summary>
    public class JsonCounterboreHole_Stationary : JsonFeatureBase
    {
        /// <summary>
        /// Starts as an empty string so a default object can still be written. Under
        /// Required.Always, Newtonsoft refuses to write a null here and rejects input where the key
        /// is missing or null. The same pattern holds for the _Name property of every class in this
        /// file.
        /// </summary>
        [JsonProperty("CounterboreHole_Stationary_Name", Required = Required.Always)]
        public string CounterboreHole_Stationary_Name { get; set; } = string.Empty;

        /// <summary>
        /// Newtonsoft matches constructor parameters to JSON keys by name, ignoring case: boreDepth
        /// binds to "BoreDepth", and so on. The name parameter matches no key, so on reading it
        /// receives null. The CounterboreHole_Stationary_Name key is then assigned through the
        /// property setter after construction.
        /// </summary>
        [JsonConstructor]
        public JsonCounterboreHole_Stationary(string name, double boreDepth, double boreDiameter, double holeDepth, double holeDiameter, double shoulderCornerRadius, double preHoleDiameter)
        {
            FeatureClass = "CounterboreHole_Stationary";
            CounterboreHole_Stationary_Name = name;
            BoreDepth = boreDepth;
            BoreDiameter = boreDiameter;
            HoleDepth = holeDepth;
            HoleDiameter = holeDiameter;
            ShoulderCornerRadius = shoulderCornerRadius;
            PreHoleDiameter = preHoleDiameter;
        }

        /// <summary>
        /// A plain double with Required.Always. A missing key makes deserialization throw instead
        /// of leaving 0, so a 0 in an object here came from the JSON or from a caller.
        /// </summary>
        [JsonProperty("BoreDepth", Required = Required.Always)]
        public double BoreDepth { get; set; }

        [JsonProperty("BoreDiameter", Required = Required.Always)]
        public double BoreDiameter { get; set; }

        [JsonProperty("HoleDepth", Required = Required.Always)]
        public double HoleDepth { get; set; }

        [JsonProperty("HoleDiameter", Required = Required.Always)]
        public double HoleDiameter { get; set; }

        [JsonProperty("ShoulderCornerRadius", Required = Required.Always)]
        public double ShoulderCornerRadius { get; set; }

        [JsonProperty("PreHoleDiameter", Required = Required.Always)]
        public double PreHoleDiameter { get; set; }

        /// <summary>
        /// Nullable so that a missing value is distinct from any enum member. With
        /// NullValueHandling.Ignore the key is omitted on output rather than written as null, and
        /// the converter writes a set value as its text.
        /// </summary>
        [JsonProperty("TypeOfHole", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonTypeOfHole? TypeOfHole { get; set; }

        /// <summary>
        /// The _Lrng and _Urng members come in pairs per dimension. Each side is nullable and
        /// omitted independently, so an export may contain one side of a pair without the other.
        /// </summary>
        [JsonProperty("BoreDiameter_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? BoreDiameter_Lrng { get; set; }

        [JsonProperty("BoreDiameter_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? BoreDiameter_Urng { get; set; }

        [JsonProperty("HoleDiameter_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? HoleDiameter_Lrng { get; set; }

        [JsonProperty("HoleDiameter_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? HoleDiameter_Urng { get; set; }

        [JsonProperty("ShoulderCornerWidth", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerWidth { get; set; }

        /// <summary>
        /// Free text that stays null until set. Because null is ignored on output, the key appears
        /// only when a caller assigns a string. An empty string is still written.
        /// </summary>
        [JsonProperty("Notes", NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; set; }

        [JsonProperty("ShoulderCornerRadius_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Lrng { get; set; }

        [JsonProperty("ShoulderCornerRadius_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Urng { get; set; }

        /// <summary>
        /// Uses JsonCornerStyle, so Edgebreak is written as "Edge break" through its EnumMember
        /// value.
        /// </summary>
        [JsonProperty("FeatureCornerStyle", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonCornerStyle? FeatureCornerStyle { get; set; }

        [JsonProperty("EntryAngle", NullValueHandling = NullValueHandling.Ignore)]
        public double? EntryAngle { get; set; }

        [JsonProperty("PointAngle", NullValueHandling = NullValueHandling.Ignore)]
        public double? PointAngle { get; set; }

        [JsonProperty("PointAngle_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? PointAngle_Lrng { get; set; }

        [JsonProperty("PointAngle_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? PointAngle_Urng { get; set; }
    }

    /// <summary>
    /// Internal thread: five required values beyond the name, plus optional hole type, notes and
    /// clearance. ThreadStandard and ThreadHand are enums written as text.
    /// </summary>
    public class JsonInternalThread_Stationary : JsonFeatureBase
    {
        [JsonProperty("InternalThread_Stationary_Name", Required = Required.Always)]
        public string InternalThread_Stationary_Name { get; set; } = string.Empty;

        /// <summary>
        /// Here pitch comes before length in the parameter list, whereas
        /// JsonExternalThread_Stationary takes length before pitch. Code that calls these
        /// constructors positionally must follow each order. Named JSON binding is unaffected by
        /// parameter order.
        /// </summary>
        [JsonConstructor]
        public JsonInternalThread_Stationary(string name, JsonThreadStandard threadStandard, double nominalDiameter, double threadPitch, double threadLength, JsonThreadHand threadHand)
        {
            FeatureClass = "InternalThread_Stationary";
            InternalThread_Stationary_Name = name;
            ThreadStandard = threadStandard;
            NominalDiameter = nominalDiameter;
            ThreadPitch = threadPitch;
            ThreadLength = threadLength;
            ThreadHand = threadHand;
        }

        /// <summary>
        /// Required and non-nullable, so the JSON must hold a string that StringEnumConverter maps
        /// to a JsonThreadStandard member. An unknown string makes deserialization throw.
        /// </summary>
        [JsonProperty("ThreadStandard", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonThreadStandard ThreadStandard { get; set; }

        [JsonProperty("NominalDiameter", Required = Required.Always)]
        public double NominalDiameter { get; set; }

        [JsonProperty("ThreadPitch", Required = Required.Always)]
        public double ThreadPitch { get; set; }

        [JsonProperty("ThreadLength", Required = Required.Always)]
        public double ThreadLength { get; set; }

        /// <summary>
        /// Required.Always on a non-nullable enum: a missing key fails, and a present key must read
        /// as "Right" or "Left".
        /// </summary>
        [JsonProperty("ThreadHand", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonThreadHand ThreadHand { get; set; }

        /// <summary>
        /// Same optional hole-type field as the counterbore class, omitted from output when unset.
        /// </summary>
        [JsonProperty("TypeOfHole", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonTypeOfHole? TypeOfHole { get; set; }

        [JsonProperty("Notes", NullValueHandling = NullValueHandling.Ignore)]
        public string Notes { get; set; }

        [JsonProperty("ThreadClearance", NullValueHandling = NullValueHandling.Ignore)]
        public double? ThreadClearance { get; set; }
    }

    /// <summary>
    /// External thread: carries the same required thread data as the internal class but has no
    /// optional members.
    /// </summary>
    public class JsonExternalThread_Stationary : JsonFeatureBase
    {
        [JsonProperty("ExternalThread_Stationary_Name", Required = Required.Always)]
        public string ExternalThread_Stationary_Name { get; set; } = string.Empty;

        /// <summary>
        /// The order here is threadLength, then threadPitch, which is the reverse of the internal
        /// thread constructor. A positional call that swaps them compiles silently because both are
        /// double.
        /// </summary>
        [JsonConstructor]
        public JsonExternalThread_Stationary(string name, JsonThreadStandard threadStandard, double nominalDiameter, double threadLength, double threadPitch, JsonThreadHand threadHand)
        {
            FeatureClass = "ExternalThread_Stationary";
            ExternalThread_Stationary_Name = name;
            ThreadStandard = threadStandard;
            NominalDiameter = nominalDiameter;
            ThreadLength = threadLength;
            ThreadPitch = threadPitch;
            ThreadHand = threadHand;
        }

        /// <summary>
        /// Read and written as text through StringEnumConverter, just as in the internal thread
        /// class.
        /// </summary>
        [JsonProperty("ThreadStandard", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonThreadStandard ThreadStandard { get; set; }

        [JsonProperty("NominalDiameter", Required = Required.Always)]
        public double NominalDiameter { get; set; }

        [JsonProperty("ThreadLength", Required = Required.Always)]
        public double ThreadLength { get; set; }

        [JsonProperty("ThreadPitch", Required = Required.Always)]
        public double ThreadPitch { get; set; }

        [JsonProperty("ThreadHand", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonThreadHand ThreadHand { get; set; }
    }

    /// <summary>
    /// Rotating external face with a single required value, StockToRemove. Start and end diameters
    /// are optional and are omitted on output when null.
    /// </summary>
    public class JsonExternalFace_Rotating : JsonFeatureBase
    {
        [JsonProperty("ExternalFace_Rotating_Name", Required = Required.Always)]
        public string ExternalFace_Rotating_Name { get; set; } = string.Empty;

        /// <summary>
        /// Only name and stockToRemove go through the constructor. EndDiameter and StartDiameter
        /// are set through their property setters after construction, when the JSON contains them.
        /// </summary>
        [JsonConstructor]
        public JsonExternalFace_Rotating(string name, double stockToRemove)
        {
            FeatureClass = "ExternalFace_Rotating";
            ExternalFace_Rotating_Name = name;
            StockToRemove = stockToRemove;
        }

        [JsonProperty("StockToRemove", Required = Required.Always)]
        public double StockToRemove { get; set; }

        /// <summary>
        /// Nullable, so a null value here is distinct from a real diameter of 0. A null is not
        /// written out.
        /// </summary>
        [JsonProperty("EndDiameter", NullValueHandling = NullValueHandling.Ignore)]
        public double? EndDiameter { get; set; }

        [JsonProperty("StartDiameter", NullValueHandling = NullValueHandling.Ignore)]
        public double? StartDiameter { get; set; }
    }

    /// <summary>
    /// Rotating external cylindrical surface. It has the same required stock value as the face
    /// class, plus an optional end diameter and length.
    /// </summary>
    public class JsonExternalCylSurface_Rotating : JsonFeatureBase
    {
        [JsonProperty("ExternalCylSurface_Rotating_Name", Required = Required.Always)]
        public string ExternalCylSurface_Rotating_Name { get; set; } = string.Empty;

        [JsonConstructor]
        public JsonExternalCylSurface_Rotating(string name, double stockToRemove)
        {
            FeatureClass = "ExternalCylSurface_Rotating";
            ExternalCylSurface_Rotating_Name = name;
            StockToRemove = stockToRemove;
        }

        [JsonProperty("StockToRemove", Required = Required.Always)]
        public double StockToRemove { get; set; }

        [JsonProperty("EndDiameter", NullValueHandling = NullValueHandling.Ignore)]
        public double? EndDiameter { get; set; }

        [JsonProperty("Length", NullValueHandling = NullValueHandling.Ignore)]
        public double? Length { get; set; }
    }

    /// <summary>
    /// Rotating external shoulder. Corner radius and stock are required. Angle, the _Lrng and _Urng
    /// radius pair, end diameter and length are optional.
    /// </summary>
    public class JsonExternalShoulder_Rotating : JsonFeatureBase
    {
        [JsonProperty("ExternalShoulder_Rotating_Name", Required = Required.Always)]
        public string ExternalShoulder_Rotating_Name { get; set; } = string.Empty;

        /// <summary>
        /// The JSON key order does not matter. Parameters bind by name, so "StockToRemove" may
        /// appear before "ShoulderCornerRadius".
        /// </summary>
        [JsonConstructor]
        public JsonExternalShoulder_Rotating(string name, double shoulderCornerRadius, double stockToRemove)
        {
            FeatureClass = "ExternalShoulder_Rotating";
            ExternalShoulder_Rotating_Name = name;
            ShoulderCornerRadius = shoulderCornerRadius;
            StockToRemove = stockToRemove;
        }

        [JsonProperty("ShoulderCornerRadius", Required = Required.Always)]
        public double ShoulderCornerRadius { get; set; }

        [JsonProperty("StockToRemove", Required = Required.Always)]
        public double StockToRemove { get; set; }

        [JsonProperty("ShoulderAngle", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderAngle { get; set; }

        [JsonProperty("ShoulderCornerRadius_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Lrng { get; set; }

        [JsonProperty("ShoulderCornerRadius_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Urng { get; set; }

        [JsonProperty("EndDiameter", NullValueHandling = NullValueHandling.Ignore)]
        public double? EndDiameter { get; set; }

        [JsonProperty("Length", NullValueHandling = NullValueHandling.Ignore)]
        public double? Length { get; set; }
    }

    /// <summary>
    /// Rotating internal cylindrical surface. Unlike the external surface class, EndDiameter here
    /// is a required, non-nullable double.
    /// </summary>
    public class JsonInternalCylSurface_Rotating : JsonFeatureBase
    {
        [JsonProperty("InternalCylSurface_Rotating_Name", Required = Required.Always)]
        public string InternalCylSurface_Rotating_Name { get; set; } = string.Empty;

        /// <summary>
        /// endDiameter is a required constructor value here, so input without an "EndDiameter" key
        /// is rejected for this class. The external surface class accepts such input.
        /// </summary>
        [JsonConstructor]
        public JsonInternalCylSurface_Rotating(string name, double endDiameter, double stockToRemove)
        {
            FeatureClass = "InternalCylSurface_Rotating";
            InternalCylSurface_Rotating_Name = name;
            EndDiameter = endDiameter;
            StockToRemove = stockToRemove;
        }

        [JsonProperty("EndDiameter", Required = Required.Always)]
        public double EndDiameter { get; set; }

        [JsonProperty("StockToRemove", Required = Required.Always)]
        public double StockToRemove { get; set; }

        [JsonProperty("Length", NullValueHandling = NullValueHandling.Ignore)]
        public double? Length { get; set; }
    }

    /// <summary>
    /// Rotating internal shoulder. It mirrors the external shoulder, except that EndDiameter is
    /// required and there is no optional StartDiameter.
    /// </summary>
    public class JsonInternalShoulder_Rotating : JsonFeatureBase
    {
        [JsonProperty("InternalShoulder_Rotating_Name", Required = Required.Always)]
        public string InternalShoulder_Rotating_Name { get; set; } = string.Empty;

        /// <summary>
        /// The three doubles bind by name from JSON. In code, their order is radius, then end
        /// diameter, then stock.
        /// </summary>
        [JsonConstructor]
        public JsonInternalShoulder_Rotating(string name, double shoulderCornerRadius, double endDiameter, double stockToRemove)
        {
            FeatureClass = "InternalShoulder_Rotating";
            InternalShoulder_Rotating_Name = name;
            ShoulderCornerRadius = shoulderCornerRadius;
            EndDiameter = endDiameter;
            StockToRemove = stockToRemove;
        }

        [JsonProperty("ShoulderCornerRadius", Required = Required.Always)]
        public double ShoulderCornerRadius { get; set; }

        [JsonProperty("EndDiameter", Required = Required.Always)]
        public double EndDiameter { get; set; }

        [JsonProperty("StockToRemove", Required = Required.Always)]
        public double StockToRemove { get; set; }

        [JsonProperty("ShoulderAngle", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderAngle { get; set; }

        [JsonProperty("ShoulderCornerRadius_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Lrng { get; set; }

        [JsonProperty("ShoulderCornerRadius_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? ShoulderCornerRadius_Urng { get; set; }

        [JsonProperty("Length", NullValueHandling = NullValueHandling.Ignore)]
        public double? Length { get; set; }
    }

    /// <summary>
    /// Rotating external radial groove: depth, width and corner radius are required, and the start
    /// diameter and radius pair are optional.
    /// </summary>
    public class JsonExternalRadialGroove_Rotating : JsonFeatureBase
    {
        [JsonProperty("ExternalRadialGroove_Rotating_Name", Required = Required.Always)]
        public string ExternalRadialGroove_Rotating_Name { get; set; } = string.Empty;

        /// <summary>
        /// Four values go into the constructor. StartDiameter and the _Lrng and _Urng radius
        /// members are filled by their setters afterward if present.
        /// </summary>
        [JsonConstructor]
        public JsonExternalRadialGroove_Rotating(string name, double depthOfGroove, double widthOfGroove, double grooveCornerRadius)
        {
            FeatureClass = "ExternalRadialGroove_Rotating";
            ExternalRadialGroove_Rotating_Name = name;
            DepthOfGroove = depthOfGroove;
            WidthOfGroove = widthOfGroove;
            GrooveCornerRadius = grooveCornerRadius;
        }

        [JsonProperty("DepthOfGroove", Required = Required.Always)]
        public double DepthOfGroove { get; set; }

        [JsonProperty("WidthOfGroove", Required = Required.Always)]
        public double WidthOfGroove { get; set; }

        [JsonProperty("GrooveCornerRadius", Required = Required.Always)]
        public double GrooveCornerRadius { get; set; }

        [JsonProperty("GrooveCornerRadius_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? GrooveCornerRadius_Lrng { get; set; }

        [JsonProperty("GrooveCornerRadius_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? GrooveCornerRadius_Urng { get; set; }

        [JsonProperty("StartDiameter", NullValueHandling = NullValueHandling.Ignore)]
        public double? StartDiameter { get; set; }
    }

    /// <summary>
    /// Rotating internal radial groove. Besides the groove dimensions, Reach and StartDiameter are
    /// required here, whereas StartDiameter is optional in the external groove class.
    /// </summary>
    public class JsonInternalRadialGroove_Rotating : JsonFeatureBase
    {
        [JsonProperty("InternalRadialGroove_Rotating_Name", Required = Required.Always)]
        public string InternalRadialGroove_Rotating_Name { get; set; } = string.Empty;

        /// <summary>
        /// The constructor takes six values. Every numeric one must be present in incoming JSON, or
        /// Newtonsoft throws for the missing Required.Always member.
        /// </summary>
        [JsonConstructor]
        public JsonInternalRadialGroove_Rotating(string name, double depthOfGroove, double widthOfGroove, double grooveCornerRadius, double reach, double startDiameter)
        {
            FeatureClass = "InternalRadialGroove_Rotating";
            InternalRadialGroove_Rotating_Name = name;
            DepthOfGroove = depthOfGroove;
            WidthOfGroove = widthOfGroove;
            GrooveCornerRadius = grooveCornerRadius;
            Reach = reach;
            StartDiameter = startDiameter;
        }

        [JsonProperty("DepthOfGroove", Required = Required.Always)]
        public double DepthOfGroove { get; set; }

        [JsonProperty("WidthOfGroove", Required = Required.Always)]
        public double WidthOfGroove { get; set; }

        [JsonProperty("GrooveCornerRadius", Required = Required.Always)]
        public double GrooveCornerRadius { get; set; }

        [JsonProperty("Reach", Required = Required.Always)]
        public double Reach { get; set; }

        /// <summary>
        /// Required and non-nullable here, unlike the nullable StartDiameter of
        /// JsonExternalRadialGroove_Rotating. A 0 is written out rather than omitted.
        /// </summary>
        [JsonProperty("StartDiameter", Required = Required.Always)]
        public double StartDiameter { get; set; }

        [JsonProperty("GrooveCornerRadius_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? GrooveCornerRadius_Lrng { get; set; }

        [JsonProperty("GrooveCornerRadius_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? GrooveCornerRadius_Urng { get; set; }
    }

    /// <summary>
    /// Rotating external axial groove. It has the same groove dimensions as the radial kinds, plus
    /// a required InnerDiameter and an optional corner-radius pair.
    /// </summary>
    public class JsonExternalAxialGroove_Rotating : JsonFeatureBase
    {
        [JsonProperty("ExternalAxialGroove_Rotating_Name", Required = Required.Always)]
        public string ExternalAxialGroove_Rotating_Name { get; set; } = string.Empty;

        /// <summary>
        /// innerDiameter binds to the "InnerDiameter" key. Leaving it out of input fails
        /// deserialization, because the property is Required.Always.
        /// </summary>
        [JsonConstructor]
        public JsonExternalAxialGroove_Rotating(string name, double depthOfGroove, double widthOfGroove, double grooveCornerRadius, double innerDiameter)
        {
            FeatureClass = "ExternalAxialGroove_Rotating";
            ExternalAxialGroove_Rotating_Name = name;
            DepthOfGroove = depthOfGroove;
            WidthOfGroove = widthOfGroove;
            GrooveCornerRadius = grooveCornerRadius;
            InnerDiameter = innerDiameter;
        }

        [JsonProperty("DepthOfGroove", Required = Required.Always)]
        public double DepthOfGroove { get; set; }

        [JsonProperty("WidthOfGroove", Required = Required.Always)]
        public double WidthOfGroove { get; set; }

        [JsonProperty("GrooveCornerRadius", Required = Required.Always)]
        public double GrooveCornerRadius { get; set; }

        [JsonProperty("InnerDiameter", Required = Required.Always)]
        public double InnerDiameter { get; set; }

        [JsonProperty("GrooveCornerRadius_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? GrooveCornerRadius_Lrng { get; set; }

        [JsonProperty("GrooveCornerRadius_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? GrooveCornerRadius_Urng { get; set; }
    }

    /// <summary>
    /// Rotating part-off: requires only a start diameter. The end diameter is optional and omitted
    /// when null.
    /// </summary>
    public class JsonPartOff_Rotating : JsonFeatureBase
    {
        [JsonProperty("PartOff_Rotating_Name", Required = Required.Always)]
        public string PartOff_Rotating_Name { get; set; } = string.Empty;

        /// <summary>
        /// Only startDiameter is a constructor value besides the name. EndDiameter stays null
        /// unless the JSON or a caller sets it.
        /// </summary>
        [JsonConstructor]
        public JsonPartOff_Rotating(string name, double startDiameter)
        {
            FeatureClass = "PartOff_Rotating";
            PartOff_Rotating_Name = name;
            StartDiameter = startDiameter;
        }

        [JsonProperty("StartDiameter", Required = Required.Always)]
        public double StartDiameter { get; set; }

        [JsonProperty("EndDiameter", NullValueHandling = NullValueHandling.Ignore)]
        public double? EndDiameter { get; set; }
    }

    /// <summary>
    /// Rotating circular hole: depth and diameter are required. Hole type, the diameter _Lrng and
    /// _Urng pair, entry angle and point-angle values are optional. These optional members match
    /// those of the counterbore class.
    /// </summary>
    public class JsonCircularHole_Rotating : JsonFeatureBase
    {
        [JsonProperty("CircularHole_Rotating_Name", Required = Required.Always)]
        public string CircularHole_Rotating_Name { get; set; } = string.Empty;

        /// <summary>
        /// Two required doubles bind by name. The optional members are assigned after construction
        /// when present.
        /// </summary>
        [JsonConstructor]
        public JsonCircularHole_Rotating(string name, double holeDepth, double holeDiameter)
        {
            FeatureClass = "CircularHole_Rotating";
            CircularHole_Rotating_Name = name;
            HoleDepth = holeDepth;
            HoleDiameter = holeDiameter;
        }

        [JsonProperty("HoleDepth", Required = Required.Always)]
        public double HoleDepth { get; set; }

        [JsonProperty("HoleDiameter", Required = Required.Always)]
        public double HoleDiameter { get; set; }

        /// <summary>
        /// Written as enum text when set and left out when null. This is the same handling as the
        /// TypeOfHole members in the stationary classes.
        /// </summary>
        [JsonProperty("TypeOfHole", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public JsonTypeOfHole? TypeOfHole { get; set; }

        [JsonProperty("HoleDiameter_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? HoleDiameter_Lrng { get; set; }

        [JsonProperty("HoleDiameter_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? HoleDiameter_Urng { get; set; }

        [JsonProperty("EntryAngle", NullValueHandling = NullValueHandling.Ignore)]
        public double? EntryAngle { get; set; }

        [JsonProperty("PointAngle", NullValueHandling = NullValueHandling.Ignore)]
        public double? PointAngle { get; set; }

        [JsonProperty("PointAngle_Lrng", NullValueHandling = NullValueHandling.Ignore)]
        public double? PointAngle_Lrng { get; set; }

        [JsonProperty("PointAngle_Urng", NullValueHandling = NullValueHandling.Ignore)]
        public double? PointAngle_Urng { get; set; }
    }
}
