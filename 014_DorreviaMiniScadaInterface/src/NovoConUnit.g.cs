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

		Watt,

		LitrePerMin,

		LitrePerHour = LitersperHour,

		Celcius = Celsius,

		Fahrenheit = Farenheit,

		OhmRtd = Ohm,

		ThousandWatts = kW,

		c06_l_h = LitersperHour,

		c06_flow_perc = Percent,

		c06_gpm = GPM,

		c06_kw = kW,

		c06_kbtu_h = kBTUh,

		c06_deg = Celsius,

		c06_deg_f = Farenheit,

		c06_ohms = Ohm,

		c06_kwh = kWh,

		c06_mj = MJ,

		c06_kbtu = kBTU,
	}
}
