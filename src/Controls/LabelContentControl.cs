/*
 * Shows templated content paired with a LabelText string and a ModifiableContent control. Its
 * default style is looked up by this type's key, and the constructor resolves PART_Content from
 * that template straight away.
 */
using System.Windows;
using System.Windows.Controls;

namespace JalvoTo.Controls
{
    [TemplatePart(Name = "PART_Content", Type = typeof(ContentControl))]
    public class LabelContentControl : ContentControl
    {
        /// <summary>
        /// Found with an as-cast, so it stays null if the template has no ContentControl of that
        /// name.
        /// </summary>
        public ContentControl PART_Content;

        public static readonly DependencyProperty ModifiableContentProperty = DependencyProperty.RegisterAttached("ModifiableContent", typeof(ContentControl), typeof(LabelContentControl));
        public static readonly DependencyProperty LabelTextProperty = DependencyProperty.RegisterAttached("LabelText", typeof(string), typeof(LabelContentControl));

        static LabelContentControl()
        {                
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LabelContentControl), new FrameworkPropertyMetadata(typeof(LabelContentControl)));
        }

        public LabelContentControl()
        {
            // Applies the template in the constructor so PART_Content is set before the control is
            // loaded.
            ApplyTemplate();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PART_Content = GetTemplateChild("PART_Content") as ContentControl;
        }

        public ContentControl ModifiableContent
        {
            get { return (ContentControl)GetValue(ModifiableContentProperty); }
            set { SetValue(ModifiableContentProperty, value); }
        }

        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }



    }
}
