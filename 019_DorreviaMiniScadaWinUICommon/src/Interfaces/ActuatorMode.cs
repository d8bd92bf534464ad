namespace Dorrevia.MiniScada.WinUI.Common.Interfaces
{
    /// <summary>
    /// The actuator mode as the operation tab offers it, numbered as the device's ActuatorMode
    /// and the ValveCommand that the quick actions write.
    /// </summary>
    public enum ActuatorMode
    {
        Normal = 1,
        CalibrateController = 2,
        Flush = 3,
        DeAir = 4
    }
}
