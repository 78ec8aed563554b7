// Stand-in for the ESPRIT API: the ribbon of ESPRIT.NetApi.Ribbon with its tabs, groups, buttons and click event.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ESPRIT.NetApi.Ribbon
{
    /// <summary>
    /// Unlike the ESPRIT ribbon, which actually loads the tooltip configuration, this stub only
    /// records each file name in ToolTipConfigurations and reads nothing.
    /// </summary>
    public interface IRibbon
    {
        RibbonTabs Tabs { get; }

        event EventHandler<ButtonClickEventArgs> ButtonClick;

        void LoadToolTipConfiguration(string fileName);
    }

    public interface IRibbonGroup
    {
        string Key { get; }
        RibbonItems Items { get; }
    }

    public interface IRibbonButton
    {
        string Key { get; }
        string Caption { get; }
        bool Checked { get; set; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
    }

    public class Ribbon : IRibbon
    {
        public Ribbon(params string[] tabKeys)
        {
            Tabs = new RibbonTabs(tabKeys.Select(key => new RibbonTab(key)));
        }

        public RibbonTabs Tabs { get; }

        public List<string> ToolTipConfigurations { get; } = new List<string>();

        public event EventHandler<ButtonClickEventArgs> ButtonClick;

        public void LoadToolTipConfiguration(string fileName)
        {
            ToolTipConfigurations.Add(fileName);
        }

        /// <summary>
        /// The user clicks a button.
        /// </summary>
        public void Click(string key)
        {
            ButtonClick?.Invoke(this, new ButtonClickEventArgs(key));
        }
    }

    public class RibbonTabs
    {
        private readonly List<RibbonTab> _tabs;

        public RibbonTabs(IEnumerable<RibbonTab> tabs)
        {
            _tabs = tabs.ToList();
        }

        public int Count => _tabs.Count;

        public RibbonTab Item(int index) => _tabs[index];

        public RibbonTab Item(string key) => _tabs.Single(t => t.Key == key);

        public bool Contains(string key) => _tabs.Any(t => t.Key == key);
    }

    public class RibbonTab
    {
        public RibbonTab(string key)
        {
            Key = key;
        }

        public string Key { get; }

        public RibbonGroups Groups { get; } = new RibbonGroups();
    }

    public class RibbonGroups : List<IRibbonGroup>
    {
        public IRibbonGroup Add(string key, string caption)
        {
            var group = new RibbonGroup(key);
            Add(group);
            return group;
        }

        public bool Contains(string key) => this.Any(g => g.Key == key);

        public void Remove(string key) => RemoveAll(g => g.Key == key);
    }

    public class RibbonGroup : IRibbonGroup
    {
        public RibbonGroup(string key)
        {
            Key = key;
        }

        public string Key { get; }

        public RibbonItems Items { get; } = new RibbonItems();
    }

    public class RibbonItems : List<IRibbonButton>
    {
        /// <summary>
        /// This stub ignores large and icon and draws nothing: it only stores a visible, enabled
        /// button in the list, whereas the ESPRIT ribbon shows the button with that size and icon.
        /// </summary>
        public IRibbonButton AddButton(string key, string caption, bool large, Icon icon)
        {
            var button = new RibbonButton { Key = key, Caption = caption, Enabled = true, Visible = true };
            Add(button);
            return button;
        }
    }

    public class RibbonButton : IRibbonButton
    {
        public string Key { get; set; }
        public string Caption { get; set; }
        public bool Checked { get; set; }
        public bool Enabled { get; set; }
        public bool Visible { get; set; }
    }

    public class ButtonClickEventArgs : EventArgs
    {
        public ButtonClickEventArgs(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
