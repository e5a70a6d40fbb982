/*
 * Swaps two template panels on mouse hover. While the pointer is over the control,
 * PART_VisiblePanel is shown and PART_HiddenPanel is hidden; when the pointer leaves, the two
 * swap. Setting ShowHidingPanelOption to true keeps the visible panel shown on both events. When
 * the option changes to any other value, the change callback shows the visible panel right away.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalvoTo.Controls
{
    [TemplatePart(Name = "PART_VisiblePanel", Type = typeof(ContentControl))]
    [TemplatePart(Name = "PART_HiddenPanel", Type = typeof(ContentControl))]
    public class HideContentControl : UserControl
    {
        public ContentControl PART_VisiblePanel;
        public ContentControl PART_HiddenPanel;

        public static readonly DependencyProperty HiddenPanelProperty = DependencyProperty.RegisterAttached("HiddenPanel", typeof(object), typeof(HideContentControl));
        public static readonly DependencyProperty VisiblePanelProperty = DependencyProperty.RegisterAttached("VisiblePanel", typeof(object), typeof(HideContentControl));
        /// <summary>
        /// This property has a change callback that resets the panels; the other three are plain
        /// attached properties with no metadata.
        /// </summary>
        public static readonly DependencyProperty ShowHidingPanelOptionProperty = DependencyProperty.RegisterAttached("ShowHidingPanelOption", typeof(bool?), typeof(HideContentControl), new FrameworkPropertyMetadata(OnOverrideHiddenPanelOptionChanged));
        public static readonly DependencyProperty HasMouseEnteredProperty = DependencyProperty.RegisterAttached("HasMouseEntered", typeof (bool), typeof (HideContentControl));
        static HideContentControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HideContentControl), new FrameworkPropertyMetadata(typeof(HideContentControl)));
        }

        public HideContentControl()
        {
            // The template parts are resolved before the mouse handlers are attached, so the
            // handlers can toggle them from the first hover.
            ApplyTemplate();
            MouseEnter += OnMouseEnter;
            MouseLeave += OnMouseLeave;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PART_VisiblePanel = GetTemplateChild("PART_VisiblePanel") as ContentControl;
            PART_HiddenPanel = GetTemplateChild("PART_HiddenPanel") as ContentControl;
        }

        private static void HideHiddenPanel(HideContentControl hideOnControl)
        {
            // Both parts are required; if either is missing, the visibility is left as it is.
            // Hidden, unlike Collapsed, keeps the panel's layout space, so the control does not
            // resize when the panels swap.
            if (hideOnControl.PART_VisiblePanel == null || hideOnControl.PART_HiddenPanel == null) return;

            hideOnControl.PART_VisiblePanel.Visibility = Visibility.Visible; 
            hideOnControl.PART_HiddenPanel.Visibility = Visibility.Hidden;
        }

        private static void ShowHiddenPanel(HideContentControl hideOnControl)
        {
            if (hideOnControl.PART_VisiblePanel == null || hideOnControl.PART_HiddenPanel == null) return;
            hideOnControl.PART_VisiblePanel.Visibility = Visibility.Hidden;
            hideOnControl.PART_HiddenPanel.Visibility = Visibility.Visible;
        }

        private static void OnOverrideHiddenPanelOptionChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var hidableControl = dependencyObject as HideContentControl;
            // A null option counts as not true, so null and false behave the same here and in the
            // mouse handlers.
            if (hidableControl.ShowHidingPanelOption != true)
                HideHiddenPanel(hidableControl);
        }

        private void OnMouseLeave(object sender, MouseEventArgs mouseEventArgs)
        {
            if(ShowHidingPanelOption != true)
            {
                // The branch depends on IsMouseOver at the moment the event fires. On MouseEnter
                // it is normally true, which shows the visible panel; on MouseLeave it is normally
                // false, which shows the hidden panel.
                if (this.IsMouseOver)
                {
                    HideHiddenPanel(this);
                }
                else
                {
                    ShowHiddenPanel(this);
                }
            }
            else
            {
                HideHiddenPanel(this);
            }
        }

        private void OnMouseEnter(object sender, MouseEventArgs mouseEventArgs)
        {
            if (ShowHidingPanelOption != true)
            {
                if (this.IsMouseOver)
                {
                    HideHiddenPanel(this);
                }
                else
                {
                    ShowHiddenPanel(this);
                }
            }
            else
            {
                HideHiddenPanel(this);
            }
        }

        public object HiddenPanel
        {
            get { return GetValue(HiddenPanelProperty); }
            set { SetValue(HiddenPanelProperty, value); }
        }

        public object VisiblePanel
        {
            get { return GetValue(VisiblePanelProperty); }
            set { SetValue(VisiblePanelProperty, value); }
        }

        public bool? ShowHidingPanelOption
        {
            get { return (bool?)GetValue(ShowHidingPanelOptionProperty); }
            set { SetValue(ShowHidingPanelOptionProperty, value); }
        }

        public bool HasMouseEntered
        {
            get { return (bool)GetValue(HasMouseEnteredProperty); }
            set { SetValue(HasMouseEnteredProperty, value); }
        }
    }
}
