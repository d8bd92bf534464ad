/*
 * Declares the callback signature for alarm notifications, carrying alarm event arguments.
 */
namespace Dorrevia.MiniScada.Protocol.Modbus
{
    public delegate void AlarmTriggered(AlarmEventArgs e);
}
