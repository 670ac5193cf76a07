using System.Windows.Media;

namespace MouseExtender.Logic
{
	/// <summary>
	/// The ten tab colours, indexed by the last digit of a tab's id.
	/// </summary>
	public static class TabColors
	{
		public static readonly Brush[] Colors =
		{
			Brushes.RoyalBlue, Brushes.ForestGreen, Brushes.OrangeRed, Brushes.DarkOrchid, Brushes.Goldenrod,
			Brushes.Teal, Brushes.Crimson, Brushes.SaddleBrown, Brushes.DeepPink, Brushes.SlateGray
		};

		/// <summary>
		/// The thumb border of a tab that is neither open nor under the mouse.
		/// </summary>
		public static readonly Brush DefaultColorBrush = Brushes.Gray;
	}
}
