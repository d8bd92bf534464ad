using System;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    /// <summary>
    /// Immutable alarm notification: device, alarm name and state are fixed at construction and
    /// exposed read-only.
    /// </summary>
    public class AlarmEventArgs : EventArgs
    {
        private bool AlarmValue;
        private IDevice AlarmDevice;
        private string AlarmName;
        public AlarmEventArgs(IDevice device, string alarmName, bool alarmValue)
        {
            AlarmValue = alarmValue;
            AlarmDevice = device;
            AlarmName = alarmName;
        }

        /// <summary>
        /// True when the alarm is active, false when it has cleared, as passed by the raiser.
        /// </summary>
        public bool Alarm
        {
            get
            {
                return AlarmValue;
            }

        }

        public IDevice Device
        {
            get
            {
                return AlarmDevice;
            }

        }

        public string Name
        {
            get
            {
                return AlarmName;
            }

        }


    }

}
