namespace Dorrevia.MiniScada.Interface
{
	using System.Diagnostics.CodeAnalysis;
	using System.Diagnostics.Contracts;

	public enum NovoConControlSignalType
	{
		VDC_0_5 = 1,

		VDC_0_10 = 2,

		VDC_2_10 = 3,

		VDC_5_10 = 4,

		VDC_2_6 = 5,

		VDC_6_10 = 6,

		mA_0_20 = 7,

		mA_4_20 = 8,

		VoltageControl210 = VDC_2_10,

		CurrentControl4_20 = mA_4_20,

		VoltageControl0 = 9,

		VoltageControl10 = 10,

		VoltageControl35 = 11,

		VoltageControl37 = 12,

		VoltageControl1010 = 13,

		CurrentControl20_4 = 14,
	}
}
