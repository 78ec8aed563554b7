/*
 * Builds the add-in's ribbon UI inside ESPRIT and keeps the button state in step with document and
 * window events. The constructor adds two groups: one on the Tooling tab with the import and
 * write-features buttons, and one on the tech-page context tab with the two feeds-and-speeds
 * buttons. It then loads tooltips, sets the initial enablement, publishes itself as the shared
 * instance and subscribes to ESPRIT events. Dispose reverses this by unsubscribing, disposing the
 * event handler and removing both groups. Other code toggles the buttons through the public Enable
 * and Visibility methods.
 */
using System;
using System.Collections.Generic;
using Esprit;
using ESPRIT.NetApi.Ribbon;
using System.IO;
using DRATEREX.LordeVel.Common.Helpers;
using DRATEREX.MiviNorExtension.Properties;

namespace DRATEREX.MiviNorExtension.UI
{
    public class MainApplication : IDisposable
    {
        internal Application EspritApplication { get; private set; }

        private EspritEventHandler _espritEvents;

        /// <summary>
        /// This is assigned only at the end of the constructor, once every button exists.
        /// GetInstance returns null until the first construction and the latest instance after
        /// that. Dispose does not clear it.
        /// </summary>
        private static MainApplication _instance;

        private readonly IRibbon _ribbon;

        public IRibbonButton ImportJobButton;
        public IRibbonButton WriteFeaturesButton;
        public IRibbonButton GetFnSButton;
        public IRibbonButton GetFnSManuallyButton;

        public static MainApplication GetInstance()
        {
            return _instance;
        }

        internal MainApplication(Application espApp)
        {
            EspritApplication = espApp;

            _ribbon = EspritApplication.Ribbon;
            CreateButtons(out ImportJobButton, out WriteFeaturesButton);
            this.CreateGetFnSButtons(out GetFnSButton, out GetFnSManuallyButton);
            LoadToolTips();

            // If ESPRIT already has a document open when the add-in loads, the import and write
            // buttons start enabled. Otherwise they stay disabled until a DocumentOpen event
            // arrives.
            EnableRibbonButtons(EspritApplication.Document != null);

            _instance = this;
            // Handlers are attached only after the buttons exist, because each handler writes to a
            // button.
            _espritEvents = new EspritEventHandler(EspritApplication);
            _espritEvents.DocumentOpen += EspritEventsOnDocumentOpen;
            _espritEvents.DocumentClose += EspritEventsOnDocumentClose;
            _espritEvents.MainWindowActivated += EspritEventsOnMainWindowActivated;
            _espritEvents.MainWindowDeactivated += EspritEventsOnMainWindowDeactivated;
        }



        /// <summary>
        /// The import button's Checked flag follows main window activation: it is cleared here and
        /// set again when the window is activated.
        /// </summary>
        private void EspritEventsOnMainWindowDeactivated(object sender, EventArgs e)
        {
            ImportJobButton.Checked = false;
        }

        private void EspritEventsOnMainWindowActivated(object sender, EventArgs e)
        {
            ImportJobButton.Checked = true;
        }

        /// <summary>
        /// Opening a document enables only the import and write buttons. The feeds-and-speeds
        /// buttons stay as they are until a caller enables them.
        /// </summary>
        private void EspritEventsOnDocumentOpen(object sender, EventArgs e)
        {
            EnableRibbonButtons(true);
        }

        /// <summary>
        /// Closing a document disables all four buttons, including the feeds-and-speeds pair.
        /// </summary>
        private void EspritEventsOnDocumentClose(object sender, EventArgs e)
        {
            EnableRibbonButtons(false);
            this.EnableGetFnSButton(false);
            this.EnableGetFnSManuallyButton(false);
        }

        private void CreateButtons(out IRibbonButton importJobButton, out IRibbonButton writeFeaturesButton)
        {
            // This group key must match the key RemoveRibbonUi looks for, or the group stays on
            // the ribbon after Dispose.
            IRibbonGroup mcGroup = _ribbon.Tabs.Item("Tab.Tooling").Groups.Add("ESPRIT.MiviNor.MiviNorGroup", Resources.AddInCaption);
            
            importJobButton = mcGroup.Items.AddButton("ESPRIT.MiviNor.Command.Cloud.OpenCloudJob",
                                                      Resources.OpenJobCommandCaption,
                                                      true,
                                                      Resources.OpenJobIcon);

            writeFeaturesButton = mcGroup.Items.AddButton("ESPRIT.MiviNor.Command.Cloud.WriteFeatures",
                                                          Resources.ExportFeaturesCommandCaption,
                                                          true,
                                                          Resources.ExportFeaturesIcon);
        }

        private void CreateGetFnSButtons(out IRibbonButton getFnSButton, out IRibbonButton getFnSManuallyButton)
        {
            for ( int i = 0; i < this._ribbon.Tabs.Count; i++ )
            {
                var keyname = this._ribbon.Tabs.Item(i).Key;
            }
            // This group key is also checked and removed by RemoveRibbonUi, under the same
            // context-tab key.
            IRibbonGroup mcGroup = this._ribbon.Tabs.Item("ContextTab.CreateTechPage").Groups.Add("ESPRIT.MiviNor.MiviNorFnSGroup", Resources.AddInCaption);

            getFnSButton = mcGroup.Items.AddButton("ESPRIT.MiviNor.Command.Cloud.GetFnS",
                                                          Resources.GetFeedsAndSpeedsCaption,
                                                          true,
                                                          Resources.FeedsSpeedsIcon);
            getFnSManuallyButton = mcGroup.Items.AddButton("ESPRIT.MiviNor.Command.Cloud.GetFnSManually",
                                                          Resources.GetFeedsAndSpeedsManuallyCaption,
                                                          true,
                                                          Resources.FeedsSpeedsIconManual);
        }

        private void LoadToolTips()
        {
            // If no tooltip file exists for the application's LCID, the code retries with 1033. If
            // that file is missing too, no tooltips are loaded.
            if (!LoadToolTipsByLcid(EspritApplication.Lcid))
            {
                LoadToolTipsByLcid(1033);
            }
        }

        private bool LoadToolTipsByLcid(int lcid)
        {
            // For LCID 1033 this resolves to the common directory, then
            // Help\1033\MiviNorTooltips.xml.
            var filePathName = Path.Combine(DirectoryHelper.GetCommonDirectory(), @"Help", lcid.ToString(), @"MiviNorTooltips.xml");
            if (!File.Exists(filePathName))
            {
                return false;
            }
            _ribbon.LoadToolTipConfiguration(filePathName);
            return true;
        }

        private void RemoveRibbonUi()
        {
            // Contains is checked before Item, so a missing tab or group is skipped rather than
            // indexed. The context-tab group is handled first, and the early return below does not
            // affect it.
            if (_ribbon.Tabs.Contains(@"ContextTab.CreateTechPage") && _ribbon.Tabs.Item("ContextTab.CreateTechPage").Groups.Contains(@"ESPRIT.MiviNor.MiviNorFnSGroup"))
            {
                _ribbon.Tabs.Item("ContextTab.CreateTechPage").Groups.Remove(@"ESPRIT.MiviNor.MiviNorFnSGroup");
            }
            if (!_ribbon.Tabs.Contains(@"Tab.Tooling"))
            {
                return;
            }
            var tab = _ribbon.Tabs.Item("Tab.Tooling");
            if (tab.Groups.Contains(@"ESPRIT.MiviNor.MiviNorGroup"))
            {
                tab.Groups.Remove(@"ESPRIT.MiviNor.MiviNorGroup");
            }
        }

        #region IDisposable implementation

        private bool _disposed = false;

        /// <summary>
        /// The _disposed flag turns repeated calls into no-ops. The disposing argument is not read,
        /// so the same cleanup runs whatever its value.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (_espritEvents != null)
                {
                    _espritEvents.DocumentOpen -= EspritEventsOnDocumentOpen;
                    _espritEvents.DocumentClose -= EspritEventsOnDocumentClose;
                    _espritEvents.MainWindowActivated -= EspritEventsOnMainWindowActivated;
                    _espritEvents.MainWindowDeactivated -= EspritEventsOnMainWindowDeactivated;

                    // Handlers are detached before the handler object is disposed, so this
                    // instance can no longer receive document or window events.
                    _espritEvents.Dispose();
                    _espritEvents = null;
                }

                RemoveRibbonUi();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // This stops the finalizer from running again for an object that has already been
            // cleaned up.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Only the import and write buttons are changed here. The feeds-and-speeds buttons have
        /// their own methods.
        /// </summary>
        public void EnableRibbonButtons(bool enable)
        {
            ImportJobButton.Enabled = enable;
            WriteFeaturesButton.Enabled = enable;
        }

        public void EnableGetFnSButton(bool enable)
        {
            this.GetFnSButton.Enabled = enable;
        }

        public void EnableGetFnSManuallyButton(bool enable)
        {
            this.GetFnSManuallyButton.Enabled = enable;
        }

        /// <summary>
        /// This shows or hides both feeds-and-speeds buttons together, while enabling is set
        /// separately for each one.
        /// </summary>
        public void VisibilityRibbonFnSButton(bool enable)
        {
            this.GetFnSButton.Visible = enable;
            this.GetFnSManuallyButton.Visible = enable;
        }

    }
}
