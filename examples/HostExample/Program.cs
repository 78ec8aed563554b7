// A host example: it does ESPRIT's part, with the ESPRIT stand-in, and no more.
using System;
using System.Linq;
using DRATEREX.MiviNorExtension;
using EspritConstants;
using EspritTechnology;

namespace HostExample
{
    /// <summary>
    /// Runs the add-in the way the host would. It builds an application and a metric document that
    /// holds one hole feature, the ETL tool and an active operation. It then connects the add-in,
    /// lists the ribbon buttons, opens the document and clicks one command. Last, it sets the
    /// operation's tool, prints two parameters, closes, disconnects and prints the event window
    /// messages.
    /// </summary>
    internal static class Program
    {
        // A tool the document already holds, as ESPRIT keeps a tool imported from ETL text.
        private const string ShoulderMillEtl = @"BEGIN_OPERATION; 34; Shoulder mill; 0;
   ToolId; 498; ;
   BEGIN_STRING; 498; ;
      :Shoulder mill
   END_STRING;
   BEGIN_ATTRIBUTES;
      Vc; Cutting speed (m/min); 80; String; 200; (null);
      fz; Feed per tooth (mm); 80; String; 0.1; (null);
   END_ATTRIBUTES;
END_OPERATION;";

        [STAThread]
        private static void Main()
        {
            var application = new Esprit.Application { MajorVersion = 23, MinorVersion = 2 };
            var document = new Esprit.Document { Name = "Example.esp", SystemUnit = espUnitType.espUNITMETRIC };
            document.Group.Items.Add(new Esprit.FeaturePtop { Name = "Hole 1", Diameter = 8.5, Depth = 20 });
            document.ToolAssemblies.Add(ShoulderMillEtl, null);
            var operation = new Technology();
            // Each parameter has a name and a number, and later lookups use the number; 418 and
            // 416 start at 0.0.
            operation.Add("ToolId", 498, "");
            operation.Add("SpindleSpeedSpm", 418, 0.0);
            operation.Add("XyFeedratePt", 416, 0.0);
            document.ActiveTechnology = operation;

            var addIn = new AddIn();
            try
            {
                addIn.OnConnection(application);
            }
            catch (TypeLoadException e)
            {
                // A TypeLoadException is read as the runtime lacking WPF, and the example stops
                // before it touches the ribbon.
                Console.WriteLine("The add-in needs WPF, which this runtime lacks: " + e.Message);
                return;
            }

            // This cast to the concrete ribbon type gives access to Tabs and Click, and it throws
            // InvalidCastException if the ribbon is of another type.
            var ribbon = (ESPRIT.NetApi.Ribbon.Ribbon)application.Ribbon;
            // Tabs are indexed from 0 to Count - 1, and the loop flattens each tab into its groups
            // and each group into its items.
            foreach (var button in Enumerable.Range(0, ribbon.Tabs.Count).SelectMany(i => ribbon.Tabs.Item(i).Groups).SelectMany(g => g.Items))
            {
                Console.WriteLine($"Button {button.Key}: {button.Caption} (enabled: {button.Enabled})");
            }

            application.OpenDocument(document, "Example.esp");
            // The command is clicked only after the document is open.
            ribbon.Click("ESPRIT.MiviNor.Command.Cloud.WriteFeatures");

            // Sets the tool by the caption of the ETL tool, whose Vc attribute is 200 and fz
            // attribute is 0.1; the next line reads 418 and 416 back by their numbers written as
            // strings.
            operation.Modify("ToolId", "Shoulder mill");
            Console.WriteLine($"Cutting speed {operation["418"].Value} m/min, feed per tooth {operation["416"].Value} mm");

            application.CloseDocument();
            addIn.OnDisconnection();
            // The messages are printed last, so they include any written while the document closed
            // and the add-in disconnected.
            foreach (var message in application.EventWindow.Messages)
            {
                Console.WriteLine(message);
            }
        }
    }
}
