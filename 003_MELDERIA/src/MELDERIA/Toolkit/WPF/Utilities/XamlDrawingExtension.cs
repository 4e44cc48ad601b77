using System;
using System.Windows;
using System.Windows.Markup;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    /// <inheritdoc />
    /// <summary>
    ///     Markup extension to generate a drawing image, based on a XAML markup.
    /// </summary>
    public class XamlDrawingExtension : MarkupExtension
    {
        /// <summary>
        ///     Gets or sets the size of the drawing.
        /// </summary>
        /// <value>
        ///     The size.
        /// </value>
        public Size? Size { get; set; }

        /// <summary>
        ///     Gets or sets the XAML to convert.
        /// </summary>
        /// <value>
        ///     The XAML string.
        /// </value>
        public string Xaml { get; set; }

        /// <summary>Returns a Drawing image, as the value for this markup extension.</summary>
        /// <returns>A drawing image to use as a value where this extension is applied.</returns>
        /// <param name="serviceProvider">Provider that can obtain services for this markup extension.</param>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The markup must have a FrameworkElement root that is a Canvas or a Viewbox,
            // otherwise a cast exception is thrown.
            return ((FrameworkElement)XamlReader.Parse(Xaml)).XamlToDrawing(Size);
        }
    }
}
