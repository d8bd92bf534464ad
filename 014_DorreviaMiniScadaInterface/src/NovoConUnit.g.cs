namespace Dorrevia.MiniScada.Interface
{
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics.Contracts;

	public enum NovoConUnit
	{
		LitersperHour,

		GPM,

		Percent,

		Celsius,

		Farenheit,

		Ohm,

		kW,

		kWh,

		BTUh,

		kBTUh,

		kBTU,

		MJ,

		LitersperPulse,

		m3,

		pulse,
	}
}
