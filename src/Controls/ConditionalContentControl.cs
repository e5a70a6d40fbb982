/*
 * Shows one item from the Controls collection at a time in a templated ContentPresenter, picked by
 * matching each ContentControl's Tag against the CurrentControlTag string. The pick is made in two
 * places. OnApplyTemplate fills the presenter once the template part is found. The
 * CurrentControlTag change callback sets both CurrentControl and the presenter content each time
 * the tag changes. Assigning Controls alone selects nothing, because that property has no change
 * callback.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JalvoTo.Controls
{
    [TemplatePart(Name = "PART_CurrentControl", Type = typeof(ContentControl))]
    public class ConditionalContentControl : UserControl
    {
        /// <summary>
        /// Filled by OnApplyTemplate. It stays null until a template is applied, and also when the
        /// template has no part of that name or the part is not a ContentPresenter, since it is
        /// found with an as-cast.
        /// </summary>
        public ContentPresenter PART_CurrentControl;
        public static DependencyProperty CurrentControlTagProperty;
        public static DependencyProperty ControlsProperty;
        public static DependencyProperty CurrentControlProperty;

        static ConditionalContentControl()
        {
            // Defaults to an empty string. WPF runs the callback only when the value actually
            // changes, so setting the same tag again does not reselect.
            CurrentControlTagProperty = DependencyProperty.Register("CurrentControlTag", typeof(string),
                            typeof(ConditionalContentControl),
                            new FrameworkPropertyMetadata(string.Empty,
                                new PropertyChangedCallback(CurrentControlTagChanged)));

            // Has no default value, so it is null until assigned; both selection paths return
            // early or skip while it is null.
            ControlsProperty = DependencyProperty.Register("Controls", typeof(ObjectCollection),
                typeof(ConditionalContentControl));

            // AffectsMeasure and AffectsRender make every change re-run layout measurement and
            // redraw the control.
            CurrentControlProperty = DependencyProperty.Register("CurrentControl", typeof(object),
                typeof(ConditionalContentControl), new FrameworkPropertyMetadata(null,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
                    new PropertyChangedCallback(CurrentControlChanged)));

            // Makes WPF look up the style, and with it the template, keyed by this type, so the
            // template parts can be found.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConditionalContentControl),
                new FrameworkPropertyMetadata(typeof(ConditionalContentControl)));

        }

        public ConditionalContentControl()
        {
            // Tries to build the template straight away so PART_CurrentControl can already be set
            // before the control is loaded.
            ApplyTemplate();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PART_CurrentControl = GetTemplateChild("PART_CurrentControl") as ContentPresenter;
            // Controls may still be unset here. The presenter shows the item whose Tag equals
            // CurrentControlTag, else the first ContentControl, as the tag's callback chooses.
            if (Controls != null)
            {
                var controls = Controls.OfType<ContentControl>();
                // Example: items tagged "a" and "b" with CurrentControlTag "b" show the second
                // item; with "c" nothing matches and the first is shown. A Tag that is not a
                // string never equals the tag, because Equals compares the objects.
                PART_CurrentControl.Content = controls.FirstOrDefault(c => Equals(c.Tag, CurrentControlTag)) ?? controls.FirstOrDefault();
            }
        }

        private static void CurrentControlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
        }

        private static void CurrentControlTagChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // The callback is registered only on this type's property, so the cast always finds a
            // ConditionalContentControl.
            var conditionalControl = dependencyObject as ConditionalContentControl;
            // Only ContentControl items are candidates. Until Controls is set there is nothing to
            // choose; First throws if it holds no ContentControl.
            if (conditionalControl.Controls == null) return;
            var controls = conditionalControl.Controls.OfType<ContentControl>();
            var currentControlTag = conditionalControl.CurrentControlTag;
            foreach (var cntrl in controls)
            {
                // When several items share the tag, the first one in collection order wins,
                // because the loop returns on the first match.
                if (Equals(cntrl.Tag, currentControlTag))
                {
                    conditionalControl.CurrentControl = cntrl;

                    if (conditionalControl.PART_CurrentControl != null)
                    {
                        if (String.Equals(conditionalControl.CurrentControlTag, cntrl.Tag as string))
                        {
                            // Clearing Content before assigning the item forces the presenter to
                            // drop and re-add it, even if that item was already shown. Assigning
                            // the same value twice would not raise a change.
                            conditionalControl.PART_CurrentControl.Content = null;
                            conditionalControl.PART_CurrentControl.Content = cntrl;
                        }
                    }
                    return;
                }
            }

            // The fallback shows the first ContentControl.
            conditionalControl.CurrentControl = controls.First();
            if (conditionalControl.PART_CurrentControl != null)
            {
                conditionalControl.PART_CurrentControl.Content = conditionalControl.CurrentControl;
            }
        }


        public object CurrentControl
        {
            get { return GetValue(CurrentControlProperty); }
            set
            {
                SetValue(CurrentControlProperty, value);
                // After each set, WPF is asked to re-evaluate CurrentControlTag from its value
                // sources.
                InvalidateProperty(CurrentControlTagProperty);
            }
        }

        public ObjectCollection Controls
        {
            get { return (ObjectCollection) GetValue(ControlsProperty); }
            set { SetValue(ControlsProperty, value); }
        }

        public string CurrentControlTag
        {
            get { return (string) GetValue(CurrentControlTagProperty); }
            set { SetValue(CurrentControlTagProperty, value); }
        }
    }
}
