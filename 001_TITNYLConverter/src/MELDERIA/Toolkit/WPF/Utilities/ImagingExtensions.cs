/*
 * Turns WPF vector content into drawings. A Canvas becomes a DrawingGroup built by walking its
 * children recursively, and a Path or other Shape becomes a GeometryDrawing. XamlToDrawing picks
 * one of these for a Canvas, or for a Viewbox holding a Canvas or a Shape, and wraps the result in
 * a DrawingImage. A GDI icon can also be turned into a WPF bitmap source.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Interop;
using System.Windows.Markup;
using Brush = System.Windows.Media.Brush;
using Path = System.Windows.Shapes.Path;
using Size = System.Windows.Size;

namespace MELDERIA.Toolkit.WPF.Utilities
{
    public static class ImagingExtensions
    {
        public static DrawingGroup ToDrawingGroup(this Canvas canvas)
        {
            var result = new DrawingGroup();
            // Only Canvas and Path children are taken; any other child type is passed over without
            // error.
            foreach (var child in canvas.Children)
            {
                switch (child)
                {
                    case Canvas c:
                        result.Children.Add(ToDrawingGroup(c));
                        break;
                    case Path p:
                        result.Children.Add(ToDrawing(p));
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// The path's fill, geometry data, stroke and stroke thickness become the brush, geometry
        /// and pen.
        /// </summary>
        public static GeometryDrawing ToDrawing(this Path path) => new()
        {
            Brush = path.Fill,
            Geometry = path.Data,
            Pen = new System.Windows.Media.Pen(path.Stroke, path.StrokeThickness),
        };

        /// <summary>
        /// Lays the shape out before reading it; the drawing gets the shape's fill and no pen.
        /// </summary>
        public static GeometryDrawing ToDrawing(this Shape shape)
        {
            // A shape such as a rectangle has its geometry once it is laid out at its own size.
            shape.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            shape.Arrange(new System.Windows.Rect(shape.DesiredSize));
            return new()
            {
                Brush = shape.Fill,
                Geometry = shape.RenderedGeometry,
            };
        }

        public static ImageSource? ToImageSource(this Icon? icon)
        {
            if (icon is not null)
            {
                // Int32Rect.Empty takes the whole icon, and the empty size options keep its own
                // size.
                return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            return null;
        }

        public static DrawingImage? XamlToDrawing(this FrameworkElement xaml, Size? size = default)
        {
            DrawingGroup drawing;
            switch (xaml)
            {
                case Canvas c:
                    drawing = c.ToDrawingGroup();
                    break;
                case Viewbox viewbox:
                    switch (viewbox.Child)
                    {
                        case Canvas c:
                            drawing = c.ToDrawingGroup();
                            break;
                        case Shape s:
                            // A path keeps its data and stroke, and a requested size is applied
                            // below as for a canvas.
                            drawing = new DrawingGroup();
                            // Inside the conditional, s has static type Shape, so s.ToDrawing()
                            // binds to the Shape overload while p.ToDrawing() binds to the Path
                            // overload.
                            drawing.Children.Add(s is Path p ? p.ToDrawing() : s.ToDrawing());
                            break;
                        default:
                            throw new InvalidCastException("ViewBox expected to be of type Canvas or Rectangle.");
                    }
                    break;
                default:
                    throw new InvalidCastException("Xaml expected to be of type Canvas or Viewbox.");
            }
            if (size is not null)
            {
                // Scale is the requested size over the element's set Width and Height; for a 24 by
                // 24 canvas and a size of 48,48 both factors are 2.
                drawing.Transform = new ScaleTransform(size.Value.Width / xaml.Width, size.Value.Height / xaml.Height);
            }

            return new DrawingImage(drawing);
        }
    }
}
