/*
 * Exposes one read-only collection of property definitions to implementers.
 */
using Dorrevia.MiniScada.Utilities.PropertiesXml;


namespace Dorrevia.MiniScada.Protocol.Modbus
{
    public interface IProtocolHelper
    {

        PropertyDefinitions<PropertyDefinition> AllProperties { get; }

    }
}
