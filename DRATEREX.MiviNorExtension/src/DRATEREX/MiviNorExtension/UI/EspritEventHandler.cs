/*
 * Connects an ESPRIT add-in to document life-cycle events, ribbon commands, tool edits and a
 * feeds-and-speeds import, and routes each to UI dialogs or exporters. Feeds-and-speeds data
 * arrives as a DataTable, either from a web view or from a manual result grid. It is flattened
 * into a metric symbol-to-value dictionary, checked against the current tool's diameter, reference
 * diameter and flute count, and written into the current technology for one chosen machining pass.
 * The job window and its view model are created lazily and reused until all three window fields
 * are cleared. Its export event drives the tool-assembly exporter, which reports errors to
 * ESPRIT's event window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using ESPRIT.NetApi.Ribbon;
using EspritConstants;
using System.Globalization;
using System.Reflection;
using DRATEREX.LordeVel.Converter.UI.ViewModels;
using DRATEREX.LordeVel.Converter.Domain;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using DRATEREX.LordeVel.Converter.UI;
using DRATEREX.LordeVel.Converter.Assembly;
using DRATEREX.LordeVel.Converter.Settings;
using DRATEREX.LordeVel.Converter.Errors;
using DRATEREX.LordeVel.Converter.UI.Views;
using EspritTechnology;
using DRATEREX.MiviNorExtension.FeedsAndSpeeds;
using DRATEREX.MiviNorExtension.Properties;

namespace DRATEREX.MiviNorExtension.UI
{
    // The EspritEventHandler allows us to take action when certain events
    // happen in ESPRIT (e.g. a new document is started up). 
    public partial class EspritEventHandler : IDisposable, IFeedsAndSpeedsCallback
    {
        #region Fields
        /// <summary>
        /// Kept between calls so a web view that is still loaded is shown again rather than
        /// recreated.
        /// </summary>
        private WebView _webView;
        private EspritTechnology.TechnologyUtility _technologyUtility;
        /// <summary>
        /// The technology being edited; feeds-and-speeds lookup, validation and import all do
        /// nothing while it is null.
        /// </summary>
        private Technology _currentTechnology;
        private MainApplication _mainApplication;
        private ESPRIT.Utechno.Provider _uTechnoProvider;
        /// <summary>
        /// Edit type handed to the provider when it is first created.
        /// </summary>
        private EspritConstants.espTechEditType _techEditType;
        private MainViewModel _mainViewModel;
        private DRATEREX.LordeVel.Converter.UI.Base.WindowView<DRATEREX.LordeVel.Converter.UI.ViewModels.MainViewModel> _window;
        private DRATEREX.LordeVel.Converter.UI.MainWindow _mainWpfWindow;
        private readonly IEtlBuilder _etlBuilder;
        private readonly IGdmlConverterFactory _gdmlConverterFactory;
        private readonly ISettingsRepository _settingsRepository;
        private readonly IEspritToolTypes _espritToolTypes;
        private bool _disposedValue;
        private readonly FeedsAndSpeedsImporter _feedsAndSpeedsImporter;
        #endregion

        /// <summary>
        /// Lazily creates the provider on first access and caches it afterwards. The current
        /// technology and document go in by reference, and _currentTechnology is then replaced with
        /// whatever the provider hands back, cast to Technology, so it becomes null if that object
        /// is not a Technology.
        /// </summary>
        protected ESPRIT.Utechno.Provider UTechnoProvider
        {
            get
            {
                if (_uTechnoProvider == null)
                {
                    Esprit.Document doc = this.EspritDocument;
                    ITechnology techno = _currentTechnology;
                    _uTechnoProvider = new ESPRIT.Utechno.Provider(ref techno, ref doc, true, _techEditType);
                    _currentTechnology = techno as Technology;
                }
                return _uTechnoProvider;
            }
        }

        protected Esprit.Document EspritDocument
        {
            get { return this.EspritApplication.Document; }
        }

        protected Esprit.Application EspritApplication { get; }

        /// <summary>
        /// Treats a missing document as metric; otherwise only the metric system unit counts as
        /// metric, so inch returns false.
        /// </summary>
        public bool IsMetric()
        {
            if (this.EspritDocument == null)
            {
                return true;
            }
            else
            {
                return (this.EspritDocument.SystemUnit == EspritConstants.espUnitType.espUNITMETRIC);
            }
        }

        /// <summary>
        /// Goes through UTechnoProvider, so the first call also builds the provider.
        /// </summary>
        public void DoModify(int clCode)
        {
            UTechnoProvider.DoModify(clCode);
        }

        public event EventHandler<EventArgs> DocumentOpen;
        public event EventHandler<EventArgs> DocumentClose;
        public event EventHandler<EventArgs> MainWindowActivated;
        public event EventHandler<EventArgs> MainWindowDeactivated;

        #region document
        /// <summary>
        /// Each open path tears down the previous document's state before initializing for the new
        /// one, so nothing bound to the old document survives. Only then are DocumentOpen
        /// subscribers notified.
        /// </summary>
        private void AfterDocumentOpen(string fileName)
        {

            EspritDocUnInitialize();
            EspritDocInitialize();
            this.DocumentOpen?.Invoke(this, EventArgs.Empty);
        }
        private void AfterNewDocumentOpen()
        {
            EspritDocUnInitialize();
            EspritDocInitialize();
            this.DocumentOpen?.Invoke(this, EventArgs.Empty);
        }
        private void AfterTemplateOpen(string fileName)
        {
            EspritDocUnInitialize();
            EspritDocInitialize();
            this.DocumentOpen?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// State is released before DocumentClose fires, so subscribers see the document already
        /// uninitialized.
        /// </summary>
        private void BeforeDocumentClose()
        {
            EspritDocUnInitialize();
            this.DocumentClose?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region tool parameters

        /// <summary>
        /// Reacts only when a technology is current and the changed code is the tool-id code. The
        /// importer returns feed and speed strings for the new tool. The manual-import button is
        /// always enabled then, but the automatic one only when both strings are non-empty. For
        /// example, a speed found with a feed of "" disables it.
        /// </summary>
        private void OnModify(int clCode, bool byUser, EspritConstants.espTechEditType techEditType)
        {
            if (_currentTechnology != null && clCode == EspritTool.ClCode.ToolId.Code)
            {
                string FeedsValue;
                string SpeedValue;
                _feedsAndSpeedsImporter.UpdateFeedsAndSpeeds(_currentTechnology, clCode, out FeedsValue, out SpeedValue);

                if (_mainApplication != null)
                {
                    _mainApplication.EnableGetFnSManuallyButton(true);
                    if (FeedsValue != null && SpeedValue != null && FeedsValue != "" && SpeedValue != "")
                    {
                        _mainApplication.EnableGetFnSButton(true);
                    }
                    else
                    {
                        _mainApplication.EnableGetFnSButton(false);
                    }
                }

            } 
        }

        #endregion

        #region ribbon

        // RibbonControl events

        private void OnRibbonButtonClick(object sender, ButtonClickEventArgs e)
        {
            try
            {
                // Dispatches on the ribbon command key; keys not listed fall through and do
                // nothing. Any exception from a command ends up in one error box captioned with
                // the add-in name.
                switch (e.Key)
                {
                    case "ESPRIT.MiviNor.Command.Cloud.OpenCloudJob":
                        this.ShowJobUI();
                        break;
                    case "ESPRIT.MiviNor.Command.Cloud.WriteFeatures":
                        this.ExportFeatures();
                        break;
                    case "ESPRIT.MiviNor.Command.Cloud.GetFnS":
                        this.GoToFnSURL();
                        break;
                    case "ESPRIT.MiviNor.Command.Cloud.GetFnSManually":
                        //get from result grid
                        this.GetFnSFromResultGrid();
                        break;
                }
            }
            catch (Exception ex)
            {
                new MessageService().ShowError(Resources.AddInCaption, ex.Message);
            }
        }

        /// <summary>
        /// The handler must be attached before ShowDialog, because the modal call blocks until the
        /// grid closes and the closed event carries the result table.
        /// </summary>
        private void GetFnSFromResultGrid()
        {
            FnSResultGrid form = new FnSResultGrid();
            // Subscribe to the FnSResultGridViewClosed event
            form.FnSResultGridViewClosed += (sender, e) => FnSResultGrid_Closed(sender, (FnSResultGrid.FnSResultGridDataEventArgs)e);
            form.ShowDialog();
        }

        /// <summary>
        /// Needs a current technology. When the disclaimer has not been accepted permanently, the
        /// dialog is shown first. Declining or closing it aborts without saving anything, and
        /// accepting saves the opposite of ShouldShowAgain before continuing.
        /// </summary>
        private void GoToFnSURL()
        {
            if (_currentTechnology != null)
            {
                if (!CheckDisclaimerAgreement())
                {
                    DisclaimerDialog disclaimerDialog = new DisclaimerDialog();
                    bool? result = disclaimerDialog.ShowDialog();
                    if (result.HasValue && result.Value)
                    {
                        //check and Save to disclaimer property
                        SaveDisclaimerAgreement(!disclaimerDialog.ShouldShowAgain);
                        this.ProceedToFnSURL();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    this.ProceedToFnSURL();
                }
            }
        }

        /// <summary>
        /// Returns the persisted user setting unchanged.
        /// </summary>
        private bool CheckDisclaimerAgreement()
        {
            if (Settings.Default.DisclaimerAgreement)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the flag to user settings and saves it at once, so it survives restarts.
        /// </summary>
        private void SaveDisclaimerAgreement(bool agreement)
        {
            Settings.Default.DisclaimerAgreement = agreement;
            Settings.Default.Save();
        }

        /// <summary>
        /// Finds the rough tool of the current technology and its publisher and order number, and
        /// opens the feeds-and-speeds page only when all three are present.
        /// </summary>
        private void ProceedToFnSURL()
        {
            if (_currentTechnology != null)
            {
                Technology tool = _feedsAndSpeedsImporter.GetTool(_currentTechnology, _feedsAndSpeedsImporter.RoughToolPropertyCode);
                _feedsAndSpeedsImporter.GetPublisherOrderNumber(tool, out string publisher, out string orderNumber);

                if (tool != null && publisher != null && orderNumber != null)
                {
                    // Spaces in the publisher become hyphens before escaping, so "A B" is sent as
                    // "A-B".
                    publisher = publisher.Replace(' ', '-');

                    // A new web view is made only when none exists or the old one is no longer
                    // loaded.
                    if (_webView == null || !_webView.IsLoaded)
                    {
                        _webView = new WebView();
                    }

                    //Event handlers to close the Web View after Redirecting to FnS Card
                    _webView.WebViewClosed += (sender, e) => WebView_Closed(sender, (WebView.FnSDataEventArgs)e);

                    // The address is built and loaded inside Loaded, so navigation starts only
                    // after the control exists. Both query values are URI-escaped.
                    _webView.Loaded += (sender, e) =>
                    {
                        string url = "https://mivinor.com/app/en/fsapi/?publishers=" + Uri.EscapeDataString(publisher) + "&orderNumbers=" + Uri.EscapeDataString(orderNumber) + "&sendTo=ESPRIT%20EDGE";

                        _webView.LoadUrl(url);
                    };
                    // Modal; when the view closes, its closed event passes the received table to
                    // WebView_Closed.
                    _webView.ShowDialog();
                }
            }
        }

        #endregion

        #region Feeds and speeds

        /// <summary>
        /// If used from the result grid view take out rough operation output or else it changes to mill op
        /// </summary>
        private bool? TryToGetClCodeValue(string ClCodeName)
        {
            // Reads the named parameter of the current technology and parses it as a boolean,
            // case-insensitively. It returns null when no technology is current or when reading or
            // parsing throws, for example for an unknown name or a non-boolean value.
            try
            {
                if (_currentTechnology != null)
                {
                    return bool.Parse(_currentTechnology[ClCodeName].Value.ToString());
                }
            }
            catch
            {
                return null;
            }
            return null;
        }
        /// <summary>
        /// Always produces a dictionary, empty when the table is null. In each row the last three
        /// columns are taken as symbol, value and unit.
        /// </summary>
        private void FnSDataTableToDict(DataTable FnSDataTable, out Dictionary<string, double> FnSDataDict)
        {
            FnSDataDict = new Dictionary<string, double>();

            if (FnSDataTable == null)
            {
                return;
            }

            foreach (DataRow dataRow in FnSDataTable.Rows)
            {
                // Rows with three or fewer columns are skipped entirely.
                if (dataRow.ItemArray.Length <= 3)
                {
                    continue;
                }

                int itemArrayLength = dataRow.ItemArray.Length;
                string symbol = Convert.ToString(dataRow[itemArrayLength - 3]);
                string unit = Convert.ToString(dataRow[itemArrayLength - 1]);
                // Parsed with the current culture; rows whose value does not parse are dropped.
                if (double.TryParse(Convert.ToString(dataRow[itemArrayLength - 2]), out double value))
                {
                    double finalValue = value;

                    // Converts imperial units to metric: inches to millimetres, feet to metres,
                    // foot-pounds to newton-metres, horsepower to kilowatts, cubic inches to cubic
                    // centimetres. For example "0.5" in "in" becomes 12.7. Any other unit is kept
                    // as given.
                    switch (unit)
                    {
                        case "in":
                        case "in/min":
                        case "in/rev":
                            finalValue *= 25.4;
                            break;
                        case "ft":
                        case "ft/min":
                        case "ft/rev":
                            finalValue *= 0.3048;
                            break;
                        case "ft-lb":
                            finalValue *= 1.35582;
                            break;
                        case "hp":
                            finalValue *= 0.7457;
                            break;
                        case "in3/min":
                            finalValue *= 16.387;
                            break;
                    }

                    // Parentheses are stripped so "(Dc)" is stored as "Dc". Empty symbols are
                    // ignored, and for a duplicate symbol the first row wins.
                    symbol = symbol.Replace("(", "").Replace(")", "");

                    if (symbol != "" && !FnSDataDict.ContainsKey(symbol))
                    {
                        FnSDataDict.Add(symbol, finalValue);
                    }
                }
            }
        }
        /// <returns> True to go on with the import, False if the user declined it</returns>
        private bool ValidateFnSImport(Dictionary<string, double> FnSDataDict)
        {
            // Compares the rough tool with the grid values and asks the user only when at least
            // one comparison is an outright mismatch. A value missing on either side never warns.
            if (_currentTechnology != null)
            {
                Technology tool = _feedsAndSpeedsImporter.GetTool(_currentTechnology, _feedsAndSpeedsImporter.RoughToolPropertyCode);
                if (tool != null)
                {
                    EspritConstants.espUnitType toolUnit = MiviNorExtension.EspritAPI.EspritTechnologyExtension.GetToolUnit(tool);

                    // override conversion value if tool is in inch
                    double unitConversion = 1;
                    // Grid values are metric, so for an inch tool they are divided by 25.4 before
                    // comparing; 12.7 mm becomes 0.5 in.
                    if (toolUnit == EspritConstants.espUnitType.espUNITINCH)
                    {
                        unitConversion = 25.4;
                    }

                    // Cutting diameter uses the first grid symbol present, "Dw" before "Dc".
                    ResultGridToolMatchStatus DiameterMatchStatus =
                        CompareToolWithResultGrid(
                            tool,
                            EspritTool.ClCode.ToolDiameter.Code,
                            FnSDataDict,
                            unitConversion,
                            new[] { "Dw", "Dc" },
                            out double ToolDiameter,
                            out double GridDiameter
                    );

                    // Reference diameter is read from the current technology, not from the tool,
                    // and is compared without unit conversion against grid symbol "D".
                    ResultGridToolMatchStatus RefDiameterMatchStatus =
                        CompareToolWithResultGrid(
                            _currentTechnology,
                            EspritTool.ClCode.ToolDiameter.Code,
                            FnSDataDict,
                            1,
                            new[] { "D" },
                            out double RefDiameter,
                            out double GridRefDiameter
                    );

                    ResultGridToolMatchStatus FluteMatchStatus =
                        CompareToolWithResultGrid(
                            tool,
                            EspritTool.ClCode.NumberOfFlutes.Code,
                            FnSDataDict,
                            1,
                            new[] { "z" },
                            out double ToolFlute,
                            out double GridFlute
                    );
                    // Discrepancy lines come in a fixed order: diameter, flutes, then reference
                    // diameter. Each shows the ESPRIT value above the grid value.
                    List<string> discrepancies = new List<string>();

                    if (DiameterMatchStatus == ResultGridToolMatchStatus.NoMatch)
                    {
                        discrepancies.Add(string.Format("{0} {1}: {2}\r\n{3} {4}: {5}", EspritTool.Properties.Resources.ESPRITEDGE, EspritTool.Properties.Resources.ToolDiameter, ToolDiameter, EspritTool.Properties.Resources.MiviNor, EspritTool.Properties.Resources.ToolDiameter, GridDiameter));
                    }

                    if (FluteMatchStatus == ResultGridToolMatchStatus.NoMatch)
                    {
                        discrepancies.Add(string.Format("{0} {1}: {2}\r\n{3} {4}: {5}", EspritTool.Properties.Resources.ESPRITEDGE, EspritTool.Properties.Resources.NumberOfFlutes, ToolFlute, EspritTool.Properties.Resources.MiviNor, EspritTool.Properties.Resources.NumberOfFlutes, GridFlute));
                    }

                    if (RefDiameterMatchStatus == ResultGridToolMatchStatus.NoMatch)
                    {
                        discrepancies.Add(string.Format("{0} {1}: {2}\r\n{3} {4}: {5}", EspritTool.Properties.Resources.ESPRITEDGE, EspritTool.Properties.Resources.ReferenceDiameter, RefDiameter, EspritTool.Properties.Resources.MiviNor, EspritTool.Properties.Resources.ReferenceDiameter, GridRefDiameter));
                    }

                    if (discrepancies.Count > 0)
                    {
                        // A heading goes first and the send-to question goes last, so the message
                        // box reads as a single Yes/No prompt.
                        discrepancies.Insert(0, EspritTool.Properties.Resources.VerifyDiscrepancies + ":\r\n");
                        discrepancies.Add("\r\n " + EspritTool.Properties.Resources.SendTo + " " + EspritTool.Properties.Resources.ESPRITEDGE + "?");

                        //message
                        MessageBoxResult result = MessageBox.Show(string.Join("\r\n", discrepancies), "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                        if (result == MessageBoxResult.Yes)
                        {
                            return true;
                        }
                        else if (result == MessageBoxResult.No)
                        {
                            return false;
                        }
                    }
                }
            }
            // Reached when nothing mismatches, or when there is no technology or tool, so the
            // import goes ahead.
            return true; // Return true if no technology or no tool found (will not deter the operations from processing)
        }
        /// <summary>
        /// Same pipeline as WebView_Closed: flatten, validate, then load. Nothing happens when the
        /// table yields no usable rows or the user declines the mismatch warning.
        /// </summary>
        private void FnSResultGrid_Closed(object sender, FnSResultGrid.FnSResultGridDataEventArgs e)
        {
            try
            {
                DataTable FnSDataTable = e.ResultDataTable;
                FnSDataTableToDict(FnSDataTable, out Dictionary<string, double> FnSDataDict);
                if (FnSDataDict.Count > 0 && ValidateFnSImport(FnSDataDict))
                {
                    this.LoadFnSFromResultDictionary(FnSDataDict);
                }
            }
            catch (Exception ex)
            {
                new MessageService().ShowError(Resources.AddInCaption, ex.Message);
            }
        }
        //feeds and speeds stuff
        public enum ResultGridToolMatchStatus
        {
            NoMatch,
            Match,
            MissingInGrid,
            MissingInTool,
            MissingInGridAndTool,
        }
        /// <summary>
        /// Returns how a tool parameter and a grid value relate, with -1 on either side meaning the
        /// value was not found. Tolerance is 0.01 in metric units, scaled down by the conversion.
        /// For an inch tool that is about 0.000394 in, so 0.5 against a grid 12.7 mm (0.5 in)
        /// matches.
        /// </summary>
        private ResultGridToolMatchStatus CompareToolWithResultGrid(Technology techTool, int clCode, Dictionary<string, double> FnSDataDict, double unitConversion, string[] Symbols, out double ToolValue, out double GridValue)
        {
            GridValue = -1;
            ToolValue = -1;
            double precision = 0.01 / unitConversion;

            foreach (string symbol in Symbols)
            {
                // Symbols are tried in the given order and the first one present is used.
                if (FnSDataDict.ContainsKey(symbol))
                {
                    GridValue = FnSDataDict[symbol] / unitConversion;
                    break;
                }
            }

            // The parameter is looked up by its code written in invariant-culture digits. A parse
            // failure or an exception while reading leaves ToolValue at -1, so it is reported as
            // missing in the tool.
            if (techTool != null && techTool.HasClCode(clCode))
            {
                try
                {
                    if (!double.TryParse(Convert.ToString(techTool[clCode.ToString(CultureInfo.InvariantCulture)].Value), out ToolValue))
                    {
                        ToolValue = -1;
                    }
                }
                catch (Exception)
                {
                }
            }

            if (GridValue == -1 && ToolValue == -1)
            {
                return ResultGridToolMatchStatus.MissingInGridAndTool;
            }
            else if (GridValue == -1 && ToolValue != -1)
            {
                return ResultGridToolMatchStatus.MissingInGrid;
            }
            else if (GridValue != -1 && ToolValue == -1)
            {
                return ResultGridToolMatchStatus.MissingInTool;
            }
            else if (GridValue != -1 && ToolValue != -1)
            {
                if (Math.Abs(GridValue - ToolValue) < precision)
                {
                    return ResultGridToolMatchStatus.Match;
                }
                else
                {
                    return ResultGridToolMatchStatus.NoMatch;
                }
            }

            return ResultGridToolMatchStatus.NoMatch; //fallback case
        }
        /// <summary>
        /// Receives the table sent back by the web view after redirection and runs it through the
        /// same flatten, validate and load steps as the manual grid.
        /// </summary>
        private void WebView_Closed(object sender, WebView.FnSDataEventArgs e)
        {
            try
            {
                DataTable FnSDataTable = e.FnSDataTable;
                FnSDataTableToDict(FnSDataTable, out Dictionary<string, double> FnSDataDict);
                if (FnSDataDict.Count > 0 && ValidateFnSImport(FnSDataDict))
                {
                    this.LoadFnSFromResultDictionary(FnSDataDict);
                }
            }
            catch (Exception ex)
            {
                new MessageService().ShowError(Resources.AddInCaption, ex.Message);
            }
        }
        /// <summary>
        /// Writes the imported values into the current technology for one pass. A fresh importer
        /// with this handler as callback does the writing. Without floor or wall finish codes the
        /// Rough pass is used. Otherwise the enabled passes are collected in the order Rough, Wall,
        /// Floor.
        /// </summary>
        private void LoadFnSFromResultDictionary(Dictionary<string, double> FnSDataDict)
        {
            try
            {
                if (_currentTechnology != null && FnSDataDict.Count > 0)
                {
                    FeedsAndSpeedsImporter.OperationPass op = FeedsAndSpeedsImporter.OperationPass.Rough;
                    FeedsAndSpeedsImporter feedsAndSpeedsImporter = new FeedsAndSpeedsImporter(this);
                    var clCode1 = _currentTechnology.HasClCode(EspritTool.ClCode.OutputRoughPasses.Code);

                    var hasFloorFinishPass = _currentTechnology.HasClCode(EspritTool.ClCode.FloorFinishOutputPasses.Code);
                    var hasWallFinishPass = _currentTechnology.HasClCode(EspritTool.ClCode.WallFinishPass.Code);

                    // op ends as the last enabled pass, so Floor beats Wall beats Rough. With none
                    // enabled it stays Rough and the single-pass path is taken.
                    if (hasFloorFinishPass || hasWallFinishPass)
                    {

                        var operations = new List<string>();

                        if (_currentTechnology.HasClCode(EspritTool.ClCode.OutputRoughPasses.Code))
                        {
                            bool? roughPassesOutput = this.TryToGetClCodeValue(EspritTool.ClCode.OutputRoughPasses.Name);
                            if (roughPassesOutput == true)
                            {
                                operations.Add("Rough");
                                op = FeedsAndSpeedsImporter.OperationPass.Rough;
                            }
                        }

                        if (_currentTechnology.HasClCode(EspritTool.ClCode.WallFinishPass.Code))
                        {
                            bool? wallFinishPassOutput = this.TryToGetClCodeValue(EspritTool.ClCode.WallFinishPass.Name);
                            if (wallFinishPassOutput == true)
                            {
                                operations.Add("Wall");
                                op = FeedsAndSpeedsImporter.OperationPass.WallFinish;
                            }
                        }

                        if (_currentTechnology.HasClCode(EspritTool.ClCode.FloorFinishOutputPasses.Code))
                        {
                            bool? floorFinishPassOutput = this.TryToGetClCodeValue(EspritTool.ClCode.FloorFinishOutputPasses.Name);

                            // If the plural floor-finish parameter cannot be read as a boolean,
                            // the singular one is tried instead.
                            if (floorFinishPassOutput == null)
                            {
                                floorFinishPassOutput = this.TryToGetClCodeValue(EspritTool.ClCode.FloorFinishOutputPass.Name);
                            }

                            if (floorFinishPassOutput == true)
                            {
                                operations.Add("Floor");
                                op = FeedsAndSpeedsImporter.OperationPass.FloorFinish;
                            }
                        }

                        // With two or more enabled passes the user picks one. Cancelling the
                        // selector or returning no selection applies nothing.
                        if (operations.Count > 1)
                        {
                            FnSStrategySelector selector = new FnSStrategySelector();
                            selector.ComboBoxItems = operations;
                            selector.InitializeComboBox();
                            selector.ShowDialog();

                            if (selector.DialogResult == true)
                            {
                                string selectedPass = selector.SelectedPass;

                                if (selectedPass != null)
                                {
                                    FeedsAndSpeedsImporter.OperationPass selectedOp;
                                    switch (selectedPass)
                                    {
                                        case "Rough":
                                            selectedOp = FeedsAndSpeedsImporter.OperationPass.Rough;
                                            break;
                                        case "Wall":
                                            selectedOp = FeedsAndSpeedsImporter.OperationPass.WallFinish;
                                            break;
                                        case "Floor":
                                            selectedOp = FeedsAndSpeedsImporter.OperationPass.FloorFinish;
                                            break;
                                        // Unknown selector text falls back to the Rough pass.
                                        default:
                                            selectedOp = FeedsAndSpeedsImporter.OperationPass.Rough;
                                            break;
                                    }
                                    op = selectedOp;

                                    feedsAndSpeedsImporter.UpdateFeedsAndSpeedsFromAPI(_currentTechnology, op, FnSDataDict);
                                }
                            }
                        }
                        else
                        {
                            // Only one operation, proceed directly
                            feedsAndSpeedsImporter.UpdateFeedsAndSpeedsFromAPI(_currentTechnology, op, FnSDataDict);
                        }
                    }
                    else
                    {
                        // No finish pass options, default to Rough
                        feedsAndSpeedsImporter.UpdateFeedsAndSpeedsFromAPI(_currentTechnology, FeedsAndSpeedsImporter.OperationPass.Rough, FnSDataDict);
                    }
                }
            }
            catch (Exception ex)
            {
                new MessageService().ShowError(Resources.AddInCaption, ex.Message);
            }
        }

        #endregion

        #region MainWindow

        /// <summary>
        /// Builds the window, view model and wrapper together whenever any of the three is missing,
        /// so they are always replaced as a set. Later calls only show the existing window again.
        /// </summary>
        private void CreateMainWindow()
        {
            if (_window == null || _mainViewModel == null || _mainWpfWindow == null)
            {
                _mainWpfWindow = new LordeVel.Converter.UI.MainWindow();
                _mainWpfWindow.Activated += OnMainWindowActivated;
                _mainWpfWindow.Deactivated += OnMainWindowDeactivated;
                _window = new DRATEREX.LordeVel.Converter.UI.Base.WindowView<DRATEREX.LordeVel.Converter.UI.ViewModels.MainViewModel>(
                    _mainWpfWindow,
                    "pack://application:,,,/DPSharedWPF;component/Resources.xaml");

                // The ESPRIT version is passed as "major.minor", for example "21.0".
                string version = $"{EspritApplication.MajorVersion}.{EspritApplication.MinorVersion}";
                var availableToolTypes = new ToolTypesAvailableForManualImport(_espritToolTypes).GetToolTypesAvailableForManualImport().ToList();
                // Starts as metric and switches to inch only when a document exists and uses inch.
                var systemUnit = DRATEREX.LordeVel.MiviNorReader.Output.ToolAssembly.UnitType.Metric;
                if (EspritDocument != null)
                {
                    if (EspritDocument.SystemUnit == espUnitType.espUNITINCH)
                    {
                        systemUnit = DRATEREX.LordeVel.MiviNorReader.Output.ToolAssembly.UnitType.Inch;
                    }
                }

                _mainViewModel = new MainViewModel(
                    _window,
                    _etlBuilder,
                    _gdmlConverterFactory,
                    _settingsRepository,
                    new MessageService(),
                    availableToolTypes,
                    version,
                    systemUnit);
                _window.SetDataContext(_mainViewModel);
                // Export requests from the job UI are handled by OnExportToEsprit;
                // DisposeMainWindow removes this subscription.
                _mainViewModel.OnExport += OnExportToEsprit;
            }

            if (_mainViewModel.ToolAssemblies != null)
            {
                var any = _mainViewModel.ToolAssemblies.Any();
            }
            _mainViewModel.Show(true);
        }

        private void OnMainWindowDeactivated(object sender, EventArgs args)
        {
            this.MainWindowDeactivated?.Invoke(this, EventArgs.Empty);
        }

        private void OnMainWindowActivated(object sender, EventArgs args)
        {
            this.MainWindowActivated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unhooks both window events and the export event, then disposes the view model. Clearing
        /// all three references makes the next CreateMainWindow build everything from scratch.
        /// </summary>
        private void DisposeMainWindow()
        {
            if (_mainWpfWindow != null)
            {
                _mainWpfWindow.Activated -= OnMainWindowActivated;
                _mainWpfWindow.Deactivated -= OnMainWindowDeactivated;
                _mainWpfWindow = null;
            }

            if (_mainViewModel != null)
            {
                _mainViewModel.OnExport -= OnExportToEsprit;
                _mainViewModel.Dispose();
                _mainViewModel = null;
            }
            _window = null;
        }

        private void ShowJobUI()
        {
            this.CreateMainWindow();
        }

        /// <summary>
        /// Returns quietly unless the view model, the document and the window all still exist,
        /// because the exporter needs the document, and the replace dialog needs the window as its
        /// owner.
        /// </summary>
        private void OnExportToEsprit(object o, MainViewModel.ExportToEspritEventArgs ea)
        {
            if (_mainViewModel == null)
            {
                return;
            }

            if (this.EspritDocument == null)
            {
                return;
            }

            if (_mainWpfWindow == null)
            {
                return;
            }


            // Copy-or-replace dialogs created during the export are owned by the main window.
            var exporter = new LordeVel.Converter.Assembly.JobToAssemblyExporter(
                new EspritAPI.EspritToolAssemblies(this.EspritDocument),
                new EspritAPI.GdmlFilePathProvider(EspritApplication.Configuration),
                this._etlBuilder,
                new LordeVel.Converter.UI.ToolUpdateRequest(new ToolAssemblyCopyOrReplaceDialogFactory(_mainWpfWindow)));

            var errorAggregator = new ErrorAggregator();

            // Updates each tool's status in the view model as the export progresses. On an error
            // status it reports the collected errors under that tool's name, or with no name if
            // the id is not among the job's tools.
            void OnProgress(object sender, JobToAssemblyExporter.ProgressEventArgs progressEa)
            {
                _mainViewModel?.SetConvertingToolAssemblyStatus(progressEa.ToolId, progressEa.ExportStatus, errorAggregator.Errors);

                if (progressEa.ExportStatus == JobToAssemblyExportStatus.Error)
                {
                    var tool = 
                        ea.Tools.FirstOrDefault(t => t.Id == progressEa.ToolId);

                    ReportErrors(errorAggregator, tool?.Name);
                }
            }

            // Unsubscribed in finally, so the handler is removed even when SendToEsprit throws.
            exporter.OnProgress += OnProgress;

            try
            {
                exporter.SendToEsprit(
                    ea.Job,
                    ea.Tools,
                    _gdmlConverterFactory.CreateGdmlConverter(),
                    _settingsRepository
                    , errorAggregator
                    , shouldSelectToolAssembly: true,
                    mountToolsOnFirstAvailable: ea.MountToolsOnFirstAvailable);
            }
            finally
            {
                exporter.OnProgress -= OnProgress;
                // ReportErrors clears the aggregator, so this final report holds only errors not
                // already reported per tool.
                ReportErrors(errorAggregator, null);
            }

        }

        /// <summary>
        /// Writes the aggregated errors to ESPRIT's event window, then clears the aggregator so the
        /// same errors are not reported twice.
        /// </summary>
        private void ReportErrors(ErrorAggregator errorAggregator, string toolName)
        {
            var errorReporter = new EspritErrorReporter(this.EspritApplication.EventWindow);
            errorReporter.ReportErrors(errorAggregator, toolName);

            errorAggregator.Clear();
        }
        #endregion
        #region export

        /// <summary>
        /// Does nothing without an open document. Errors collected during the feature export are
        /// reported to the event window in one batch.
        /// </summary>
        private void ExportFeatures()
        {
            if (this.EspritDocument == null)
            {
                return;
            }
            var errorAggregator = new ErrorAggregator();
            var featureExporter = new Esprit.MiviNor.ExportFeaturesToCloud(this.EspritDocument, errorAggregator);
            featureExporter.ExportMachiningFeatures();
            var errorReporter = new EspritErrorReporter(this.EspritApplication.EventWindow);
            errorReporter.ReportErrors(errorAggregator, null);
        }

        #endregion

        /// <summary>
        /// Standard dispose pattern: cleanup is delegated to the disposing overload, and
        /// finalization is suppressed afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    class MessageService : IMessageService
    {
        /// <summary>
        /// Maps Yes to true, No to false and Cancel to null; any other result counts as false.
        /// Cancel is offered only when hasCancel is set.
        /// </summary>
        public bool? ShowQuestion(string caption, string message, bool hasCancel = false)
        {
            var result = MessageBox.Show(
                message,
                caption,
                hasCancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo,
                MessageBoxImage.Question);

            switch (result)
            {
                case MessageBoxResult.Yes: return true;
                case MessageBoxResult.No: return false;
                case MessageBoxResult.Cancel: return null;
            }

            return false;
        }

        public void ShowError(string caption, string error)
        {
            MessageBox.Show(
                error,
                caption,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        public void ShowWarning(string caption, string error)
        {
            MessageBox.Show(
                error,
                caption,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }
    }
    /// <summary>
    /// Creates copy-or-replace dialogs owned by the window given at construction, so each dialog
    /// opens over it.
    /// </summary>
    public class ToolAssemblyCopyOrReplaceDialogFactory: IToolAssemblyCopyOrReplaceDialogFactory
    {
        private Window _ownerWindow;

        public ToolAssemblyCopyOrReplaceDialogFactory(Window ownerWindow)
        {
            _ownerWindow = ownerWindow;
        }

        /// <summary>
        /// Each call creates a new dialog that uses the same shared resource dictionary as the main
        /// window.
        /// </summary>
        public DRATEREX.LordeVel.Converter.UI.Base.WindowView<DRATEREX.LordeVel.Converter.UI.ViewModels.ToolAssemblyCopyOrReplaceViewModel> CreateDialog()
        {
            return new DRATEREX.LordeVel.Converter.UI.Base.WindowView<DRATEREX.LordeVel.Converter.UI.ViewModels.ToolAssemblyCopyOrReplaceViewModel>(
                new DRATEREX.LordeVel.Converter.UI.ToolAssemblyCopyOrReplaceDialog{Owner = _ownerWindow},
                "pack://application:,,,/DPSharedWPF;component/Resources.xaml");
        }
    }
}
