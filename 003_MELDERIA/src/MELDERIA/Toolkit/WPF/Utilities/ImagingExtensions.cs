using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    /// <summary>
    ///     ImagingExtensions class provids extensions able to convert a given type to a different presentation of the same image.
    /// </summary>
    public static class ImagingExtensions
    {
        /// <summary>
        ///     Draws a visual representation of the canvas.
        /// </summary>
        /// <param name="canvas">The canvas to visualize.</param>
        /// <exception cref="ArgumentException">GeometryDrawing;path</exception>
        public static DrawingGroup ToDrawingGroup(this Canvas canvas)
        {
            var drawings = new DrawingGroup();
            // Only nested Canvas and Path children are drawn; any other child is ignored.
            foreach (var child in canvas.Children)
                switch (child)
                {
                    case Canvas canvas1:
                        drawings.Children.Add(canvas1.ToDrawingGroup());
                        break;
                    case Path path:
                        drawings.Children.Add(path.ToDrawing());
                        break;
                }

            return drawings;
        }

        /// <summary>
        ///     Draws a visual representation of the path.
        /// </summary>
        /// <param name="path">The path to visualize.</param>
        /// <exception cref="ArgumentException">GeometryDrawing;path</exception>
        public static GeometryDrawing ToDrawing(this Path path)
        {
            // The pen is built from Stroke and StrokeThickness, and a null Stroke gives a pen that
            // draws nothing.
            var drawing = new GeometryDrawing
            {
                Brush = path.Fill, 
                Geometry = path.Data, 
                Pen = new Pen(path.Stroke, path.StrokeThickness),
            };
            
            return drawing;
        }

        /// <summary>
        ///     Draws a visual representation of the shape with no Stoke.
        /// </summary>
        /// <param name="shape">The shape to visualize.</param>
        /// <exception cref="ArgumentException">GeometryDrawing;shape</exception>
        public static GeometryDrawing ToDrawing(this Shape shape)
        {
            // A shape such as a rectangle has its geometry once it is laid out at its own size.
            shape.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            shape.Arrange(new Rect(shape.DesiredSize));
            var drawing = new GeometryDrawing
            {
                Brush = shape.Fill,
                Geometry = shape.RenderedGeometry,
            };

            return drawing;
        }

        /// <summary>
        ///     Converts the <see cref="System.Drawing.Icon" /> to an <see cref="ImageSource" />.
        /// </summary>
        /// <param name="icon">The object to convert.</param>
        public static ImageSource ToImageSource(this System.Drawing.Icon icon)
        {
            if (icon == null) return null;

            // An empty source rectangle copies the whole icon at its own size.
            var creator = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

            return creator;
        }

        /// <summary>
        ///     Converts a XAML to a Drawing image with the option to scale the image to a size.
        /// </summary>
        /// <param name="xaml"></param>
        /// <param name="size"></param>
        /// <exception cref="InvalidCastException">
        ///     Child of scale viewbox expected to be of type Canvas or Rectangle.
        /// </exception>
        /// <exception cref="ArgumentException">Image;Xaml</exception>
        public static DrawingImage XamlToDrawing(this FrameworkElement xaml, Size? size = null)
        {
            DrawingGroup drawingGroup;
            switch (xaml)
            {
                case Canvas originCanvas:
                    drawingGroup = originCanvas.ToDrawingGroup();
                    break;
                case Viewbox viewbox:
                    switch (viewbox.Child)
                    {
                        case Canvas canvas:
                            drawingGroup = canvas.ToDrawingGroup();
                            break;
                        case Shape shape:
                            // A path keeps its data and stroke, and the size is applied below as
                            // for a canvas.
                            drawingGroup = new DrawingGroup();
                            drawingGroup.Children.Add(shape is Path path ? path.ToDrawing() : shape.ToDrawing());
                            break;
                        default:
                            throw new InvalidCastException("ViewBox expected to be of type Canvas or Rectangle.");
                    }

                    break;
                default:
                    throw new InvalidCastException("Xaml expected to be of type Canvas or Viewbox.");
            }

            if (size != null)
                drawingGroup.Transform = new ScaleTransform(size.Value.Width / xaml.Width, size.Value.Height / xaml.Height);

            return new DrawingImage(drawingGroup);
        }
    }
}
