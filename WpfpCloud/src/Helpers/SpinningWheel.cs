/*
 * A control that shows a turning dashed ring while work runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace WpfpCloud.Helpers
{
    /// <summary>
    /// Busy indicator: a dashed ring that keeps turning.
    /// </summary>
    public class SpinningWheel : UserControl
    {
        public SpinningWheel()
        {
            var rotate = new RotateTransform();
            // Dash values count in stroke widths, so dashes are 12 units long with 8-unit gaps.
            // The 0.5, 0.5 origin turns the ring about its centre.
            Content = new Ellipse
            {
                Width = 32,
                Height = 32,
                Stroke = Brushes.SteelBlue,
                StrokeThickness = 4,
                StrokeDashArray = new DoubleCollection { 3, 2 },
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = rotate
            };
            // One full turn per second, repeated forever from construction.
            rotate.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever });
        }
    }
}
