// Stand-in for ComponentOne's C1Sizer (not served): a panel that keeps the GridDefinition the
// designer gives it; its children keep the bounds the designer sets.
namespace C1.Win.C1Sizer
{
    public class C1Sizer : System.Windows.Forms.Panel, System.ComponentModel.ISupportInitialize
    {
        public string GridDefinition { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
