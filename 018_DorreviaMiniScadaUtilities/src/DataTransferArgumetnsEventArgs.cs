/*
 * Event arguments carrying a transfer type and an integer progress value, both fixed at
 * construction; the single-argument constructor sets progress to 0.
 */
using System;

namespace Dorrevia.MiniScada.Utilities
{
    public class DataTransferArgumetnsEventArgs:EventArgs
    {
        private readonly DataTransferType _transferType;
        /// <summary>
        /// Backs Progress; the unit it counts is set by whoever raises the event.
        /// </summary>
        private readonly int _transferredSize;

       
        public DataTransferArgumetnsEventArgs(DataTransferType transferType)
        {
            _transferType = transferType;
            _transferredSize = 0;
        }

        public DataTransferArgumetnsEventArgs(DataTransferType transferType, int progress)
        {
            _transferType = transferType;
            _transferredSize= progress;
        }

        public DataTransferType TransferType
        {
            get { return _transferType; }
        }

        public int Progress
        {
            get { return _transferredSize; }
        }
    }
}
