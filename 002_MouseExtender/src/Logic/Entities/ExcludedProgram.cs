using System.Runtime.Serialization;

namespace MouseExtender.Logic.Entities
{
	/// <summary>
	/// A program in whose windows the mouse combination does not show the panel.
	/// </summary>
	[DataContractAttribute]
	public class ExcludedProgram
	{
		[DataMember]
		public string ExecutablePath { get; set; }

		[DataMember]
		public string Name { get; set; }
	}
}
