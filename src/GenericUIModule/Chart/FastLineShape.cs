/*
 * Draws a point list in OnRender as separate line segments between neighbouring points, with
 * optional filled circles at each point when PointSize is a number. Changes to Points or Color
 * trigger a redraw.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace GenericUIModule.Chart
{
    public class FastLineShape : FrameworkElement
    {
        public static readonly DependencyProperty PointsProperty =
            DependencyProperty.Register("Points", typeof(PointCollection), typeof(FastLineShape),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(Brush), typeof(FastLineShape),
                                        new FrameworkPropertyMetadata(Brushes.LightBlue, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// PointSize lacks AffectsRender, so changing it alone does not redraw; NaN means no
        /// markers.
        /// </summary>
        public static readonly DependencyProperty PointSizeProperty =
            DependencyProperty.Register("PointSize", typeof(double), typeof(FastLineShape),
                                        new FrameworkPropertyMetadata(Double.NaN));

        public PointCollection Points
        {
            get { return (PointCollection)GetValue(PointsProperty); }
            set { SetValue(PointsProperty, value); }
        }

        public Brush Color
        {
            get { return (Brush)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public double PointSize
        {
            get { return (double)GetValue(PointSizeProperty); }
            set { SetValue(PointSizeProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Fewer than two points draws nothing, not even markers.
            if (Points != null && Points.Count > 1)
            {
                // A single 2-unit pen serves every segment and outline; it is frozen because it is
                // never changed after creation.
                var pen = new Pen(Color, 2.0);
                pen.Freeze();

                for (int i = 0; i < Points.Count - 1; i++)
                {
                    drawingContext.DrawLine(pen, Points[i], Points[i + 1]);
                }
                if (!double.IsNaN(PointSize))
                {
                    for (int i = 0; i < Points.Count; i++)
                    {
                        // PointSize is used as both radii, so each marker is 2×PointSize across,
                        // filled and outlined in Color.
                        drawingContext.DrawEllipse(Color, pen, Points[i], PointSize, PointSize);
                    }
                }
            }

            base.OnRender(drawingContext);
        }
    }
}
