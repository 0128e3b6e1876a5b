#pragma warning disable 1591

namespace BitRateCalculator.Droid {
	public partial class Resource {
		public partial class Layout {
			// aapt resource value: 0x7F0B0070
			public const int Tabbar = 2131427440;
			// aapt resource value: 0x7F0B0071
			public const int Toolbar = 2131427441;
		}
	}
}
#pragma warning restore 1591
