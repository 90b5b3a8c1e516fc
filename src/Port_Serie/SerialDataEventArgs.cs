using System;
using System.Windows.Forms;

namespace ObteVan.Port_Serie
{
    //Class that helps to pass DATA as a object when making Data Received Event
    public class SerialDataEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the array reference passed in; the bytes are not copied, so later changes by the
        /// sender show up here.
        /// </summary>
        public Byte[] Data;
        public SerialDataEventArgs(Byte[] dataInByteArray)
        {
            this.Data = dataInByteArray;
        }
    }

}
