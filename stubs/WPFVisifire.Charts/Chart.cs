// Stand-in for the Visifire chart library (assembly WPFVisifire.Charts), which can't be had here.
// A chart renderer is not rebuilt: these types hold what the program gives them and draw nothing.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Visifire.Charts
{
    public enum RenderAs
    {
        Pie
    }

    public enum LabelStyles
    {
        Inside
    }

    public class DataMapping
    {
        public string MemberName { get; set; }

        public string Path { get; set; }
    }

    public class DataSeries : FrameworkElement
    {
        public RenderAs RenderAs { get; set; }

        public LabelStyles LabelStyle { get; set; }

        public object DataSource { get; set; }

        public Collection<DataMapping> DataMappings { get; } = new Collection<DataMapping>();
    }

    public class Chart : Control
    {
        public Collection<DataSeries> Series { get; } = new Collection<DataSeries>();
    }
}
