// Stand-in for the NModbus4 package, which NuGet does not serve here: only the members that
// src/Comm.cs calls, doing Modbus RTU over the SerialPort it is given.
namespace Modbus.Device
{
    using System;
    using System.IO;
    using System.IO.Ports;
    using System.Threading;

    public class ModbusSerialTransport
    {
        private readonly SerialPort port;

        internal ModbusSerialTransport(SerialPort port)
        {
            this.port = port;
        }

        public int ReadTimeout
        {
            get { return port.ReadTimeout; }
            set { port.ReadTimeout = value; }
        }

        public int WriteTimeout
        {
            get { return port.WriteTimeout; }
            set { port.WriteTimeout = value; }
        }

        /// <summary>Extra tries after a failed one.</summary>
        public int Retries { get; set; }

        /// <summary>
        /// Retries and this wait start at 0 in this stub, where NModbus4 starts them at 3 and 250
        /// ms.
        /// </summary>
        public int WaitToRetryMilliseconds { get; set; }

        /// <summary>
        /// Sends slave, function and body with their CRC, and returns the checked reply of
        /// replyLength bytes (CRC included); an exception reply, or a short, late or broken one,
        /// throws once the retries are used up.
        /// </summary>
        internal byte[] Request(byte slave, byte function, byte[] body, int replyLength)
        {
            byte[] frame = new byte[body.Length + 4];
            frame[0] = slave;
            frame[1] = function;
            body.CopyTo(frame, 2);
            AddCrc(frame);
            for (int attempt = 0; ; attempt++) {
                try {
                    port.DiscardInBuffer();
                    port.Write(frame, 0, frame.Length);
                    byte[] reply = new byte[replyLength];
                    ReadFully(reply, 0, 5);
                    if (reply[0] != slave || (reply[1] & 0x7F) != function) {
                        throw new IOException("Modbus reply from another slave or function");
                    }
                    int length = (reply[1] == function) ? replyLength : 5;
                    ReadFully(reply, 5, length - 5);
                    if (Crc(reply, length) != 0) {
                        throw new IOException("Modbus reply with a bad CRC");
                    }
                    if (length == 5) {
                        // An exception reply throws IOException here, where NModbus4 throws
                        // SlaveException.
                        throw new IOException("Modbus exception code " + reply[2]);
                    }
                    return reply;
                } catch (Exception) when (attempt < Retries) {
                    Thread.Sleep(WaitToRetryMilliseconds);
                }
            }
        }

        private void ReadFully(byte[] buffer, int offset, int count)
        {
            while (count > 0) {
                int read = port.Read(buffer, offset, count);
                offset += read;
                count -= read;
            }
        }

        /// <summary>CRC-16/Modbus; over a frame that ends in its own CRC it gives 0.</summary>
        private static int Crc(byte[] data, int length)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < length; i++) {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++) {
                    crc = ((crc & 1) != 0) ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }
            return crc;
        }

        private static void AddCrc(byte[] frame)
        {
            int crc = Crc(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
        }
    }

    public class ModbusSerialMaster
    {
        public ModbusSerialTransport Transport { get; private set; }

        public static ModbusSerialMaster CreateRtu(SerialPort port)
        {
            return new ModbusSerialMaster { Transport = new ModbusSerialTransport(port) };
        }

        public ushort[] ReadInputRegisters(byte slave, ushort start, ushort count)
        {
            return Read(slave, 0x04, start, count);
        }

        public ushort[] ReadHoldingRegisters(byte slave, ushort start, ushort count)
        {
            return Read(slave, 0x03, start, count);
        }

        public void WriteMultipleRegisters(byte slave, ushort start, ushort[] data)
        {
            byte[] body = new byte[5 + 2 * data.Length];
            Put(body, 0, start);
            Put(body, 2, (ushort)data.Length);
            body[4] = (byte)(2 * data.Length);
            for (int i = 0; i < data.Length; i++) {
                Put(body, 5 + 2 * i, data[i]);
            }
            Transport.Request(slave, 0x10, body, 8);
        }

        /// <summary>
        /// No check on count here; NModbus4 rejects a count outside 1 to 125 with an
        /// ArgumentException.
        /// </summary>
        private ushort[] Read(byte slave, byte function, ushort start, ushort count)
        {
            byte[] body = new byte[4];
            Put(body, 0, start);
            Put(body, 2, count);
            byte[] reply = Transport.Request(slave, function, body, 5 + 2 * count);
            if (reply[2] != 2 * count) {
                throw new IOException("Modbus reply of the wrong length");
            }
            ushort[] words = new ushort[count];
            for (int i = 0; i < count; i++) {
                words[i] = (ushort)(reply[3 + 2 * i] << 8 | reply[4 + 2 * i]);
            }
            return words;
        }

        private static void Put(byte[] data, int offset, ushort word)
        {
            data[offset] = (byte)(word >> 8);
            data[offset + 1] = (byte)word;
        }
    }
}
