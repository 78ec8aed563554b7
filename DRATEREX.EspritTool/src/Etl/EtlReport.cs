/*
 * Builds the semicolon-separated text of a tool operation report in a StringBuilder. An element is
 * written as its value followed by "; ", and the last element of a line by ";" and a newline.
 * Indentation is added only when the buffer currently ends at a line start. Begin and End calls
 * raise and lower the shared _indent counter, so callers must pair them for later lines to indent
 * correctly. Multi-line text goes into BEGIN_STRING blocks with one ":"-prefixed line per text
 * line, and tool profiles go into BEGIN_CUSTOM_GEO blocks of numbered values.
 */
using System.Globalization;
using System.Text;
using DRATEREX.EspritTool.Etl.EspritEnums;
using DRATEREX.LordeVel.MiviNorReader.Profile;

namespace DRATEREX.EspritTool.Etl
{
    internal class EtlReport
    {
        private readonly StringBuilder _report = new StringBuilder();
        private string _indentString = "   ";
        /// <summary>
        /// Number of indent strings written at the start of each new line.
        /// </summary>
        private int _indent;

        public void Clear()
        {
            _report.Clear();
        }

        public override string ToString()
        {
            return _report.ToString();
        }

        /// <summary>
        /// Writes the process header line; it leaves the indent unchanged and has no matching end
        /// call.
        /// </summary>
        public void BeginProcess(string processName)
        {
            AppendElement("BEGIN_PROCESS");
            AppendElement("Process Name");
            AppendElementEol(processName);
        }

        /// <summary>
        /// For tool type value 3 named Drill this writes "BEGIN_OPERATION; 3; Drill; 0;".
        /// Everything up to EndOperation is indented one level deeper.
        /// </summary>
        public void BeginOperation(ToolTechnologyType toolType, string toolName)
        {
            AppendElement("BEGIN_OPERATION");
            AppendElement(((int)toolType).ToString(CultureInfo.InvariantCulture));
            AppendElement(toolName);
            AppendElementEol("0");
            _indent++;
        }

        /// <summary>
        /// The line is written before the indent drops, so END_OPERATION stays at the inner level.
        /// </summary>
        public void EndOperation()
        {
            AppendElementEol("END_OPERATION");
            _indent--;
        }

        public void BeginAttributes()
        {
            AppendElementEol("BEGIN_ATTRIBUTES");
            _indent++;
        }

        /// <summary>
        /// As with EndOperation, END_ATTRIBUTES is written at the inner level before the indent
        /// drops.
        /// </summary>
        public void EndAttributes()
        {
            AppendElementEol("END_ATTRIBUTES");
            _indent--;
        }

        public void Version(string major, string minor)
        {
            AppendElementEol("BEGIN_VERSION");
            _indent++;

            AppendElement("MAJOR_VERSION");
            AppendElementEol(major);

            AppendElement("MINOR_VERSION");
            AppendElementEol(minor);

            // Here the indent drops first, so END_VERSION lines up with BEGIN_VERSION.
            _indent--;
            AppendElementEol("END_VERSION");
        }

        /// <summary>
        /// A numeric value ends the line after the name and code. A string value ends it with an
        /// empty element and follows it with a BEGIN_STRING block for the same code.
        /// </summary>
        public void Parameter(EtlParameter parameter)
        {
            AppendElement(parameter.ClCode.Name);
            AppendElement(parameter.ClCode.Code.ToString(CultureInfo.InvariantCulture));
            if (parameter.IsString)
            {
                AppendElementEol("");
                String(parameter.ToString(), parameter.ClCode.Code);
            }
            else
            {
                AppendElementEol(parameter.ToString());
            }
        }

        /// <summary>
        /// Writes one attribute line from the name, caption and value, with fixed fields around
        /// them.
        /// </summary>
        public void CustomProperty(EtlCustomStringProperty property)
        {
            AppendElement(property.Name);
            AppendElement(property.Caption);
            AppendElement("80");
            AppendElement("String");
            AppendElement(property.Value);
            AppendElementEol("(null)");
        }

        public void String(string value, int clCode)
        {
            AppendElement("BEGIN_STRING");
            AppendElement(clCode.ToString(CultureInfo.InvariantCulture));
            AppendElementEol("");
            _indent++;

            // Blank or null text still produces a block containing one bare ":" line, so the block
            // is never empty.
            if (string.IsNullOrWhiteSpace(value))
            {
                StringElement(null);
            }
            else
            {
                // Splits only on Environment.NewLine, which is also what
                // EtlTool.AppendNewLineToParameter joins with; any other line break stays inside
                // one line.
                var lines = value.Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None);
                foreach (var line in lines)
                {
                    StringElement(line);
                }
            }

            _indent--;
            AppendElementEol("END_STRING");
        }

        public void ToolGeometry(System.Collections.Generic.IEnumerable<ProfileElement> profile)
        {
            AppendElement("BEGIN_CUSTOM_GEO");
            AppendElement(ClCode.ToolGeometry.Code.ToString(CultureInfo.InvariantCulture));
            AppendElementEol("");
            _indent++;

            foreach (var profileElement in profile)
            {
                AppendProfileElement(profileElement);
            }

            _indent--;
            AppendElementEol("END_CUSTOM_GEO");
        }

        private void AppendProfileElement(ProfileElement profileElement)
        {
            AppendElementEol("BEGIN_CUSTOM_GEO_ITEM");
            _indent++;
            // The converter throws ArgumentOutOfRangeException for elements other than arcs and
            // segments, which aborts the whole report.
            var converter = new ProfileElementConverter();
            var converted = converter.ConvertToEtlElement(profileElement);

            AppendElement("Type");
            AppendElement("");
            AppendElementEol(((int)converted.Type).ToString(CultureInfo.InvariantCulture));
            for (int i = 0; i < converted.Elements.Length; i++)
            {
                AppendElement("Element");
                // Indices are two-digit, so the fifteen values of a converted element are numbered
                // 00 to 14.
                AppendElement(i.ToString("00"));
                AppendElementEol(converted.Elements[i].ToString(CultureInfo.InvariantCulture));
            }

            _indent--;
            AppendElementEol("END_CUSTOM_GEO_ITEM");
        }

        private void StringElement(string line)
        {
            ApplyIndent();
            // Whitespace-only lines are written as a bare ":" and lose their content.
            if (!string.IsNullOrWhiteSpace(line))
            {
                _report.Append(":");
                _report.AppendLine(line);
            }
            else
            {
                _report.AppendLine(":");
            }
        }

        private void AppendElement(string element)
        {
            if (IsOnNewLine())
            {
                ApplyIndent();
            }

            _report.Append(element);
            _report.Append("; ");
        }

        private void AppendElementEol(string element)
        {
            if (IsOnNewLine())
            {
                ApplyIndent();
            }

            _report.Append(element);
            _report.AppendLine(";");
        }

        private void ApplyIndent()
        {
            for (var i = _indent; i > 0; i--)
            {
                _report.Append(_indentString);
            }
        }

        /// <summary>
        /// Compares the end of the buffer with Environment.NewLine from the last character
        /// backwards; an empty buffer counts as being at a line start.
        /// </summary>
        private bool IsOnNewLine()
        {
            var ln = System.Environment.NewLine;
            var cur = _report.Length - 1;

            if (cur == -1)
            {
                return true;
            }

            for (var i = ln.Length - 1; i >= 0; i--)
            {
                if (cur > 0 && _report[cur] != ln[i])
                {
                    return false;
                }

                cur--;
            }

            return true;
        }
    }
}
