/*
 * Static lookup tables for serial line settings. Each class fills a list in its static constructor
 * with entries keyed by a numeric ID, and the Parse methods find an entry by that ID. Port
 * settings group start bits, data bits, parity and stop bits. Speed settings pair a baud value
 * with a display string, and timeout settings pair milliseconds with a label. The lists are
 * public, static and mutable, so any code can change them.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using Dorrevia.MiniScada.Interface;

namespace Dorrevia.MiniScada.Utilities {

	public class ComPortSettings
	{
		private int Id;
        private UInt32 StartBit;
        private UInt32 DataBits;
        private Parity Parity;
        private StopBits StopBits;

		public int ID { get { return Id; } }
        public UInt32 ComStartBit { get { return StartBit; } }
        public UInt32 ComDataBits { get { return DataBits; } }
        public Parity ComParity { get { return Parity; } }
        public StopBits ComStopBits { get { return StopBits; } }
        /// <summary>
        /// Filled once by the static constructor; the IDs are not consecutive, so lookups search by
        /// ID rather than by index.
        /// </summary>
        public static List<ComPortSettings> settings;

        public ComPortSettings(int id, UInt32 startBit, UInt32 dataBits, Parity parity, StopBits stopBits)
		{
			Id = id;
            StartBit = startBit;
            DataBits = dataBits;
            Parity = parity;
            StopBits = stopBits;
		}

		static ComPortSettings()
		{
			settings = new List<ComPortSettings>();
			settings.Add(new ComPortSettings(1, 1, 8, Parity.None, StopBits.Two));
			settings.Add(new ComPortSettings(8, 1, 8, Parity.Odd, StopBits.One));
			settings.Add(new ComPortSettings(16, 1, 8, Parity.Even, StopBits.One));
			settings.Add(new ComPortSettings(24, 1, 8, Parity.None, StopBits.One));
		}

		/// <summary>
		/// Formats as start-data-parity-stop; for example, the ID 1 entry gives "1-8-None-Two".
		/// </summary>
		public override string ToString()
		{
            return string.Format("{0}-{1}-{2}-{3}", this.ComStartBit, this.ComDataBits, this.ComParity, this.ComStopBits);
		}

        /// <summary>
        /// An ID of 0 selects defaultPort, so ParsePort(0) finds the ID 24 entry (no parity, one
        /// stop bit). An ID with no entry, such as 5, returns null rather than throwing.
        /// </summary>
        public static ComPortSettings ParsePort(int portId, int defaultPort=24)
        {
            int port = (portId==0)?defaultPort:portId;
            return settings.Find(x => x.ID.Equals(port));
        }
    }

	public class ComSpeedSettings
	{
		private int Id;
		private UInt32 value;
		private string speed;

		public int ID { get { return Id; } }
        public UInt32 Value { get { return value; } }
        public string Speed { get { return speed; } }
		/// <summary>
		/// Shared speed table; Speed holds the display text, with a dot as the thousands separator.
		/// </summary>
		public static List<ComSpeedSettings> settings;

        public ComSpeedSettings(int id, UInt32 value, string speed)
		{
			Id = id;
            this.value = value;
			this.speed = speed;           
		}

		static ComSpeedSettings()
		{
			settings = new List<ComSpeedSettings>();
			settings.Add(new ComSpeedSettings(1, 9600, "9.600"));
			settings.Add(new ComSpeedSettings(8, 19200, "19.200"));
			settings.Add(new ComSpeedSettings(16, 38400, "38.400"));
            settings.Add(new ComSpeedSettings(24, 57600, "57.600"));
            settings.Add(new ComSpeedSettings(28, 76800, "76.800"));
			settings.Add(new ComSpeedSettings(32, 115200, "115.200"));
		}

		public override string ToString()
		{
            return speed;
		}

	   /// <summary>
	   /// Same rule as ParsePort: 0 becomes defaultSpeed, so ParseSpeed(0) yields the 57600 entry,
	   /// and unknown IDs return null.
	   /// </summary>
	   public static ComSpeedSettings ParseSpeed(int speedId, int defaultSpeed=24)
	   {
	      int speed = (speedId==0)?defaultSpeed:speedId;
	      return settings.Find(x => x.ID.Equals(speed));
	   }
    }

	public class ComTimeoutSettings
	{
		private int Id;
		private UInt32 value;
		private string timeout;

        public int ID { get { return Id; } }
        public UInt32 Value { get { return value; } }
        public string Timeout { get { return timeout; } }
        /// <summary>
        /// Timeout table in milliseconds; this class has no parse method, so callers search
        /// settings themselves.
        /// </summary>
        public static List<ComTimeoutSettings> settings;
		
		public ComTimeoutSettings(int id, UInt32 value, string timeout)
		{
			Id = id;
            this.value = value;
			this.timeout = timeout;          
		}

		static ComTimeoutSettings()
		{
			settings = new List<ComTimeoutSettings>();
			settings.Add(new ComTimeoutSettings(1, 10, "10 ms"));
			settings.Add(new ComTimeoutSettings(8, 50, "50 ms"));
			settings.Add(new ComTimeoutSettings(16, 100, "100 ms"));
			settings.Add(new ComTimeoutSettings(24, 300, "300 ms"));
			settings.Add(new ComTimeoutSettings(32, 500, "500 ms"));
		}

		public override string ToString()
		{
            return timeout;
		}

	}
}
