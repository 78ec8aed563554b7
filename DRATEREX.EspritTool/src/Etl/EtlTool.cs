/*
 * Collects the parameters, custom attributes and optional profile geometry of one tool and
 * serializes them through EtlReport. Parameters sit in a dictionary keyed by ClCode number, so a
 * later parameter with the same code replaces the earlier one. Custom properties are keyed by name
 * in the same way. ToString writes the operation header and version, then each parameter. The
 * geometry block is inserted right after the ToolGeometry parameter when geometry is set, followed
 * by the attributes and the closing line.
 */
using System.Collections.Generic;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.LordeVel.MiviNorReader.Output;
using DRATEREX.LordeVel.MiviNorReader.Profile;

namespace DRATEREX.EspritTool.Etl
{
    public class EtlTool
    {
        /// <summary>
        /// The tool name and unit are stored as ordinary parameters. The ToolName getter indexes
        /// the ToolId entry directly, so that entry must stay in the dictionary.
        /// </summary>
        public EtlTool(ToolTechnologyType toolTechnologyType, string toolName, ToolAssembly.UnitType toolUnit)
        {
            ToolTechnologyType = toolTechnologyType;

            AddOrUpdateParameter(new EtlParameter(ClCode.ToolId, toolName));
            // The unit enum is stored as its numeric value.
            AddOrUpdateParameter(new EtlParameter(ClCode.ToolUnit, (decimal)toolUnit));
        }

        public ToolTechnologyType ToolTechnologyType { get; }

        
        public string MinorVersion { get; set; } = "0";
        public string MajorVersion { get; set; } = "1";

        /// <summary>
        /// Keyed by ClCode.Code; parameters are written in this dictionary's enumeration order.
        /// </summary>
        private readonly Dictionary<int, EtlParameter> _parameters = new Dictionary<int, EtlParameter>();

        public IEnumerable<EtlParameter> Parameters => _parameters.Values;

        private readonly Dictionary<string, EtlCustomStringProperty> _customProperties =
            new Dictionary<string, EtlCustomStringProperty>();

        public IEnumerable<EtlCustomStringProperty> CustomProperties => _customProperties.Values;

        public string ToolName
        {
            get => _parameters[ClCode.ToolId.Code].StringValue ?? string.Empty;
            set => AddOrUpdateParameter(new EtlParameter(ClCode.ToolId, value));
        }

        /// <summary>
        /// This is written only when a ToolGeometry parameter is also present; geometry alone
        /// produces no block.
        /// </summary>
        public IList<ProfileElement> ToolGeometry { get; set; }

        public void AddOrUpdateParameter(EtlParameter parameter)
        {
            _parameters[parameter.ClCode.Code] = parameter;
        }

        public bool RemoveParameter(int clCode)
        {
            return _parameters.Remove(clCode);
        }

        /// <summary>
        /// With "A" stored and "B" passed, the stored value becomes "A", a newline, then "B". With
        /// no entry, or an empty or null one, the line alone is stored. A numeric parameter has a
        /// null StringValue, so it is replaced by a string parameter holding only the line.
        /// </summary>
        public void AppendNewLineToParameter(ClCode clCode, string line)
        {
            var val = line;
            if (_parameters.ContainsKey(clCode.Code))
            {
                var existing = _parameters[clCode.Code].StringValue;
                if (!string.IsNullOrEmpty(existing))
                {
                    val = existing + System.Environment.NewLine + line;
                }
            }

            _parameters[clCode.Code] = new EtlParameter(clCode, val);
        }

        public void AddOrUpdateCustomProperty(EtlCustomStringProperty property)
        {
            _customProperties[property.Name] = property;
        }

        /// <summary>
        /// Keeps any existing parameter for the code. AddParametersIfNew therefore keeps the first
        /// of repeated codes, while AddOrUpdateParameters keeps the last.
        /// </summary>
        public void AddParameterIfNew(EtlParameter parameter)
        {
            if (!_parameters.ContainsKey(parameter.ClCode.Code))
            {
                _parameters.Add(parameter.ClCode.Code, parameter);
            }
        }

        public void AddOrUpdateParameters(IEnumerable<EtlParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                _parameters[parameter.ClCode.Code] = parameter;
            }
        }

        public void AddParametersIfNew(IEnumerable<EtlParameter> parameters)
        {
            foreach (var parameter in parameters)
            {
                AddParameterIfNew(parameter);
            }
        }

        public string ToString(string processName)
        {
            var builder = new EtlReport();
            // Null skips the process header, which is what the parameterless ToString relies on.
            if (processName != null)
            {
                builder.BeginProcess(processName);
            }

            builder.BeginOperation(ToolTechnologyType, ToolName);
            builder.Version(MajorVersion, MinorVersion);

            foreach (var parameter in _parameters.Values)
            {
                builder.Parameter(parameter);
                if (parameter.ClCode == ClCode.ToolGeometry && ToolGeometry != null)
                {
                    builder.ToolGeometry(ToolGeometry);
                }
            }

            builder.BeginAttributes();

            foreach (var parameter in _customProperties.Values)
            {
                builder.CustomProperty(parameter);
            }

            builder.EndAttributes();

            builder.EndOperation();

            return builder.ToString();
        }

        public override string ToString()
        {
            return ToString(null);
        }
    }
}
