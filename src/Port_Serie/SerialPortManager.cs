// Écoute du port série choisi : ouvre le port, lit sur un thread à lui (Mono ne lève pas DataReceived)
// et passe les octets reçus par NewSerialDataRecieved.
using System;
using System.IO.Ports;
using System.Threading;
using ObteVan.Const_String;
using ObteVan.QuadaZo_funcs;

namespace ObteVan.Port_Serie
{
    /// <summary>
    /// Owns the open port and its read thread. Etat_Ecoute_COM is static, so every instance shares
    /// and overwrites the one displayed state.
    /// </summary>
    public class SerialPortManager : IDisposable
    {
        public static string Etat_Ecoute_COM = " Stop...";

        public event EventHandler<SerialDataEventArgs> NewSerialDataRecieved;

        private SerialSettings _currentSerialSettings = new SerialSettings();
        private SerialPort _serialPort;
        private Thread _thread_Lecture;
        private volatile bool _ecoute;

        public SerialPortManager()
        {
            int i;
            Parity par;
            StopBits stop;

            // A setting whose text does not parse keeps its SerialSettings default; e.g. a baud
            // rate of "abc" leaves 9600.
            _currentSerialSettings.PortName = funcs_QuadaZo.V_COM_Ecoute;
            if (int.TryParse(funcs_QuadaZo.Real_COM_Baud_rate, out i)) { _currentSerialSettings.BaudRate = i; }
            if (int.TryParse(funcs_QuadaZo.Real_COM_Data_Bits, out i)) { _currentSerialSettings.DataBits = i; }
            // Enum.TryParse ignores case here, so "none" gives Parity.None.
            if (Enum.TryParse(funcs_QuadaZo.Real_COM_Parity, true, out par)) { _currentSerialSettings.Parity = par; }
            if (Enum.TryParse(funcs_QuadaZo.Real_COM_Stop, true, out stop)) { _currentSerialSettings.StopBits = stop; }
        }

        public SerialSettings CurrentSerialSettings
        {
            get { return _currentSerialSettings; }
            set { _currentSerialSettings = value; }
        }

        /// <summary>
        /// An open failure is not thrown: the state stays on waiting so the COM timer retries.
        /// </summary>
        public void StartListening()
        {
            // A second start first closes the previous port and thread, so one port is never
            // opened twice.
            StopListening();
            try
            {
                _serialPort = new SerialPort(_currentSerialSettings.PortName,
                                             _currentSerialSettings.BaudRate,
                                             _currentSerialSettings.Parity,
                                             _currentSerialSettings.DataBits,
                                             _currentSerialSettings.StopBits);
                _serialPort.Open();
            }
            catch
            {
                // Left null so that StopListening does not try to close a port that never opened.
                _serialPort = null;
                Etat_Ecoute_COM = const_str.str_Etat_Attente;
                return;
            }

            _ecoute = true;
            _thread_Lecture = new Thread(Lecture_Port);
            _thread_Lecture.IsBackground = true;
            // The port goes in as the argument, so the thread keeps its own port even after
            // StopListening sets _serialPort to null.
            _thread_Lecture.Start(_serialPort);
            Etat_Ecoute_COM = " Ecoute...";
        }

        private void Lecture_Port(object o)
        {
            SerialPort port = (SerialPort)o;
            // Any exception, such as one raised when the port is closed during Read, silently ends
            // the thread.
            try
            {
                while (_ecoute && port.IsOpen)
                {
                    int nb = port.BytesToRead;
                    if (nb > 0)
                    {
                        // A new array each time: the handler reads it later on the UI thread.
                        byte[] data = new byte[nb];
                        nb = port.Read(data, 0, nb);
                        // Read may return fewer bytes than BytesToRead announced; the array is cut
                        // to what was actually read.
                        if (nb < data.Length) { Array.Resize(ref data, nb); }
                        // Copied once so that an unsubscribe between the null test and the call
                        // cannot give a null handler.
                        EventHandler<SerialDataEventArgs> h = NewSerialDataRecieved;
                        if (h != null && nb > 0) { h(this, new SerialDataEventArgs(data)); }
                    }
                    else
                    {
                        Thread.Sleep(20);
                    }
                }
            }
            catch
            {
            }
        }

        public void StopListening()
        {
            _ecoute = false;
            if (_thread_Lecture != null)
            {
                // Waits at most 500 ms; a thread still blocked in Read is ended by the Close
                // below.
                _thread_Lecture.Join(500);
            }
            _thread_Lecture = null;

            if (_serialPort != null)
            {
                try { _serialPort.Close(); } catch { }
                _serialPort = null;
                // Reset only when a port was open, so after a failed open the state stays on
                // waiting.
                Etat_Ecoute_COM = " Stop...";
            }
        }

        /// <summary>
        /// Only stops listening: the form may start listening again after Dispose.
        /// </summary>
        public void Dispose()
        {
            StopListening();
        }
    }
}
