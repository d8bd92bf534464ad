namespace Dorrevia.MiniScada.Interface
{
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics.Contracts;

	public enum NovoConControlEnergyCountingMethod
	{
		Off = 1,

		On_indicated_flow = 2,

		On_Flow_sensor_on_return_pipe = 3,

		On_Flow_sensor_on_supply_pipe = 4,
	}
}
