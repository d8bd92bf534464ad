/*
 * Six named update states with consecutive integer values one through six.
 */
namespace Dorrevia.MiniScada.Protocol.Modbus {
    internal enum UpdateStates {
        /// <summary>
        /// Starting at 1 leaves default(UpdateStates), which is zero, unnamed.
        /// </summary>
        FW_DEFAULT = 1,
        FW_PREPARING,
        FW_READY,
        FW_ERROR,
        FW_RECEIVED,
        FW_PERFORM_UPDATE,
    }
}
