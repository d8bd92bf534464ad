/*
 * Data contract whose only serialized member is a CultureInfo naming the language.
 */
using System.Globalization;
using System.Runtime.Serialization;

namespace Dorrevia.MiniScada.Entities
{
	[DataContract]
	public class LanguageEntity
	{
		public const string Namespace = "http://schemas.vendor.example/MiniScada";

		[DataMember]
		public CultureInfo Language { get; set; }
	}
}
