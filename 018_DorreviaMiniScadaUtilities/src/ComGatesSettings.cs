using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Timers;

namespace Dorrevia.MiniScada.Utilities
{
    /// <summary>
    /// Class for com gates labels in dropdowns
    /// </summary>
    public class ComGatesSettings
    {
        public int Id
        {
            get
            {
                return _id;
            }
        }

        public string Value
        {
            get
            {
                return this._value;
            }
        }

        public string Gates
        {
            get
            {
                return this._gates;
            }
        }

        private static Collection<ComGatesSettings> _settings;
        /// <summary>
        /// Settings of com gates
        /// </summary>
        public static Collection<ComGatesSettings> Settings
        {
            get
            {
                if (_settings == null)
                {
                    _settings = new Collection<ComGatesSettings>();
                }

                return _settings;
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">gate id</param>
        /// <param name="value">value</param>
        /// <param name="gates">Gates name</param>
        public ComGatesSettings(int id, string value, string gates)
        {
            this._id = id;
            this._value = value;
            this._gates = gates;
        }

        private int _id;
        private string _value;
        private string _gates;

        #region Singleton

        /// <summary>
        /// Static class execution
        /// Dynamically initialize
        /// </summary>
        static ComGatesSettings()
        {
            // The static constructor runs once, before the class is first used, so Settings is
            // already filled on first read; a later refresh needs an explicit call to
            // ReEnumeratePorts.
            ReEnumeratePorts();
        }

        #endregion

        /// <summary>
        /// Is used in combobox formatting
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return _gates;
        }

        public static void ReEnumeratePorts()
        {
            Settings.Clear();
            foreach (string comPort in SerialPort.GetPortNames())
            {
                // Ids are 1-based positions in the order GetPortNames returns, not port numbers:
                // COM3 and COM7 get ids 1 and 2. After re-enumeration the same id may name a
                // different port.
                Settings.Add(new ComGatesSettings(Settings.Count + 1, comPort, comPort));
            }

            // The virtual ports (Energy, Medium and Large devices) are always added last with the
            // fixed ids Globals.VirtualPortS, M and L, so the list is never empty after
            // enumeration. If a real port has the same id, the lookup finds the real port first.
            Settings.Add(new ComGatesSettings(Globals.VirtualPortS, "Virtual port", "Virtual port"));
            Settings.Add(new ComGatesSettings(Globals.VirtualPortM, "Virtual port M", "Virtual port M"));
            Settings.Add(new ComGatesSettings(Globals.VirtualPortL, "Virtual port L", "Virtual port L"));
        }

        /// <summary>
        /// Finds the gate settings for the given gate id
        /// </summary>
        /// <param name="gateId">Gate id</param>
        /// <param name="defaultGate">Default gate</param>
        /// <returns>Com port name</returns>
        public static ComGatesSettings ParseGates(int gateId, int defaultGate = 24)
        {
            // Id 0 means "not set" and is replaced by defaultGate, which is 24 unless the caller
            // passes another value.
            int gate = gateId == 0 ? defaultGate : gateId;
            ComGatesSettings result = Settings.FirstOrDefault(x => x.Id.Equals(gate));
            if (result == null)
            {
                if (Settings != null)
                {
                    if (Settings.Count > 0)
                    {
                        // An unknown id falls back to the first entry: the first real port, or the
                        // virtual port when no serial ports exist.
                        result = Settings[0];
                    }
                }

            }

            return result;
        }
    }
}
