/*
 * Declares a set of dependency properties for display: a label and subtitle, two values with their
 * labels, an optional offset, a number format, and a split flag and read-only flag. There is no
 * logic here and no property has a change callback, so any effect of setting one comes only from
 * bindings that read it. Defaults come from the metadata: IsSplit, ShowLabel and IsReadOnly start
 * false, ShowSubtitle starts true, and StringFormat starts as "F2".
 */
using System.Windows;
using System.Windows.Controls;

namespace JalvoTo.Controls
{
	public class ToggleSplitControl : UserControl
	{
		// Show/Hide Controls
		public static readonly DependencyProperty IsSplitProperty = DependencyProperty.Register("IsSplit",
			typeof(bool), typeof(ToggleSplitControl), new PropertyMetadata(false));

		public static readonly DependencyProperty ShowLabelProperty = DependencyProperty.Register("ShowLabel",
			typeof(bool), typeof(ToggleSplitControl), new PropertyMetadata(false));
		public static readonly DependencyProperty ShowSubtitleProperty = DependencyProperty.Register("ShowSubtitle",
			typeof(bool), typeof(ToggleSplitControl), new PropertyMetadata(true));
        // Format
		public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register("StringFormat",
            typeof(string), typeof(ToggleSplitControl), new PropertyMetadata("F2"));

        // Labels
		public static readonly DependencyProperty FirstBindingLabelProperty = DependencyProperty.Register("FirstBindingLabel",
            typeof(string), typeof(ToggleSplitControl));
		public static readonly DependencyProperty SecondBindingLabelProperty = DependencyProperty.Register("SecondBindingLabel",
            typeof(string), typeof(ToggleSplitControl));

        // Data Bindings
		public static readonly DependencyProperty FirstBindingProperty = DependencyProperty.Register("FirstBinding",
			typeof(double), typeof(ToggleSplitControl));
		public static readonly DependencyProperty SecondBindingProperty = DependencyProperty.Register("SecondBinding",
			typeof(double), typeof(ToggleSplitControl));
		/// <summary>
		/// Nullable with a null default, so an unset offset stays distinct from an offset of 0.
		/// </summary>
		public static readonly DependencyProperty OffsetBindingProperty = DependencyProperty.Register("OffsetBinding", 
			typeof(double?), typeof(ToggleSplitControl), new PropertyMetadata(null));

        public static readonly DependencyProperty LabelTextProperty = DependencyProperty.Register("LabelText",
            typeof(string), typeof(ToggleSplitControl));
        public static readonly DependencyProperty LabelSubtextProperty = DependencyProperty.Register("LabelSubtext",
            typeof(string), typeof(ToggleSplitControl));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly",
            typeof(bool), typeof(ToggleSplitControl), new PropertyMetadata(false));

		public bool IsSplit
		{
			get { return (bool)GetValue(IsSplitProperty); }
			set { SetValue(IsSplitProperty, value); }
		}

		public bool ShowLabel
		{
			get { return (bool)GetValue(ShowLabelProperty); }
			set { SetValue(ShowLabelProperty, value); }
		}

		public bool ShowSubtitle
		{
			get { return (bool)GetValue(ShowSubtitleProperty); }
			set { SetValue(ShowSubtitleProperty, value); }
		}

		public string StringFormat
		{
			get { return (string)GetValue(StringFormatProperty); }
			set { SetValue(StringFormatProperty, value); }
		}

        public string FirstBindingLabel
		{
			get { return (string) GetValue(FirstBindingLabelProperty); }
			set { SetValue(FirstBindingLabelProperty, value); }
		}

		public string SecondBindingLabel
		{
			get { return (string) GetValue(SecondBindingLabelProperty); }
			set { SetValue(SecondBindingLabelProperty, value); }
		}

        public double FirstBinding
		{
            get { return (double) GetValue(FirstBindingProperty); }
            set { SetValue(FirstBindingProperty, value); }
        }

        public double SecondBinding
		{
            get { return (double) GetValue(SecondBindingProperty); }
            set { SetValue(SecondBindingProperty, value); }
        }

		public double? OffsetBinding
		{
            get { return (double?) GetValue(OffsetBindingProperty); }
            set { SetValue(OffsetBindingProperty, value); }
		}

        public string LabelText
        {
            get { return (string) GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public string LabelSubtext
        {
            get { return (string)GetValue(LabelSubtextProperty); }
            set { SetValue(LabelSubtextProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool) GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }
		/// <summary>
		/// The constructor is empty and does not call InitializeComponent, so it loads no content
		/// of its own.
		/// </summary>
		public ToggleSplitControl()
		{
		}
	}
}
