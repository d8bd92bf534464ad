namespace Dorrevia.MiniScada.WinUI.Common.Interfaces
{
    /// <summary>
    /// The application mode as the operation tab offers it, whatever number the device kind
    /// stores for it.
    /// </summary>
    public enum ApplicationMode
    {
        Analog,
        DigitalHeatingShutOff,
        DigitalCO6,
        InvertedDigitalCO6,
        AnalogControlCO6,
        InvertedAnalogControlCO6
    }
}
