/*
 * Declares the handler signature through which BACnet change-of-value notifications deliver their
 * COVEventArgs.
 */
namespace Dorrevia.MiniScada.Protocol.BACnet
{
  public delegate void COVEventEventHandler(object sender, COVEventArgs e);
}
