/*
 * Immutable model name with minimum and maximum version strings. It does not override equality, so
 * as a dictionary key in AppCodeListEntities it matches only the same instance.
 */
using Dorrevia.MiniScada.Interface;


namespace Dorrevia.MiniScada.Entities.ValveConfiguration
{
    public class NovoConSupportVersionRange : INovoConSupportVersionRange
    {
        public NovoConSupportVersionRange(string minVersion, string maxVersion, string model)
        {
            this.MinVersion = minVersion;
            this.MaxVersion = maxVersion;
            this.Model = model;
        }
        public string MaxVersion { get; private set; }

        public string MinVersion { get; private set; }

        public string Model { get; private set; }
    }
}
