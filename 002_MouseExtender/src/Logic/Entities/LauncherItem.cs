using System.Runtime.Serialization;

namespace MouseExtender.Logic.Entities
{
	/// <summary>
	/// A file, folder or web address shown on the panel.
	/// </summary>
	[DataContractAttribute]
	public class LauncherItem
	{
		/// <summary>
		/// Position of the item on the panel.
		/// </summary>
		[DataMember]
		public int ItemNumber { get; set; }

		[DataMember]
		public string LaunchPath { get; set; }

		[DataMember(IsRequired = false)]
		public int TabId { get; set; }

		[DataMember]
		public bool IsUrl { get; set; }

		[DataMember(IsRequired = false)]
		public string ToolTip { get; set; }

		/// <summary>
		/// A shortcut's icon file, or the saved favicon of a web address.
		/// </summary>
		[DataMember(IsRequired = false)]
		public string IconPath { get; set; }

		[DataMember(IsRequired = false)]
		public int IconIndex { get; set; }

		public LauncherItem Clone()
		{
			return (LauncherItem)this.MemberwiseClone();
		}
	}
}
