#pragma warning disable 1591

namespace CalendarWidget.CalendarWidgetApp {
	
	
	public partial class Resource {
		
		public partial class Styleable {
			
			private Styleable() {
			}
		}

		public partial class Xml {

			// aapt resource value: 0x7f130000
			public const int agenda_widget_provider = 2131951616;
			
			// aapt resource value: 0x7f130001
			public const int calendar_widget_provider = 2131951617;
			
			// aapt resource value: 0x7f130002
			public const int calendar_with_agenda_widget_provider = 2131951618;
			
			// aapt resource value: 0x7f130003
			public const int image_share_filepaths = 2131951619;

			// aapt resource value: 0x7f130004
			public const int xamarin_essentials_fileprovider_file_paths = 2131951620;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
