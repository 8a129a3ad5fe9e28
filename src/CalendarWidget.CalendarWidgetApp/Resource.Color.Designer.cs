#pragma warning disable 1591

namespace CalendarWidget.CalendarWidgetApp {
	
	
	/// <summary>
	///  This is an internal class that the resource compiler generates. Please
	///  do not use it in your code.
	/// </summary>
	public partial class Resource {
		
		public partial class Color {
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
	}
}
#pragma warning restore 1591
