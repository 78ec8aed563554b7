/*
 * Models one machining feature as a set of named string attributes plus two item lists, one for
 * parameters and one for tool assemblies. Read fills all three from a machiningFeature subtree. It
 * takes element attributes into the attribute list and hands the parameters and toolAssemblies
 * children to Items.Read. Write emits the same shape back, with featureId as its integer value.
 * The typed properties are views over the attribute list, so a getter returns an empty string
 * until its attribute has been read or set.
 */
namespace DRATEREX.LordeVel.MiviNorReader.Features
{
    using System.Xml;
    using DRATEREX.LordeVel.MiviNorReader.Xml;

    public class MachiningFeature
    {
        /// <summary>
        /// Ordered name/value pairs behind FeatureId, FeatureType, ExternalId, Unit and Name; the
        /// setters replace an existing entry in place.
        /// </summary>
        private readonly Attributes _attributes;
        private readonly Items _parameters;
        private readonly Items _toolAssemblies;

        public MachiningFeature()
        {
            _attributes = new Attributes();
            _parameters = new Items();
            _toolAssemblies = new Items();
        }

        public EnumFeatureType FeatureId
        {
            get
            {
                // Enum.Parse accepts either a member name or its numeric text, so both
                // "Straight_Slot" and "13" read back as Straight_Slot; when featureId is absent
                // the lookup yields an empty string and Parse throws.
                return (EnumFeatureType)System.Enum.Parse(typeof(EnumFeatureType), _attributes.FindAttributeStringValue("featureId"));
            }
            set
            {
                // Stores the member name, e.g. "TSlot", while Write emits the integer 16; the
                // getter reads either form back.
                _attributes.AddOrReplace("featureId", value.ToString());
            }
        }

        public string FeatureType
        {
            get => _attributes.FindAttributeStringValue("featureType");
            set => _attributes.AddOrReplace("featureType", value);
        }

        public string ExternalId
        {
            get => _attributes.FindAttributeStringValue("externalId");
            set => _attributes.AddOrReplace("externalId", value);
        }

        public string Unit
        {
            get => _attributes.FindAttributeStringValue("unit");
            set => _attributes.AddOrReplace("unit", value);
        }

        public string Name
        {
            get => _attributes.Name;
            set => _attributes.Name = value;
        }
        public void AddParameter(string inName, string inDescription, string inValue)
        {
            var param = new Xml.Item()
            {
                Tag = "parameter",
                Name = inName,
                Description = inDescription,
                Value = inValue
            };
            _parameters.Add(param);
        }
        public void AddParameter(string inName, string inDescription, double paramValue)
        {
            // Formats with the invariant culture, so 2.5 is stored as "2.5" whatever the thread
            // culture is, matching the invariant parsing in Item and Items.
            AddParameter(inName, inDescription, paramValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// MachiningFeatures passes a fresh subtree positioned before the machiningFeature element,
        /// so the first pass picks up that element's own attributes. Attributes of any other
        /// element outside the two handled lists are merged into the same list, and a later value
        /// overwrites an earlier one of the same name.
        /// </summary>
        public void Read(XmlReader inXmlReader)
        {
            // Move to next node
            while (inXmlReader.Read())
            {
                // Move to first attribute.
                while (inXmlReader.MoveToNextAttribute())
                {
                    _attributes.AddOrReplace(inXmlReader.Name, inXmlReader.Value);
                }

                // After the attribute loop the reader sits on an attribute; IsStartElement calls
                // MoveToContent, which returns it to the owning element, so Name below is the
                // element name.
                if (inXmlReader.IsStartElement())
                {
                    switch (inXmlReader.Name)
                    {
                        case "parameters":
                            // The subtree keeps Items.Read inside the parameters element; closing
                            // it leaves this reader on the end tag, so the outer loop carries on
                            // with the next sibling.
                            var parametersReader = inXmlReader.ReadSubtree();
                            // Steps onto the parameters element itself so that the first Read in
                            // Items.Read lands on a child; without it the whole wrapper would
                            // become a single Item.
                            parametersReader.Read();
                            _parameters.Read(parametersReader);
                            parametersReader.Close();
                            break;
                        case "toolAssemblies":
                            var toolAssembliesReader = inXmlReader.ReadSubtree();
                            toolAssembliesReader.Read();
                            _toolAssemblies.Read(toolAssembliesReader);
                            toolAssembliesReader.Close();
                            break;
                    }
                }

            }

        }

        public void Write(XmlWriter inXmlWriter)
        {
            // Each attribute is written even when unset, as an empty string; the FeatureId getter
            // throws here if featureId was never read or set.
            inXmlWriter.WriteStartElement("machiningFeature");

            inXmlWriter.WriteAttributeString("featureId", ((int)FeatureId).ToString());
            inXmlWriter.WriteAttributeString("featureType", FeatureType);
            inXmlWriter.WriteAttributeString("externalId", ExternalId);
            inXmlWriter.WriteAttributeString("unit", Unit);
            inXmlWriter.WriteAttributeString("name", Name);

            // Items.Write wraps the parameter items in a parameters element.
            _parameters.Write(inXmlWriter);

            // Tool assemblies are written as plain Item elements inside their own wrapper rather
            // than through Items.Write, which would name the wrapper parameters.
            inXmlWriter.WriteStartElement("toolAssemblies");
            foreach (var toolAssembly in _toolAssemblies)
            {
                toolAssembly.Write(inXmlWriter);
            }
            inXmlWriter.WriteEndElement();

            inXmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The explicit values are what Write emits for featureId. The numbering has gaps, and a
        /// numeric featureId with no member here still parses and casts to this type without error.
        /// </summary>
        public enum EnumFeatureType
        {
            None = 0,
            General_Closed_Pocket = 3,
            General_Open_Pocket = 4,
            Cylindrical_Pocket = 5,
            Straight_Shoulder = 10,
            Contoured_Shoulder = 11,
            Straight_Slot = 13,
            Curve_Slot = 14,
            TSlot = 16,
            Planar_Surface = 18,
            Convex_Contour_Surface = 20,
            General_Contour_Surface = 21,
            Straight_Chamfer = 23,
            Planar_Contour_Chamfer = 24,
            ThreeD_Profile_Chamfer = 25,
            Simple_Blind_Hole = 27,
            Countersunk_Blind_Hole = 28,
            Counterbore_Blind_Hole = 29,
            Threaded_Blind_Hole = 30,
            Simple_Thru_Hole = 31,
            Countersunk_Thru_Hole = 32,
            Counterbore_Thru_Hole = 33,
            Threaded_Thru_Hole = 34,
            ThreeD_Profile = 42,
            OD_Planar_Face_From_Solid = 44,
            OD_Planar_Face_From_Tube = 45,
            OD_Simple_Cylinder = 49,
            OD_Increasing_Profile = 51,
            OD_General_Profile = 52,
            OD_Rectangular_Face_Groove = 54,
            OD_General_Face_Groove = 55,
            OD_Cut_Off_Solid = 57,
            OD_Cut_Off_Tube = 58,
            OD_Thread = 60,
            ID_Simple_Blind_Hole = 62,
            ID_Simple_Thru_Hole = 63,
            ID_Taper_Profile = 65,
            ID_Bottle_Profile = 66,
            ID_Thread = 68,
            OD_Simple_Cylindrical_Surface = 74,
            OD_Cylindrical_Surface_with_Shoulder = 75,
            OD_VGroove = 76,
            ID_Blind_Hole_with_flat_bottom = 77,
            ID_Blind_Hole_with_flat_bottom_from_predrilled_hole = 78,
            ID_Blind_Hole_with_undefined_shape = 79,
            ID_Center_Hole = 81,
            ID_Rectangular_Face_Groove = 83,
            ID_General_Face_Groove = 84,
            OD_Rectangular_Groove = 1096,
            ID_Rectangular_Groove = 1098,
            Hole_Circular_Interpolation = 1000,
        };
    }
}
