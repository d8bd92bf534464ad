using System.IO.Ports;
using System.Reflection;

namespace Dorrevia.MiniScada.Utilities
{    
    public class SerailPortExtended : SerialPort
    {
        public SerailPortExtended(string name, int baudRat) : base(name, baudRat)
        {
        }

        /// <summary>
        /// Disposes SerialPort's private internalSerialStream, found by field name through
        /// reflection, before the base disposal. This depends on that private member existing under
        /// that name.
        /// </summary>
        protected override void Dispose(bool disposing)
        {            
            //reflection magic to make sure that the serial port buts is not hanging around in memory           
            var serialStreamHandle = (System.IO.Stream)typeof(SerialPort).GetField("internalSerialStream", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(this);

            if (serialStreamHandle != null)
            {
                //have to eat the exception that is thrown if the port is closed                
                try
                {
                    serialStreamHandle.Dispose();
                }
                catch
                {
                }
            }
            base.Dispose(disposing);
        }

    }
}
