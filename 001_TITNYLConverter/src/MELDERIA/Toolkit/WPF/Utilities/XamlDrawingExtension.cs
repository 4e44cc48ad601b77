/*
 * Parses the Xaml text into an element when the markup is evaluated and returns it as a
 * DrawingImage, scaled when Size is set.
 */
using System.Windows.Markup;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    public class XamlDrawingExtension : MarkupExtension
    {
        public Size? Size { get; set; }
        public string Xaml { get; set; }

        public override object? ProvideValue(IServiceProvider serviceProvider) => ((FrameworkElement)XamlReader.Parse(Xaml)).XamlToDrawing(Size);
    }
}
