/*
 * Defines indexable milling tool classes derived from IndexableEndMill, each built from a
 * ToolAssembly, plus a helper for insert geometry. Only the face mill changes behaviour: its
 * maximum cutting diameter is first computed from DC, the insert's polygon shape, its inscribed
 * diameter and the cutting edge angle. If that is impossible it uses DCX, and if DCX was missing
 * it uses DC with a warning. IndexableThread adds thread properties read from tool and insert
 * properties. InsertHelper turns an insert shape type into a corner count, a tip angle and an edge
 * length.
 */
using System;
using System.Text;
using DRATEREX.EspritTool.PropertyDefaults;
using DRATEREX.LordeVel.MiviNorReader.Output;

namespace DRATEREX.EspritTool.IsoTools
{
    /// <summary>
    /// 正面フライス。TOOL_ADAPTER(1) INDEX_FACE_MILL(1) INDEXABLE_INSERT(1)
    /// </summary>
    public class MILL_INDEX_FACE_MILL : IndexableEndMill
    {
        public MILL_INDEX_FACE_MILL(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }

        /// <summary>
        /// 最大切削径〔DCX(mm)〕
        /// 多角形インサートの場合は DC、インサートの1辺の長さ、切れ刃角から算出し、
        /// それ以外は DCX を使用する。DCX が無い場合は DC を使用する。
        /// </summary>
        public override ValueEx<double> MaximumCuttingDiameter
        {
            get
            {
                // A polygon insert takes precedence over any stored DCX; the calculation returns
                // null for every other insert shape, including round.
                var calculatedValue = CalculateDcxFromDc();
                if (calculatedValue != null)
                {
                    return calculatedValue;
                }
                var dcxValue = this.ToolProperties.GetDouble("DCX", false);
                // When DCX was absent and a default was substituted, DCX is re-flagged as a
                // missing property with an alternative used at warning level, and the DC value is
                // returned with both DC and that flagged DCX recorded as its sources.
                if (dcxValue.UsedDefaultValueSubstitutions())
                {
                    dcxValue = dcxValue.ResetDefaultSubstituteValue("DCX", SubstituteReason.MissingPropertyUsedAlternative, SubstituteWarningLevel.Warning);
                    var dcValue = this.ToolProperties.GetDouble("DC", false);
                    return ValueExBase.CreateDependent(dcValue.Value, dcValue, dcxValue);
                }
                else
                {
                    return dcxValue;
                }
            }
        }

        /// <summary>
        /// DCが指定される場合の最大切削径（DCXの計算式を適用する場合）を計算します。
        /// 多角形インサートの場合のみ、DCXの計算が可能です。
        /// 
        /// DCX = DC + 2 * インサートの1辺の長さ * cos(工具の切れ刃角)
        /// </summary>
        private ValueEx<double> CalculateDcxFromDc()
        {
            var toolDCValueEx = this.ToolProperties.GetDouble("DC", false);
            var insertTypeValueEx = this.GetInsertType();
            var insertInscribedDiameterEx = this.InscribedInsertDiameter;
            // Returns null unless the insert type is triangle, square, pentagon, hexagon or
            // octagon, which sends the caller to the DCX fallback.
            var insertEdgeLength = InsertHelper.GetPolygonInsertEdgeLength(insertTypeValueEx.Value, insertInscribedDiameterEx.Value);
            if (insertEdgeLength.HasValue)
            {
                var angle = this.ToolCuttingEdgeAngle;
                // The angle is converted from degrees to radians. Example: DC 50, square insert
                // with inscribed diameter 12 gives edge 12; at 45° this is 50 + 2 * 12 * 0.7071 ≈
                // 66.97, while at 90° the cosine is zero and DCX equals DC.
                var dcx = toolDCValueEx.Value + 2 * insertEdgeLength.Value * Math.Cos(Math.PI * angle.Value / 180);
                return ValueExBase.CreateDependent(dcx, insertTypeValueEx, insertInscribedDiameterEx, angle, toolDCValueEx);
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// シェルフライス。TOOL_ADAPTER(1) INDEX_SHOULDER(1) INDEXABLE_INSERT(1)
    /// </summary>
    public class MILL_INDEX_SHOULDER : IndexableEndMill
    {
        public MILL_INDEX_SHOULDER(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }
    }

    /// <summary>
    /// シェルフライス属性(2列)。TOOL_ADAPTER(1) INDEX_SHOULDER_MULTI_ROWS(1) INDEXABLE_INSERT(1)
    /// </summary>
    public class MILL_INDEX_SHOULDER_MULTI_ROWS : IndexableEndMill
    {
        public MILL_INDEX_SHOULDER_MULTI_ROWS(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }
    }

    /// <summary>
    /// フルスロットフライス。TOOL_ADAPTER(1) INDEX_FULL_SLOT(1) INDEXABLE_INSERT(1)
    /// </summary>
    public class MILL_INDEX_FULL_SLOT : IndexableEndMill
    {
        public MILL_INDEX_FULL_SLOT(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }
    }

    /// <summary>
    /// ハーフスロットフライス。TOOL_ADAPTER(1) INDEX_HALF_SLOT(1) INDEXABLE_INSERT(1)
    /// </summary>
    public class MILL_INDEX_HALF_SLOT : IndexableEndMill
    {
        public MILL_INDEX_HALF_SLOT(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }
    }

    /// <summary>
    /// Shared base for indexable thread mills: thread size comes from the tool's TDZ, and the
    /// thread angle is the insert's PNA with 90 supplied as its default.
    /// </summary>
    public abstract class IndexableThread : IndexableEndMill
    {
        protected IndexableThread(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {

        }
        /// <summary>
        /// インデックスタップ属性
        /// 呼びサイズ(名称)[単位なし]
        /// </summary>
        protected virtual ValueEx<string> ThreadDiameterSize => this.ToolProperties.GetString("TDZ");

        /// <summary>
        /// インデックスタップ属性
        /// 切削長さ(mm)
        /// 工具の "THL", "APMX"、インサートの "INSL", "L" の順に使用
        /// </summary>
        public virtual ValueEx<double> ThreadCuttingLength => this.GetItemThenInsertDoublePropertyEx("THL,APMX", "INSL,L");

        /// <summary>
        /// インデックスタップ属性
        /// ねじ山角度(°)
        /// </summary>
        public virtual ValueEx<double> ThreadAngle => this.InsertProperties.GetDouble("PNA", 90, 90, false);
    }

    /// <summary>
    /// フライスのタップ属性
    /// IndexableThread 属性
    /// TOOL_ADAPTER(1) INDEX_THREADING(1) INDEXABLE_INSERT(1)
    /// </summary>
    public class MILL_INDEX_THREADING : IndexableThread
    {
        public MILL_INDEX_THREADING(ToolAssembly inToolAssembly) : base(inToolAssembly)
        {
        }
    }

    /// <summary>
    /// Insert geometry is derived only from the regular-polygon corner count; shapes outside the
    /// switch yield null from every method here except the round case of the tip angle.
    /// </summary>
    internal static class InsertHelper
    {
        /// <summary>
        /// 多角形インサートの角数を取得する。多角形でない場合は null。
        /// </summary>
        public static int? GetInsertPolygonNumber(MCType insertType)
        {
            // INSERT_ROUND has no case here, so it is treated as non-polygon and gets null.
            switch (insertType)
            {
                case MCType.INSERT_OCTOGONAL:
                    return 8;
                case MCType.INSERT_HEXAGONAL:
                    return 6;
                case MCType.INSERT_PENTAGONAL:
                    return 5;
                case MCType.INSERT_SQUARE:
                    return 4;
                case MCType.INSERT_TRIANGLE:
                    return 3;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the interior angle of the regular polygon: triangle 180 - 120 = 60, square 90,
        /// hexagon 120, octagon 135.
        /// </summary>
        public static double? GetInsertTipAngleDeg(MCType insertType)
        {
            var cornerCount = GetInsertPolygonNumber(insertType);
            if(cornerCount.HasValue)
            {
                // 正多角形の内角
                return 180 - 360d / cornerCount.Value;
            }
            if (insertType == MCType.INSERT_ROUND)
            {
                // 円形は90とする
                return 90;
            }

            // default for double? is null, meaning no tip angle is known for this shape.
            return default;
        }

        /// <summary>
        /// インサートの内接インサート径と、角数のタイプから、辺の長さを計算する
        /// </summary>
        public static double? GetPolygonInsertEdgeLength(MCType insertType, double inscribedDiameter)
        {
            var cornerCount = GetInsertPolygonNumber(insertType);
            if(cornerCount.HasValue)
            {
                // The edge of a regular polygon whose inscribed circle has diameter d is d * tan(π
                // / n); a triangle with d = 10 gives about 17.32, and a square gives an edge equal
                // to d.
                return inscribedDiameter * Math.Tan(Math.PI / cornerCount.Value);
            }
            return default;
        }
    }
}
