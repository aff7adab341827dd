using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Media_Player
{
    /// <summary>
    /// Animates a GridLength, such as a column's width, in pixels from From to To.
    /// </summary>
    public class GridLengthAnimation : AnimationTimeline
    {
        // Dependency properties, so that they go into the frozen copy that the clock runs.
        public static readonly DependencyProperty FromProperty =
            DependencyProperty.Register("From", typeof(GridLength), typeof(GridLengthAnimation));

        public static readonly DependencyProperty ToProperty =
            DependencyProperty.Register("To", typeof(GridLength), typeof(GridLengthAnimation));

        public GridLength From
        {
            get { return (GridLength)GetValue(FromProperty); }
            set { SetValue(FromProperty, value); }
        }

        public GridLength To
        {
            get { return (GridLength)GetValue(ToProperty); }
            set { SetValue(ToProperty, value); }
        }

        public override Type TargetPropertyType
        {
            get { return typeof(GridLength); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new GridLengthAnimation();
        }

        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
        {
            double from = this.From.Value;
            double to = this.To.Value;
            return new GridLength(from + (to - from) * animationClock.CurrentProgress.Value, GridUnitType.Pixel);
        }
    }
}
