/*
 * Builds the code lists the application offers for selection. Languages come from the translation
 * data access, and the flow setpoint, temperature, resistance and power units are fixed lists.
 * Valve types, actuator speeds and CO6 command statuses come from property definitions loaded from
 * an XML resource in the constructor, and each of these lists is keyed by a version range. Every
 * read of the getter builds a new AppCodeListEntities, so callers never share one instance.
 */
using System.Collections.ObjectModel;
using System.Linq;

using Dorrevia.MiniScada.Entities;
using Dorrevia.MiniScada.Entities.CodeList;
using Dorrevia.MiniScada.Entities.ValveConfiguration;
using Dorrevia.MiniScada.Interface;
using Dorrevia.MiniScada.Utilities.PropertiesXml;

namespace Dorrevia.MiniScada.BusinessLogic
{
    public class CodeListLogic : BusinessLogicObject
    {
        private readonly PropertyDefinitions<PropertyDefinition> _properties;

        public CodeListLogic()
        {
            // Loaded once per instance, and every later read of GetApplicationCodeLists reuses
            // these definitions instead of parsing the XML again.
            _properties = PropertiesXmlSerializer.LoadXml<PropertyDefinitions<PropertyDefinition>>("Dorrevia.MiniScada.Properties.xml");
        }

        public AppCodeListEntities GetApplicationCodeLists
        {
            get
            {
                var appCodes = new AppCodeListEntities();

                // Goes through the lazily created TranslationDataAccess of the base class.
                foreach (var culture in TranslationDataAccess.GetAllLanguages())
                {
                    appCodes.Languages.Add(LanguageCodeListEntity.Create(culture));
                }

                //Create flow source list
                appCodes.FlowRateSetpoint.Add(new UnitCodeListEntity(1, "%"));
                // Ids are numbered from 1 within each list, so the same id means different units
                // in different lists: 2 is "l/m" here but "°F" under Temperature.
                appCodes.FlowRateSetpoint.Add(new UnitCodeListEntity(2, "l/m"));
                appCodes.Temperature.Add(new UnitCodeListEntity(1, "°C"));
                appCodes.Temperature.Add(new UnitCodeListEntity(2, "°F"));

                appCodes.TemperatureOrResistance.Add(new UnitCodeListEntity(1, "°C"));
                appCodes.TemperatureOrResistance.Add(new UnitCodeListEntity(2, "°F"));
                appCodes.TemperatureOrResistance.Add(new UnitCodeListEntity(3, "Ohm"));

                appCodes.PowerUnit.Add(new UnitCodeListEntity(1, "kW"));
                appCodes.PowerUnit.Add(new UnitCodeListEntity(2, "BTUh"));

                // Name matching is exact and case-sensitive. Each matching definition adds its own
                // entry keyed by its min version, max version and model, so two definitions with
                // different ranges give two separate value lists.
                foreach (PropertyDefinition x in _properties.Properties.Where(i => i.Name.Equals("Selected Valve Type")))
                {
                    var range = new NovoConSupportVersionRange(x.MinVersion, x.MaxVersion, x.Model);
                    var codeListEntities = new System.Collections.Generic.List<UnitCodeListEntity>();
                    // Cast throws InvalidCastException if any value of the definition is not an
                    // IntegerValue.
                    foreach (IntegerValue value in x.Values.Cast<IntegerValue>())
                    {
                        codeListEntities.Add(new UnitCodeListEntity(value.Value, value.Description));
                    }
                    appCodes.ValveTypes.Add(range, new Collection<UnitCodeListEntity>(codeListEntities));
                }

                foreach (PropertyDefinition x in _properties.Properties.Where(i => i.Name.Equals("Actuator Speed")))
                {
                    var range = new NovoConSupportVersionRange(x.MinVersion, x.MaxVersion, x.Model);
                    var outer = new System.Collections.Generic.List<UnitCodeListEntity>();
                    foreach (IntegerValue value in x.Values.Cast<IntegerValue>())
                    {
                        outer.Add(new UnitCodeListEntity(value.Value, value.Description));
                    }
                    appCodes.ActuatorSpeeds.Add(range, new Collection<UnitCodeListEntity>(outer));
                }

                // Unlike the two loops above, this one picks definitions by Modbus register
                // address, not by name.
                foreach (PropertyDefinition x in _properties.Properties.Where(i => i.Address.Equals((ushort)ModbusRegisterAddress.CO6CommandAndStatusId)))
                {
                    var range = new NovoConSupportVersionRange(x.MinVersion, x.MaxVersion, x.Model);
                    var outer = new System.Collections.Generic.List<UnitCodeListEntity>();
                    foreach (IntegerValue value in x.Values.Cast<IntegerValue>())
                    {
                        outer.Add(new UnitCodeListEntity(value.Value, value.Description));
                    }
                    appCodes.CO6CommandStatuses.Add(range, new Collection<UnitCodeListEntity>(outer));
                }

                return appCodes;
            }
        }

    }
}
