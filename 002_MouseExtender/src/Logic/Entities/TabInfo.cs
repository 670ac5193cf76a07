using System.Runtime.Serialization;
using System.Windows.Media;
using MouseExtender.Controls.UserControls.Base;

namespace MouseExtender.Logic.Entities
{
	[DataContractAttribute]
	public class TabInfo
	{
		[DataMember]
		public int Id { get; set; }

		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// The tab's colour from TabColors; not saved.
		/// </summary>
		public Brush Color { get; set; }

		/// <summary>
		/// The launcher item whose context menu is open, so "send to tab" knows what to send; not
		/// saved.
		/// </summary>
		public LauncherItemUC ContextMenuOwner { get; set; }
	}
}
