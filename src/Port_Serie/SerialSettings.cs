// Réglages du port série écouté, liés aux listes du formulaire principal (serialSettingsBindingSource1).
using System.ComponentModel;
using System.IO.Ports;

namespace ObteVan.Port_Serie
{
    /// <summary>
    /// The field defaults, 9600 baud and 8 data bits with no parity and one stop bit, are used for
    /// any value the configuration leaves unparsed.
    /// </summary>
    public class SerialSettings : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        string _portName = "";
        int _baudRate = 9600;
        int _dataBits = 8;
        Parity _parity = Parity.None;
        StopBits _stopBits = StopBits.One;

        /// <summary>
        /// Read once when the instance is created, so a port plugged in later appears only in a new
        /// instance.
        /// </summary>
        public string[] PortNameCollection = SerialPort.GetPortNames();
        public int[] BaudRateCollection = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        public int[] DataBitsCollection = { 5, 6, 7, 8 };

        public string PortName
        {
            get { return _portName; }
            set { _portName = value; Modifie("PortName"); }
        }

        public int BaudRate
        {
            get { return _baudRate; }
            set { _baudRate = value; Modifie("BaudRate"); }
        }

        public int DataBits
        {
            get { return _dataBits; }
            set { _dataBits = value; Modifie("DataBits"); }
        }

        public Parity Parity
        {
            get { return _parity; }
            set { _parity = value; Modifie("Parity"); }
        }

        public StopBits StopBits
        {
            get { return _stopBits; }
            set { _stopBits = value; Modifie("StopBits"); }
        }

        /// <summary>
        /// Raised on every set, even when the value is unchanged. The name passed must match the
        /// property name for the binding to refresh.
        /// </summary>
        private void Modifie(string nom)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(nom));
            }
        }
    }
}
