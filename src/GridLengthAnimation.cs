using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace CoverListView
{
    /// <summary>
    /// Animates a GridLength, such as a row's height or a column's width, from From to To.
    /// </summary>
    public class GridLengthAnimation : AnimationTimeline
    {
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
            // The value is taken in To's unit type all the way, so the end value is exactly To.
            // The completed handlers in ItemView compare against it.
            double from = From.Value;
            double to = To.Value;
            return new GridLength(from + (to - from) * animationClock.CurrentProgress.Value, To.GridUnitType);
        }
    }
}
