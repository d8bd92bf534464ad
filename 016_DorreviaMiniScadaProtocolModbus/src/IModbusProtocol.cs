/*
 * Declares the Modbus register access contract: blocking and task-based reads, plus
 * single-register and multiple-register writes. It extends the general protocol contract and is
 * disposable.
 */
using Dorrevia.MiniScada.Interface;
using System;
using System.Threading.Tasks;

namespace Dorrevia.MiniScada.Protocol.Modbus
{
    public interface IModbusProtocol : IProtocol, IDisposable
    {
        /// <summary>
        /// Every read takes a device byte, a starting register and a count that defaults to one.
        /// </summary>
        ushort[] ReadRegisters(bool holding, byte device, ushort register, ushort length = 1);
        Task<ushort[]> ReadRegistersAsync(bool holding, byte device, ushort register, ushort length = 1);
        ushort[] ReadInputRegisters(byte device, ushort register, ushort length = 1);
        Task<ushort[]> ReadInputRegistersAsync(byte device, ushort register, ushort length = 1);
        ushort[] ReadHoldingRegisters(byte device, ushort register, ushort length = 1);
        Task<ushort[]> ReadHoldingRegistersAsync(byte device, ushort register, ushort length = 1);
        /// <summary>
        /// Only this write takes an array, and it has no task-based form.
        /// </summary>
        void WriteMultipleRegisters(byte device, ushort register, ushort[] buffer);
        Task WriteSingleRegisterAsync(byte device, ushort register, ushort buffer);
        void WriteSingleRegister(byte device, ushort register, ushort buffer);
    }
}
