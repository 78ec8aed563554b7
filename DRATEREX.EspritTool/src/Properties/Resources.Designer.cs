namespace DRATEREX.EspritTool.Properties {
    /// <summary>
    ///   Дополнительный класс для поиска локализованных строк и пр.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DRATEREX.EspritTool.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгим типом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Property &apos;Angle-IS&apos; has ISO-letter &apos;{0}&apos; from technology system too old. Check the KomTechPrint version..
        /// </summary>
        public static string AnISOPropNotCorrespondToAnyISOLetter {
            get {
                return ResourceManager.GetString("AnISOPropNotCorrespondToAnyISOLetter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Components.
        /// </summary>
        public static string Components {
            get {
                return ResourceManager.GetString("Components", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на EDPs.
        /// </summary>
        public static string EDPs {
            get {
                return ResourceManager.GetString("EDPs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ESPRITEDGE.
        /// </summary>
        public static string ESPRITEDGE {
            get {
                return ResourceManager.GetString("ESPRITEDGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CF_CONST_AP.
        /// </summary>
        public static string FsAxialDepthOfCut {
            get {
                return ResourceManager.GetString("FsAxialDepthOfCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CF_CONST_COMMENT.
        /// </summary>
        public static string FsCommentHeader {
            get {
                return ResourceManager.GetString("FsCommentHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CF_CONST_VC.
        /// </summary>
        public static string FsCuttingSpeed {
            get {
                return ResourceManager.GetString("FsCuttingSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CF_CONST_FN.
        /// </summary>
        public static string FsFeedPerRevolution {
            get {
                return ResourceManager.GetString("FsFeedPerRevolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CF_CONST_FZ.
        /// </summary>
        public static string FsFeedPerTooth {
            get {
                return ResourceManager.GetString("FsFeedPerTooth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CF_CONST_FR.
        /// </summary>
        public static string FsFeedRate {
            get {
                return ResourceManager.GetString("FsFeedRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CF_CONST_AE.
        /// </summary>
        public static string FsRadialWidthOfCut {
            get {
                return ResourceManager.GetString("FsRadialWidthOfCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CF_CONST_N.
        /// </summary>
        public static string FsSpindleSpeed {
            get {
                return ResourceManager.GetString("FsSpindleSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Property &apos;DOUBLE (ALFN)&apos; not defined and used default.
        /// </summary>
        public static string InsertClearanceAngle {
            get {
                return ResourceManager.GetString("InsertClearanceAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert &apos;{0}&apos; is not supported. Exported as &apos;None&apos;..
        /// </summary>
        public static string InsertTypeNotSupported {
            get {
                return ResourceManager.GetString("InsertTypeNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Milling toll can only be of one of 2 types: Milling Tool or Custom.
        /// </summary>
        public static string InvalidToolType {
            get {
                return ResourceManager.GetString("InvalidToolType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Mivinor.
        /// </summary>
        public static string MiviNor {
            get {
                return ResourceManager.GetString("MiviNor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на There is no predefined mapping for IFS property &apos;{0}&apos;.
        /// </summary>
        public static string NoPredefinedMappingForIFSProperty {
            get {
                return ResourceManager.GetString("NoPredefinedMappingForIFSProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tool flutes number (TEETH_NO).
        /// </summary>
        public static string NumberOfFlutes {
            get {
                return ResourceManager.GetString("NumberOfFlutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Property value &apos;{1}&apos; in property &apos;{0}&apos; of &apos;{2}&apos; is neither single or double edged..
        /// </summary>
        public static string ParamValueNeitherSE {
            get {
                return ResourceManager.GetString("ParamValueNeitherSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Property {0} value &apos;{1}&apos; not found to match any Holder {2} Clamping Style..
        /// </summary>
        public static string ParamValueNotCorrespondHolderStyle {
            get {
                return ResourceManager.GetString("ParamValueNotCorrespondHolderStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Property value &apos;{1}&apos; not found to match any Holder category Style..
        /// </summary>
        public static string ParamValueNotCorrespondHolderStyle1 {
            get {
                return ResourceManager.GetString("ParamValueNotCorrespondHolderStyle1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Property {0} value &apos;{1}&apos; not found to match any Tool {2} Clamping Style..
        /// </summary>
        public static string ParamValueNotCorrespondToHolderClampStyle {
            get {
                return ResourceManager.GetString("ParamValueNotCorrespondToHolderClampStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert type &apos;{1}&apos; not found to match tool type &apos;{0}&apos;.
        /// </summary>
        public static string ParamValueNotCorrespondToInsertType {
            get {
                return ResourceManager.GetString("ParamValueNotCorrespondToInsertType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Property {0} value &apos;{1}&apos; not found to match any known value. Check the Export&apos;s latest version..
        /// </summary>
        public static string ParamValueNotCorrespondToKnown {
            get {
                return ResourceManager.GetString("ParamValueNotCorrespondToKnown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Property &apos;{0}&apos; (value &apos;{1}&apos;) is not equal to RLN property (value &apos;{2}&apos;)..
        /// </summary>
        public static string ParamValueNotEqualToRLN {
            get {
                return ResourceManager.GetString("ParamValueNotEqualToRLN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Property &apos;Angle-IS&apos; has {1}-value &apos;{0}&apos; not corresponding to any known value..
        /// </summary>
        public static string ParamValueNotRLN {
            get {
                return ResourceManager.GetString("ParamValueNotRLN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Publisher.
        /// </summary>
        public static string Publisher {
            get {
                return ResourceManager.GetString("Publisher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Geometry reference diameter (DN).
        /// </summary>
        public static string ReferenceDiameter {
            get {
                return ResourceManager.GetString("ReferenceDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Send To.
        /// </summary>
        public static string SendTo {
            get {
                return ResourceManager.GetString("SendTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tool assembly has no insert.
        /// </summary>
        public static string ToolAssemblyHasNoInsert {
            get {
                return ResourceManager.GetString("ToolAssemblyHasNoInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tool assembly has no Tool/Main Tool..
        /// </summary>
        public static string ToolAssemblyHasNoMainTool {
            get {
                return ResourceManager.GetString("ToolAssemblyHasNoMainTool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cutter diameter (DC).
        /// </summary>
        public static string ToolDiameter {
            get {
                return ResourceManager.GetString("ToolDiameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tool classification not found in Tool or Inserts..
        /// </summary>
        public static string ToolHasNoType {
            get {
                return ResourceManager.GetString("ToolHasNoType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tool type &apos;{0}&apos; is not supported. Assuming &apos;Milling&apos;..
        /// </summary>
        public static string ToolTypeNotSupported1 {
            get {
                return ResourceManager.GetString("ToolTypeNotSupported1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Verify Discrepancies.
        /// </summary>
        public static string VerifyDiscrepancies {
            get {
                return ResourceManager.GetString("VerifyDiscrepancies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Warning: Insert shape &apos;{0}&apos; not found in known values. Default value used..
        /// </summary>
        public static string WarningInsertShape {
            get {
                return ResourceManager.GetString("WarningInsertShape", resourceCulture);
            }
        }
    }
}
