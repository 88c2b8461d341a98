/*
 * Wraps one shared serial port and one Modbus RTU master for the whole program. GetModbus builds
 * the master lazily on the port object from GetSerialPort, so the settings OpenPort applies to
 * that port reach the master. OpenPort must succeed before the register reads and writes can reach
 * a device. Those calls address the slave number in Param.Addr and report failure as null or false
 * instead of throwing.
 */
namespace beldadex
{
    using System;
    using System.IO.Ports;

    using Modbus.Device;
    
    class Comm
    {
        /// <summary>
        /// Created on the first GetSerialPort call and kept for the life of the process; the Modbus
        /// master below holds this same instance.
        /// </summary>
        private static SerialPort serialPort;
        private static ModbusSerialMaster master;

        public static SerialPort GetSerialPort()
        {
            if (serialPort == null)
            {
                serialPort = new SerialPort();
            }
            return serialPort;
        }

        public static String[] GetPorts()
        {
            string[] serialPorts = SerialPort.GetPortNames();
            Array.Sort(serialPorts);
            return serialPorts;
        }

        public static ModbusSerialMaster GetModbus()
        {
            if (master == null) {
                master = ModbusSerialMaster.CreateRtu(GetSerialPort());
                // Timeouts are 100 ms each way and Retries is 0, so a silent device fails a
                // request after about 100 ms and is not asked again.
                master.Transport.ReadTimeout = 100;
                master.Transport.WriteTimeout = 100;
                master.Transport.Retries = 0;
                master.Transport.WaitToRetryMilliseconds = 100;
            }
            return master;
        }

        public static bool GetStatus()
        {
            return GetSerialPort().IsOpen;
        }

        public static bool OpenPort()
        {
            try
            {
                // Setting PortName or calling Open on a port that is already open throws, which
                // lands in the catch, so a second OpenPort without ClosePort returns false.
                GetSerialPort().PortName = Param.Port;
                GetSerialPort().BaudRate = Param.Baud;
                GetSerialPort().Parity = GetParity(Param.Parity);
                GetSerialPort().DataBits = 8;
                GetSerialPort().StopBits = StopBits.One;
                GetSerialPort().Open();
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static System.IO.Ports.Parity GetParity(int parity)
        {
            // Codes 0 to 3 map to None, Odd, Even and Space; any other code, such as 4, falls back
            // to None.
            switch (parity) {
                case 0:
                    return System.IO.Ports.Parity.None;
                case 1:
                    return System.IO.Ports.Parity.Odd;
                case 2:
                    return System.IO.Ports.Parity.Even;
                case 3:
                    return System.IO.Ports.Parity.Space;
            }
            return System.IO.Ports.Parity.None;
        }

        public static void ClosePort()
        {
            GetSerialPort().Close();
        }

        public static ushort[] ReadInputRegisters(ushort address, ushort length)
        {
            // On a timeout or any other exception the message goes to the console and null is
            // returned, so callers must check for null before indexing the result.
            try {
                return GetModbus().ReadInputRegisters(Param.Addr, address, length);
            } catch (Exception e) {
                Console.WriteLine(e.Message);
            }
            return null;
        }

        public static ushort[] ReadHoldingRegisters(ushort address, ushort length)
        {
            try {
                return GetModbus().ReadHoldingRegisters(Param.Addr, address, length);
            } catch (Exception e) {
                Console.WriteLine(e.Message);
            }
            return null;
        }

        public static bool WriteHoldingRegisters(ushort address, ushort[] data)
        {
            try {
                GetModbus().WriteMultipleRegisters(Param.Addr, address, data);
                return true;
            } catch (Exception e) {
                Console.WriteLine(e.Message);
            }
            return false;
        }

    }
}
