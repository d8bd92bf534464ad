/*
 * Holds the application's code lists: the languages, several flat unit lists, and three lists that
 * vary by device version range, kept as dictionaries keyed by INovoConSupportVersionRange. Each
 * list is created empty on its first read and has no setter, so callers fill it in place and get
 * the same instance back on every read. Only Languages is marked DataMember, so a data-contract
 * round trip carries the languages and the other lists come back empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Entities.CodeList
{
    [KnownType(typeof(LanguageCodeListEntity))]
    [DataContract]
    public class AppCodeListEntities
    {
        /// <summary>
        /// Same value as EntityBase.Namespace; nothing in this class reads it.
        /// </summary>
        public const string Namespace = "http://schemas.cynevex.si/MiniScada";

        private Collection<LanguageCodeListEntity> _languages;
        private Collection<UnitCodeListEntity> _flowRateSetpoint;
        private Collection<UnitCodeListEntity> _temperature;
        private Collection<UnitCodeListEntity> _temperatureOrResistance;
        private Collection<UnitCodeListEntity> _voltage;
        private Collection<UnitCodeListEntity> _powerUnit;
        /// <summary>
        /// Each key is one version range with its model. No overlap or ordering between ranges is
        /// enforced, and lookups use the key object's equality, which for
        /// NovoConSupportVersionRange is reference identity.
        /// </summary>
        private IDictionary<INovoConSupportVersionRange, Collection<UnitCodeListEntity>> _valveTypes;
        private IDictionary<INovoConSupportVersionRange, Collection<UnitCodeListEntity>> _actuatorSpeeds;
        private IDictionary<INovoConSupportVersionRange, Collection<UnitCodeListEntity>> _CO6CommandStatuses;

        /// <summary>
        /// No list is built here; each getter creates its own list on first read.
        /// </summary>
        public AppCodeListEntities()
        {            
        }

        /// <summary>
        /// Languages - seznam jezikov aplikacije
        /// </summary>
        [DataMember]
        public Collection<LanguageCodeListEntity> Languages
        {
            get
            {
                // The list is created by this null check and not by the constructor, so an
                // instance made without running constructors, as DataContractSerializer does,
                // still returns a usable list.
                if (_languages == null)
                {
                    _languages = new Collection<LanguageCodeListEntity>();
                }                    
                return _languages;
            }
        }

        /// <summary>
        /// This flat unit list and the ones below it carry no DataMember, so they are not part of
        /// the data contract and are filled in memory only.
        /// </summary>
        public Collection<UnitCodeListEntity> FlowRateSetpoint
        {
            get
            {
                if(_flowRateSetpoint == null)
                {
                    _flowRateSetpoint = new Collection<UnitCodeListEntity>();
                }
                return _flowRateSetpoint;
            }
        }
        public Collection<UnitCodeListEntity> Temperature
        {
            get
            {
                if(_temperature == null)
                {
                    _temperature = new Collection<UnitCodeListEntity>();
                }
                return _temperature;
            }
        }

        public Collection<UnitCodeListEntity> TemperatureOrResistance
        {
            get
            {
                if(_temperatureOrResistance == null)
                {
                    _temperatureOrResistance = new Collection<UnitCodeListEntity>();
                }
                return _temperatureOrResistance;
            }
        }

        public Collection<UnitCodeListEntity> Voltage
        {
            get
            {
                if(_voltage == null)
                {
                    _voltage = new Collection<UnitCodeListEntity>();
                }
                return _voltage;
            }
        }

        public Collection<UnitCodeListEntity> PowerUnit
        {
            get
            {
                if(_powerUnit == null)
                {
                    _powerUnit = new Collection<UnitCodeListEntity>();
                }
                return _powerUnit;
            }
        }


        /// <summary>
        /// The getter creates only the dictionary, not the inner collections, so callers add one
        /// key per version range and its collection; a range may be absent, or its key may map to
        /// null.
        /// </summary>
        public IDictionary<INovoConSupportVersionRange, Collection<UnitCodeListEntity>> ValveTypes
        {
            get
            {
                if (_valveTypes == null)
                {
                    _valveTypes = new Dictionary<INovoConSupportVersionRange, Collection<UnitCodeListEntity>>();
                }
                return _valveTypes;
            }
        }

        public IDictionary<INovoConSupportVersionRange, Collection<UnitCodeListEntity>> ActuatorSpeeds
        {
            get
            {
                if (_actuatorSpeeds == null)
                {
                    _actuatorSpeeds = new Dictionary<INovoConSupportVersionRange, Collection<UnitCodeListEntity>>();
                }
                return _actuatorSpeeds;
            }
        }
        public IDictionary<INovoConSupportVersionRange, Collection<UnitCodeListEntity>> CO6CommandStatuses
        {
            get
            {
                
                if (_CO6CommandStatuses == null)
                {
                    _CO6CommandStatuses = new Dictionary<INovoConSupportVersionRange, Collection<UnitCodeListEntity>>();
                }
                return _CO6CommandStatuses;
            }
        }

    }

    

}
