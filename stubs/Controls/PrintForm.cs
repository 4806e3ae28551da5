// Stand-in for the Visual Basic PowerPacks PrintForm (not on these machines): a component that holds
// the properties the designer sets. Nothing in the project calls it to print.
namespace Microsoft.VisualBasic.PowerPacks.Printing
{
    public class PrintForm : System.ComponentModel.Component
    {
        public PrintForm(System.ComponentModel.IContainer container)
        {
            container.Add(this);
        }

        public string DocumentName { get; set; }

        public System.Windows.Forms.Form Form { get; set; }

        public System.Drawing.Printing.PrintAction PrintAction { get; set; }

        public System.Drawing.Printing.PrinterSettings PrinterSettings { get; set; }

        public string PrintFileName { get; set; }
    }
}
