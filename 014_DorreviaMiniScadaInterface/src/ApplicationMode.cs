namespace Dorrevia.MiniScada.Interface {
  /// <summary>
  /// The numbers a valve stores as its application mode (ModeType on hybrid valves, Mode on the
  /// others). Hybrid valves use Analog and DigitalHeatingShutOff; the other kinds use the values
  /// from DigitalHeatingShutOff on.
  /// </summary>
  public enum ApplicationMode {
    Analog,
    DigitalHeatingShutOff,
    DigitalExercising,
    InvertedDigitalCO6,
    InvertedDigitalExercising,
    InvertedAnalogControlCO6,
    InvertedAnalogControlExercising
  }
}
