/*
 * A templated WPF loading indicator whose animation comes from the visual states of its template's
 * PART_Border. IsActive moves the border between active and inactive states, whose names come from
 * StaticTextExtension, and between visible and collapsed. SpeedRatio scales the storyboards of
 * every state in the border's first VisualStateGroup. The change callbacks do nothing until
 * OnApplyTemplate has found the border, and then that method applies the current values once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using belreren.Controls.Loaders;

namespace App.Player
{
    [TemplatePart(Type = typeof(Border), Name = "PART_Border")]
    public sealed class LoadingIndicator : Control
    {
        /// <summary>
        /// The default of 1.0 runs the animations at normal speed.
        /// </summary>
        public static readonly DependencyProperty SpeedRatioProperty = DependencyProperty.Register("SpeedRatio", typeof(double), typeof(LoadingIndicator), new PropertyMetadata(1.0, new PropertyChangedCallback(SpeedRatioChanged)));
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(LoadingIndicator), new PropertyMetadata(true, new PropertyChangedCallback(IsActiveChanged)));
        /// <summary>
        /// Mode has no change callback, so changing it triggers nothing in this class.
        /// </summary>
        public static readonly DependencyProperty ModeProperty = DependencyProperty.Register("Mode", typeof(LoadingIndicatorMode), typeof(LoadingIndicator), new PropertyMetadata(LoadingIndicatorMode.Arcs));

        // The base part in the template.
        protected Border PartBorder;

        static LoadingIndicator()
        {
            // Makes the control use the theme style keyed by its own type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LoadingIndicator), new FrameworkPropertyMetadata(typeof(LoadingIndicator)));
        }

        public LoadingIndicatorMode Mode
        {
            get
            {
                return (LoadingIndicatorMode)GetValue(ModeProperty);
            }
            set
            {
                SetValue(ModeProperty, value);
            }
        }

        public double SpeedRatio
        {
            get
            {
                return (double)GetValue(SpeedRatioProperty);
            }
            set
            {
                SetValue(SpeedRatioProperty, value);
            }
        }

        public bool IsActive
        {
            get
            {
                return (bool)GetValue(IsActiveProperty);
            }
            set
            {
                SetValue(IsActiveProperty, value);
            }
        }

        private static void SpeedRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LoadingIndicator indicator = (LoadingIndicator)d;
            // While inactive, a new speed is not applied. IsActiveChanged applies the current
            // SpeedRatio when the control turns active again, so the value is not lost.
            if (indicator.PartBorder == null || !indicator.IsActive)
            {
                return;
            }

            SetSpeedRatio(indicator.PartBorder, (double)e.NewValue);
        }

        private static void IsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LoadingIndicator indicator = (LoadingIndicator)d;
            if (indicator.PartBorder == null)
            {
                return;
            }

            // The state changes skip transitions because of the false argument. SetCurrentValue
            // changes visibility without replacing bindings or local values.
            if ((bool)e.NewValue == false)
            {
                VisualStateManager.GoToElementState(indicator.PartBorder, StaticTextExtension.GetInactive().Name, false);
                indicator.PartBorder.SetCurrentValue(VisibilityProperty, Visibility.Collapsed);
            }
            else
            {
                VisualStateManager.GoToElementState(indicator.PartBorder, StaticTextExtension.GetActive().Name, false);
                indicator.PartBorder.SetCurrentValue(VisibilityProperty, Visibility.Visible);
                SetSpeedRatio(indicator.PartBorder, indicator.SpeedRatio);
            }
        }

        private static void SetSpeedRatio(FrameworkElement element, double speedRatio)
        {
            // The border needs at least one VisualStateGroup; otherwise indexing the collection
            // throws.
            var visualStates = VisualStateExtensions.GetDefaultStates(element);
            foreach (var visualState in visualStates)
            {
                // This changes the storyboard as it runs on the element; for example, a ratio of 2
                // plays each state's animation twice as fast.
                visualState.Storyboard.SetSpeedRatio(element, speedRatio);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template lacks the part, the method returns and the callbacks keep returning
            // early.
            PartBorder = (Border)GetTemplateChild("PART_Border");
            if (PartBorder == null)
            {
                return;
            }

            // The current state is entered first, then the speed is applied, then visibility is
            // set.
            VisualStateManager.GoToElementState(PartBorder, IsActive ? StaticTextExtension.GetActive().Name : StaticTextExtension.GetInactive().Name, false);

            SetSpeedRatio(PartBorder, SpeedRatio);

            PartBorder.SetCurrentValue(VisibilityProperty, IsActive ? Visibility.Visible : Visibility.Collapsed);
        }
    }

    internal static class VisualStateExtensions
    {
        // The visual states of the element's first VisualStateGroup.
        public static IEnumerable<VisualState> GetDefaultStates(FrameworkElement element)
        {
            return ((VisualStateGroup)VisualStateManager.GetVisualStateGroups(element)[0]).States.Cast<VisualState>();
        }
    }
}

namespace belreren.Controls.Loaders
{
    /// <summary>
    /// Arcs is the only mode, and its Description holds the text "LoadingIndicatorArcsStyle".
    /// </summary>
    public enum LoadingIndicatorMode
    {
        [Description("LoadingIndicatorArcsStyle")]
        Arcs
    }
}
